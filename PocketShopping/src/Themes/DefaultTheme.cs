/*
 * Sets the default colour theme: a white list with black text, slate-grey headers, orange
 * selection, steel-blue secondary text and grey item buttons.
 */
using System.Drawing;
using Fluid.Drawing.GdiPlus;

namespace PocketShopping.Themes
{
    class DefaultTheme : Theme
    {
        public DefaultTheme()
        {            
            this.ListBackColor = Color.White;
            this.ListForeColor = Color.Black;
            this.TabHeaderBackColor = Color.SlateGray;
            this.ListHeaderBackColor = Color.LightSteelBlue;
            this.ListSelectedBackColor = Color.Orange;
            this.ListSelectedForeColor = Color.Black;
            this.ButtonsBackColor = Color.SlateGray;
            this.ButtonsForeColor = Color.White;
            this.ButtonsGradianted = true;
            // AlphaBlendColor mixes black and slate grey with weight 200 for the header button
            // shade.
            this.TabHeaderButtonBackColor = Fluid.Drawing.GdiPlus.ColorConverter.AlphaBlendColor(Color.Black, Color.SlateGray, 200);
            this.ButtonsButtonBackColor = Fluid.Drawing.GdiPlus.ColorConverter.AlphaBlendColor(Color.Black, Color.SlateGray, 200);
            this.TabHeaderButtonForeColor = Color.White;
            this.ListBorderColor = Color.Silver;
            this.ScrollbarBorderColor = Color.Silver;
            this.ScrollbarColor = Color.Black;
            this.ListSecondaryForeColor = Color.SteelBlue;
            // The secondary text colour for selected rows mixes black and dark orange with weight
            // 160.
            this.ListSecondarySelectedForeColor = Fluid.Drawing.GdiPlus.ColorConverter.AlphaBlendColor(Color.Black, Color.DarkOrange, 160);            
            this.GrayTextColor = Color.Gray;

            this.ItemButtonColor = Color.SlateGray;

            // These set ButtonsBackColor and ButtonsButtonBackColor again, so both end up black
            // rather than the values assigned above.
            this.ButtonsBackColor = Color.Black;
            this.ButtonsButtonBackColor = Color.Black;            
        }
    }
}
