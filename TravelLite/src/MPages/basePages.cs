/*
 * Base page type: a navigation panel whose header and back button take their fonts and colors from
 * the current theme when the control initialises. The back button also gets a fixed caption.
 */
namespace TravelLite.MPages
{
    using Fluid;
    using Fluid.Controls;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using TravelLite;
    using TravelLite.Themes;

    public class basePages : NavigationPanel
    {
        protected override void InitControl()
        {
            base.InitControl();
            // An empty color for the panel background, so only the header gets a themed fill.
            base.BackColor = Color.Empty;
            base.Header.Font = new Font(FontFamily.GenericMonospace, 12f, FontStyle.Bold);
            base.Header.BackColor = Theme.Current.TabHeaderBackColor;
            base.Header.ForeColor = Theme.Current.TabHeaderForeColor;
            base.Header.BackButton.Font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Regular);
            base.Header.BackButton.BackColor = Theme.Current.TabHeaderButtonBackColor;
            base.Header.BackButtonForeColor = Theme.Current.TabHeaderButtonForeColor;
            base.BackButton.Text = "返回";
        }
    }
}
