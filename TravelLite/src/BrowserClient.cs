/*
 * Hosts two stacked search pages in one panel and a button panel whose commands switch which page
 * is visible. InitControl stores the panel in the static Instance, then creates both pages at the
 * same bounds with only the railway search page visible, and adds the button panel hidden. A
 * command closes any FunctionMessage, hides both pages, shows the chosen one and forces a
 * collection. It then hides the button panel and calls SetSizeChange. SetSizeChange lays the
 * children out again by orientation, and OnSizeChanged calls it on every resize.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Fluid.Controls;
using TravelLite.Themes;
using TravelLite.Templates;
using TravelLiteLib.AppCode;
using TravelLiteLib.ValueObject;
using System.Runtime;
using TravelLite.ListBoxes;
using TravelLite.UIControl;
using TravelLite.MPages;

namespace TravelLite
{
    public class BrowserClient : FluidPanel, ICommandContainer
    {
        /// <summary>
        /// Unscaled height of the button panel. At creation the pages are 300 - 48 + 4 = 256 high,
        /// so the button panel starts at y 256 and runs to 304.
        /// </summary>
        const int ButtonPanelSize = 48;

        PagesTWRailwaySearch pageTWRailwaySearch;
        PagesTWRailwaySearchTickFee pageTWRailwaySearchTickFee;
        ButtonPanel buttonPanel;
        
        /// <summary>
        /// 全域instance,方便單一應用程式，取用同一個instance
        /// </summary>
        private static BrowserClient instance;
        /// <summary>
        /// Set only in InitControl, so it refers to the most recently initialized BrowserClient and
        /// is null before any has been initialized.
        /// </summary>
        public static BrowserClient Instance
        {
            get { return instance; }
            private set { instance = value; }
        }

        protected override void InitControl()
        {
            // Assigned before base.InitControl runs, so Instance already refers to this panel
            // during base initialization.
            Instance = this;

            base.InitControl();
            this.BackColor = Color.Transparent;

            // Starting size only; later resizes go through OnSizeChanged to SetSizeChange.
            Bounds = new Rectangle(0, 0, 240, 300);
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            #region PageList
            // Both pages share the same rectangle and only Visible decides which one shows; the
            // search page is the one visible at start.
            pageTWRailwaySearch = new PagesTWRailwaySearch();
            pageTWRailwaySearch.SelectedIndexChanged += new EventHandler<ChangedEventArgs<int>>(pageTWRailwaySearch_SelectedIndexChanged);
            pageTWRailwaySearch.Bounds = new Rectangle(0, 0, this.Width, this.Height-ButtonPanelSize+4);
            pageTWRailwaySearch.Anchor = AnchorStyles.None;
            pageTWRailwaySearch.Visible = true;
            this.Controls.Add(pageTWRailwaySearch);

            pageTWRailwaySearchTickFee = new PagesTWRailwaySearchTickFee();
            pageTWRailwaySearchTickFee.SelectedIndexChanged += new EventHandler<ChangedEventArgs<int>>(pageTWRailwaySearchTickFee_SelectedIndexChanged);
            pageTWRailwaySearchTickFee.Bounds = new Rectangle(0, 0, this.Width, this.Height - ButtonPanelSize+4);
            pageTWRailwaySearchTickFee.Anchor = AnchorStyles.None;
            pageTWRailwaySearchTickFee.Visible = false;
            this.Controls.Add(pageTWRailwaySearchTickFee);
            #endregion

            // Add child controls
            this.buttonPanel = new ButtonPanel();
            // Placed at the bottom of the search page's initial bounds and added hidden, so it
            // takes no space until something shows it.
            this.buttonPanel.Bounds = new Rectangle(0, pageTWRailwaySearch.Bounds.Bottom, this.Width, ButtonPanelSize);
            this.buttonPanel.Anchor = AnchorStyles.None;
            this.buttonPanel.Command += new EventHandler<CommandEventArgs>(buttonPanel_Command);
            this.buttonPanel.Visible = false;
            this.Controls.Add(this.buttonPanel);

            

        }

        private void pageTWRailwaySearchTickFee_SelectedIndexChanged(object sender, ChangedEventArgs<int> e)
        {
        }

        public ButtonPanel ButtonMenu
        {
            get { return buttonPanel; }
            set { buttonPanel = value; }
        }

        /// <summary>
        /// Hides both pages so that the caller can then show exactly one of them.
        /// </summary>
        private void InitDisplyPage()
        {
            Instance.Visible = true;
            this.pageTWRailwaySearch.Visible = false;
            pageTWRailwaySearchTickFee.Visible = false;
        }

        #region buttonPanel
        void buttonPanel_Command(object sender, CommandEventArgs e)
        {
            // Runs for every command, including ones the switch ignores.
            FunctionMessage.CloseShow();
            switch (e.Command)
            {
                case "A":
                    // Acts only when the target page is not already showing, so repeating a
                    // command does no switching and no collection.
                    if (!this.pageTWRailwaySearch.Visible)
                    {
                        InitDisplyPage();
                        this.pageTWRailwaySearch.Visible = true;
                        // Blocks until a full collection and the pending finalizers finish, each
                        // time the visible page changes.
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();
                    }
                    break;
                case "B":
                    if (!pageTWRailwaySearchTickFee.Visible)
                    {
                        InitDisplyPage();
                        // The fee page is bound on each switch to it, before it becomes visible.
                        this.pageTWRailwaySearchTickFee.DataBind();
                        this.pageTWRailwaySearchTickFee.Visible = true;
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();
                    }
                    break;
                default:
                    break;
            }
            // After any command the button panel is hidden, so the relayout lets the pages fill
            // the whole panel.
            this.buttonPanel.Visible = false;
            SetSizeChange();
        }
        #endregion

        private void pageTWRailwaySearch_SelectedIndexChanged(object sender, ChangedEventArgs<int> e)
        {
        }

        public void SetSizeChange() 
        {
            // Returns early while the pages don't exist yet, such as when the Bounds assignment in
            // InitControl resizes the panel before the pages are created.
            if (this.pageTWRailwaySearch == null)
            {
                return;
            }

            // Width below height counts as portrait; a square panel takes the landscape branch.
            if (this.Width < this.Height)
            {
                // Portrait puts the panel under the pages. With a 240x320 panel and ScaleX
                // returning 48, the pages get height 272 and the panel sits at y 272 with height
                // 48.
                int value = base.ScaleX(ButtonPanelSize);
                if (this.buttonPanel.Visible)
                {
                    pageTWRailwaySearch.Bounds = new Rectangle(0, 0, this.Width, this.Height - value);
                    pageTWRailwaySearchTickFee.Bounds = new Rectangle(0, 0, this.Width, this.Height - value);
                    this.buttonPanel.Bounds = new Rectangle(0, pageTWRailwaySearch.Bounds.Bottom, this.Width, value);
                }
                else
                {
                    pageTWRailwaySearch.Bounds = new Rectangle(0, 0, this.Width, this.Height);
                    pageTWRailwaySearchTickFee.Bounds = new Rectangle(0, 0, this.Width, this.Height);
                }
            }
            else
            {
                /* Fluid: because small screen cannot show everything, the buttom button must be smaller. */
                int value = base.ScaleX(66);
                // Landscape puts the panel in a right-hand column 66 wide after scaling. With
                // 320x240 and no scaling, the pages are 254 wide and the panel starts at x 254.
                if (this.buttonPanel.Visible)
                {
                    pageTWRailwaySearch.Bounds = new Rectangle(0, 0, this.Width - value, this.Height);
                    pageTWRailwaySearchTickFee.Bounds = new Rectangle(0, 0, this.Width - value, this.Height);
                    this.buttonPanel.Bounds = new Rectangle(pageTWRailwaySearch.Bounds.Right, 0, value, this.Height);
                }
                else
                {
                    pageTWRailwaySearch.Bounds = new Rectangle(0, 0, this.Width, this.Height);
                    pageTWRailwaySearchTickFee.Bounds = new Rectangle(0, 0, this.Width, this.Height);
                }
            }
        }

        /// <summary>
        /// Keeps the layout in step with every size change once the pages exist.
        /// </summary>
        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);
            SetSizeChange();
        }
    }
}
