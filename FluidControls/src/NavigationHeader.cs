/*
 * Lays out and paints the header bar of a NavigationPanel. ShowPage swaps the previous page's
 * header buttons and optional back button for those of the new page. LayoutButtons then places
 * either the header's own back button or the page's one at the left, and the page buttons from the
 * right edge leftwards; a size change repeats that layout. OnPaintBackground draws the page title
 * between whichever buttons are visible, centred when it fits and shortened otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>
    /// Header bar of a NavigationPanel: the selected page's title in the middle, the back button
    /// (or the page's own BackButton) at the left and the page's Buttons at the right.
    /// </summary>
    public class NavigationHeader : ControlContainer
    {
        /// <summary>
        /// Horizontal uses are scaled with ScaleX, while the vertical inset is used unscaled.
        /// </summary>
        private const int Margin = 3;
        private const int ButtonWidth = 44;

        /// <summary>
        /// The header's own button, created once and kept; it shows only when no page back button
        /// takes its place.
        /// </summary>
        private FluidButton backButton;
        private FluidButton pageBackButton;
        private PageControl page;

        protected override void InitControl()
        {
            base.InitControl();
            BackColor = Color.FromArgb(48, 48, 48);
            ForeColor = Color.White;
            Font = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold);
            backButton = new FluidButton("Back", 0, 0, 0, 0);
            backButton.Anchor = AnchorStyles.None;
            backButton.Visible = false;
            backButton.Click += backButton_Click;
            Controls.Add(backButton);
        }

        /// <summary>
        /// The back button; a tap calls the panel's OnNavigateBack.
        /// </summary>
        public FluidButton BackButton
        {
            get { return backButton; }
        }

        public Color BackButtonForeColor
        {
            get { return backButton.ForeColor; }
            set { backButton.ForeColor = value; }
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            NavigationPanel nav = Parent as NavigationPanel;
            if (nav != null)
                nav.NavigateBack();
        }

        /// <summary>
        /// Puts the header buttons of page in place of the previous page's.
        /// </summary>
        internal void ShowPage(PageControl page)
        {
            if (this.page != null)
            {
                // Takes out the old page's buttons before adding the new ones, so only the
                // selected page's buttons sit in the header.
                for (int i = 0; i < this.page.Buttons.Count; i++)
                    Controls.Remove(this.page.Buttons[i]);
            }
            if (pageBackButton != null)
                Controls.Remove(pageBackButton);
            this.page = page;
            pageBackButton = page != null ? page.BackButton : null;
            if (page != null)
            {
                for (int i = 0; i < page.Buttons.Count; i++)
                {
                    // Anchoring is turned off because LayoutButtons sets each button's bounds
                    // itself.
                    page.Buttons[i].Anchor = AnchorStyles.None;
                    Controls.Add(page.Buttons[i]);
                }
            }
            if (pageBackButton != null)
            {
                pageBackButton.Anchor = AnchorStyles.None;
                Controls.Add(pageBackButton);
            }
            LayoutButtons();
        }

        private void LayoutButtons()
        {
            NavigationPanel nav = Parent as NavigationPanel;
            int h = Math.Max(0, Height - 2 * Margin);
            // The own back button shows only past the first page, inside a NavigationPanel and
            // while the page supplies no back button of its own.
            backButton.Visible = pageBackButton == null && nav != null && nav.SelectedIndex > 0;
            if (pageBackButton != null)
            {
                // A page back button keeps a width it already has; a zero width becomes 44 scaled.
                int w = pageBackButton.Width > 0 ? pageBackButton.Width : ScaleX(ButtonWidth);
                pageBackButton.Bounds = new Rectangle(ScaleX(Margin), Margin, w, h);
            }
            int bw = ScaleX(ButtonWidth);
            if (!string.IsNullOrEmpty(backButton.Text))
                bw = Math.Max(bw, TextRenderer.MeasureText(backButton.Text, backButton.EffectiveFont).Width + ScaleX(12));
            backButton.Bounds = new Rectangle(ScaleX(Margin), Margin, bw, h);
            if (page == null || page.Buttons.Count == 0) return;
            int x = Width - ScaleX(Margin);
            // A set Buttons.Width is split evenly: 90 for three buttons gives 30 each at scale 1.
            // Zero means each button sizes itself from its width or text.
            int shared = page.Buttons.Width > 0 ? ScaleX(page.Buttons.Width) / page.Buttons.Count : 0;
            // Walks from the last button to the first, so the last sits at the right edge and each
            // earlier one to its left, Margin apart.
            for (int i = page.Buttons.Count - 1; i >= 0; i--)
            {
                FluidButton b = page.Buttons[i];
                int w = shared > 0 ? shared : Math.Max(b.Width, ScaleX(32));
                if (b.Text != null && shared == 0)
                    w = Math.Max(w, TextRenderer.MeasureText(b.Text, b.EffectiveFont).Width + ScaleX(12));
                x -= w;
                b.Bounds = new Rectangle(x, Margin, w, h);
                x -= ScaleX(Margin);
            }
        }

        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);
            // Skips layout while InitControl has not yet created the back button.
            if (backButton != null)
                LayoutButtons();
        }

        /// <summary>
        /// Background, then the selected page's title centred between the buttons.
        /// </summary>
        protected override void OnPaintBackground(FluidPaintEventArgs e)
        {
            base.OnPaintBackground(e);
            string title = page != null ? page.Title : null;
            if (string.IsNullOrEmpty(title)) return;
            int left = ScaleX(Margin);
            if (backButton.Visible) left = backButton.Right;
            if (pageBackButton != null && pageBackButton.Visible) left = Math.Max(left, pageBackButton.Right);
            int right = Width - ScaleX(Margin);
            if (page != null)
                for (int i = 0; i < page.Buttons.Count; i++)
                    if (page.Buttons[i].Visible) right = Math.Min(right, page.Buttons[i].Left);
            // Centred on the header as long as it keeps clear of the buttons on both sides.
            int half = Math.Min(Width / 2 - left, right - Width / 2) - ScaleX(Margin);
            Rectangle r = new Rectangle(e.ControlBounds.X + Width / 2 - half, e.ControlBounds.Y, 2 * half, Height);
            // A longer title takes all the room between the buttons, shortened with "..." to fit.
            int room = right - left - 2 * ScaleX(Margin);
            if (room <= 0) return;
            // Example: Width 240, left 50, right 200 gives half = min(70, 80) - 3 = 67, a centred
            // box 134 wide, and room = 144. A title wider than 134 falls back to the 144-pixel box
            // starting at left + 3.
            if (half <= 0 || e.Graphics.MeasureString(title, EffectiveFont).Width > 2 * half)
            {
                r = new Rectangle(e.ControlBounds.X + left + ScaleX(Margin), e.ControlBounds.Y, room, Height);
                // Drops one character at a time until the title plus "..." fits, stopping at one
                // character; "..." is appended only if something was cut.
                while (title.Length > 1 && e.Graphics.MeasureString(title + "...", EffectiveFont).Width > room)
                    title = title.Substring(0, title.Length - 1);
                if (title != page.Title) title += "...";
            }
            using (SolidBrush b = new SolidBrush(EffectiveForeColor))
            using (StringFormat f = new StringFormat(StringFormatFlags.NoWrap))
            {
                f.Alignment = StringAlignment.Center;
                f.LineAlignment = StringAlignment.Center;
                // Trimming still shortens a title that remains too wide, such as a single
                // character in a tiny room.
                f.Trimming = StringTrimming.EllipsisCharacter;
                e.Graphics.DrawString(title, EffectiveFont, b, r, f);
            }
        }
    }
}
