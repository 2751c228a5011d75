/*
 * Builds a toolbar panel holding two overlapping sets of image buttons: four normal-mode buttons
 * (edit mode, new, config, search) and five edit-mode buttons (edit mode, copy, cut, paste,
 * delete). InitControl creates both sets at the same positions, shows the normal set and hides the
 * edit-mode set. The EditMode property then swaps which set is visible. OnSizeChanged lays the
 * buttons out again in a row when the panel is wider than tall, or in a column otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fluid;
using Fluid.Controls;
using SenseSDK;
using SenseSDK.Util;
using StedySoft.SenseSDK;
using LocalizeUtil;

namespace PocketShopping
{
	public class ButtonPanel : FluidPanel
	{
		public const int ButtonWidth = 50;
		public const int ButtonWidthEditMode = 38;
		public const int ButtonHeight = 36;
		private const int ButtonTop = 4;
		private const int Space = 8;
		
		/// <summary>
		/// Normal-mode set; OnSizeChanged iterates it by index, so the array order is the layout
		/// order.
		/// </summary>
		private FluidButton[] buttons = new FluidButton[4];
		
		public FluidButton btnNew;
		public FluidButton btnEditMode;
        public FluidButton btnConfig;
        public FluidButton btnSearch;

        /// <summary>
        /// Edit-mode set, laid out in the same slots as the normal set so one set replaces the
        /// other on screen.
        /// </summary>
        private FluidButton[] buttonsEditMode = new FluidButton[5];

        public FluidButton btnEditModePressed;
        public FluidButton btnCopy;
        public FluidButton btnCut;
        public FluidButton btnPaste;
        public FluidButton btnDelete;
        /// <summary>
        /// Writing this field directly changes no button visibility; only the EditMode setter swaps
        /// the two sets.
        /// </summary>
        public bool bEditMode = false;

		protected override void InitControl()
		{
			Theme theme = Theme.Current;            		
			base.InitControl();
			// This Bounds assignment comes before the button arrays are filled, which is why
			// OnSizeChanged checks for a null first button.
			Bounds = new Rectangle(0,0,240, ButtonHeight); 
			BackColor = theme.ButtonsBackColor;
			GradientFill = theme.ButtonsGradianted;
			GradientFillOffset = 25;			

			// Slot i sits at x = Space + (ButtonWidth + Space) * i, so the four normal buttons
			// start at x = 8, 66, 124 and 182.
			buttons[0] = btnEditMode = new FluidButton("",Space, ButtonTop, ButtonWidth, ButtonHeight);			
			buttons[1] = btnNew = new FluidButton("",Space+ButtonWidth+Space,ButtonTop, ButtonWidth,ButtonHeight);
			buttons[2] = btnConfig = new FluidButton("",Space+(ButtonWidth+Space)*2,ButtonTop, ButtonWidth,ButtonHeight);
			buttons[3] = btnSearch = new FluidButton("",Space+(ButtonWidth+Space)*3,ButtonTop, ButtonWidth,ButtonHeight);

            buttonsEditMode[0] = btnEditModePressed = new FluidButton("", Space, ButtonTop, ButtonWidth, ButtonHeight);
            buttonsEditMode[1] = btnCopy = new FluidButton("", Space + ButtonWidth + Space, ButtonTop, ButtonWidth, ButtonHeight);
            buttonsEditMode[2] = btnCut = new FluidButton("", Space + (ButtonWidth + Space) * 2, ButtonTop, ButtonWidth, ButtonHeight);
            buttonsEditMode[3] = btnPaste = new FluidButton("", Space + (ButtonWidth + Space) * 3, ButtonTop, ButtonWidth, ButtonHeight);
            buttonsEditMode[4] = btnDelete = new FluidButton("", Space + (ButtonWidth + Space) * 4, ButtonTop, ButtonWidth, ButtonHeight);


            // Only search, copy, cut, paste and delete get a disabled image; the other buttons
            // have none for a disabled state.
            btnEditMode.ImageData = MainForm._getImageDataFromResource("editmode");
            btnEditModePressed.ImageData = MainForm._getImageDataFromResource("editmode");

            btnNew.ImageData = MainForm._getImageDataFromResource("new");
            btnConfig.ImageData = MainForm._getImageDataFromResource("config");
            btnSearch.ImageData = MainForm._getImageDataFromResource("search");
            btnSearch.ImageDataDisabled = MainForm._getImageDataFromResource("searchd");

            btnCopy.ImageData = MainForm._getImageDataFromResource("copy");
            btnCopy.ImageDataDisabled = MainForm._getImageDataFromResource("copyd");
            btnCut.ImageData = MainForm._getImageDataFromResource("cut");
            btnCut.ImageDataDisabled = MainForm._getImageDataFromResource("cutd");
            btnPaste.ImageData = MainForm._getImageDataFromResource("paste");
            btnPaste.ImageDataDisabled = MainForm._getImageDataFromResource("pasted");
            btnDelete.ImageData = MainForm._getImageDataFromResource("delete");
            btnDelete.ImageDataDisabled = MainForm._getImageDataFromResource("deleted");

            btnEditMode.Command = "EditMode";
            // Both edit-mode toggle buttons carry the same command string, so pressing either one
            // raises "EditMode".
            btnEditModePressed.Command = "EditMode";
            btnNew.Command = "New";
            btnConfig.Command = "Config";
            btnSearch.Command = "Search";
            btnCopy.Command = "Copy";
            btnCut.Command = "Cut";
            btnPaste.Command = "Paste";
            btnDelete.Command = "Delete";

			Color col = theme.ButtonsButtonBackColor;
			// The normal set starts visible, and the edit-mode set below starts hidden.
			foreach (FluidButton btn in buttons)
			{
				btn.Anchor = AnchorStyles.None;
				btn.Shape = ButtonShape.Custom;
                btn.BackColor = col;
                btn.ForeColor = Color.White;
                btn.PressedBackColor = Color.DarkBlue;                
                btn.Visible = true;    
				Controls.Add(btn);				
			}
            foreach (FluidButton btn in buttonsEditMode)
            {
                btn.Anchor = AnchorStyles.None;
                btn.Shape = ButtonShape.Custom;
                btn.BackColor = col;
                btn.ForeColor = Color.White;
                btn.PressedBackColor = Color.DarkBlue;
                
                btn.Visible = false;
                Controls.Add(btn);
            }            

            // These lines run after the loops and override their styling: the edit-mode set's
            // toggle button gets a dark blue, rounded look that differs from the normal-set
            // toggle.
            btnEditMode.BackColor = Theme.Current.ButtonsButtonBackColor;
            btnEditMode.Shape = ButtonShape.Custom;

            btnEditModePressed.BackColor = System.Drawing.Color.DarkBlue;
            btnEditModePressed.Shape = ButtonShape.Rounded;

			// The subscribed handler has an empty body, so modified-state changes do not affect
			// the panel.
			ListBuilder.Instance.ModifiedChanged += new EventHandler(Instance_ModifiedChanged);

            MakeButtonsGlowing();
		}

        /// <summary>
        /// Sets the pressed colour on the normal set only; the edit-mode set keeps the colour set
        /// in its loop.
        /// </summary>
        private void MakeButtonsGlowing()
        {
            foreach (FluidButton btn in buttons)
            {
                btn.PressedBackColor = System.Drawing.Color.DarkBlue;
            }         
        }

		private void Instance_ModifiedChanged(object sender, EventArgs e)
		{
			
		}

        public bool EditMode
        {
            get
            {
                return bEditMode;
            }
            // Every button is set to exactly one of value or !value, so exactly one set is visible
            // after each assignment.
            set
            {
                bEditMode = value;

                btnEditMode.Visible = !bEditMode;
                btnNew.Visible = !bEditMode;
                btnConfig.Visible = !bEditMode;
                btnSearch.Visible = !bEditMode;
                btnEditModePressed.Visible = bEditMode;
                btnCopy.Visible = bEditMode;
                btnCut.Visible = bEditMode;
                btnPaste.Visible = bEditMode;
                btnDelete.Visible = bEditMode;
            }
        }

		protected override void OnSizeChanged(Size oldSize, Size newSize)
		{
			base.OnSizeChanged(oldSize, newSize);

			// This returns early when a size change arrives before InitControl has created the
			// buttons.
			if (buttons==null || buttons.Length==0 || buttons[0]==null)
				return;

			// ScaleX and ScaleY convert the design-unit constants to the panel's scaled pixel
			// sizes.
			int buttonw = ScaleX(ButtonWidth);
            int buttonwEditMode = ScaleX(ButtonWidthEditMode);
			int buttonh = ScaleY(ButtonHeight);
			int buttont = ScaleY(ButtonTop);

			if (this.Width>this.Height)
			{
				//Landscape
				int space = ScaleX(Space);
				for (int i=0;i<buttons.Length;i++)
				{
					// In landscape, the edit-mode buttons use the narrower width so all five fit.
					// Unscaled, they start at x = 8, 54, 100, 146 and 192, and the last one ends
					// at 230.
					buttons[i].Bounds = new Rectangle(space + (space + buttonw) * i, buttont, buttonw, buttonh);
				}	
                for (int i = 0; i < buttonsEditMode.Length; i++)
                {
                    buttonsEditMode[i].Bounds = new Rectangle(space + (space + buttonwEditMode) * i, buttont, buttonwEditMode, buttonh);
                }
			}
			else
			{
				//Portrait
				int space = ScaleY(Space);
				for (int i=0;i<buttons.Length;i++)
				{
                    // In portrait, the buttons stack vertically at y = buttont + (buttont +
                    // buttonh) * i. Unscaled, that gives 4, 44, 84 and 124, with the top margin
                    // doubling as the gap between buttons.
                    buttons[i].Bounds = new Rectangle(space, buttont + (buttont + buttonh) * i, buttonw, buttonh);
				}	
                for (int i = 0; i < buttonsEditMode.Length; i++)
                {
                    // In portrait, the edit-mode buttons keep the full button width, since each
                    // one has its own row.
                    buttonsEditMode[i].Bounds = new Rectangle(space, buttont + (buttont + buttonh) * i, buttonw, buttonh);
                }
			}
		}
	}
}
