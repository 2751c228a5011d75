/*
 * Sets up the default colour theme. The constructor loads each colour from
 * Config.DefaultThemeSettings through getColor. If that throws at any point, InitDefaultColorStype
 * writes a built-in palette instead.
 */
namespace TravelLite.Themes
{
    using MobileUtility;
    using System;
    using System.Drawing;
    using TravelLiteLib;

    public class DefaultTheme : Theme
    {
        public DefaultTheme()
        {
            try
            {
                // Any failure, such as an entry that cannot be parsed or a setting with only two
                // parts, lands in the catch. InitDefaultColorStype sets every property that
                // LoadConfigFileColor sets, so no colour from a half-finished load survives.
                this.LoadConfigFileColor();
            }
            catch (Exception)
            {
                this.InitDefaultColorStype();
            }
        }

        private Color getColor(string colorKey)
        {
            string setting = Config.DefaultThemeSettings[colorKey];
            // A setting without a comma is a single colour. Otherwise it is read as "c1,c2,alpha"
            // and blended, so "c1,c2,200" gives AlphaBlendColor(c1, c2, 200). Only the first three
            // comma-separated parts are used, and a setting with just two parts throws
            // IndexOutOfRangeException. The alpha part is trimmed before int.Parse, but the colour
            // parts are passed as they stand.
            if (setting.IndexOf(",") == -1)
            {
                return MobileColor.GetColor(setting);
            }
            Color firstColor = MobileColor.GetColor(setting.Split(new char[] { ',' })[0]);
            Color secondColor = MobileColor.GetColor(setting.Split(new char[] { ',' })[1]);
            string alpha = setting.Split(new char[] { ',' })[2];
            return MobileColor.AlphaBlendColor(firstColor, secondColor, int.Parse(alpha.Trim()));
        }

        private void InitDefaultColorStype()
        {
            base.ListBackColor = Color.White;
            base.ListForeColor = Color.Black;
            base.TabHeaderBackColor = Color.SlateGray;
            base.ListHeaderBackColor = Color.LightSteelBlue;
            base.ListHeaderForeColor = Color.White;
            base.ListSelectedBackColor = Color.Orange;
            base.ListSelectedForeColor = Color.Black;
            base.ButtonsBackColor = Color.SlateGray;
            base.ButtonsForeColor = Color.White;
            base.ButtonsGradianted = true;
            // The button backgrounds blend black with slate gray at 200, and the selected
            // secondary text blends black with dark orange at 160.
            base.TabHeaderButtonBackColor = MobileColor.AlphaBlendColor(Color.Black, Color.SlateGray, 200);
            base.ButtonsButtonBackColor = MobileColor.AlphaBlendColor(Color.Black, Color.SlateGray, 200);
            base.TabHeaderButtonForeColor = Color.White;
            base.TabHeaderForeColor = Color.White;
            base.ListBorderColor = Color.Silver;
            base.ScrollbarBorderColor = Color.Silver;
            base.ScrollbarColor = Color.Black;
            base.ListSecondaryForeColor = Color.SteelBlue;
            base.ListSecondarySelectedForeColor = MobileColor.AlphaBlendColor(Color.Black, Color.DarkOrange, 160);
            base.GrayTextColor = Color.Gray;
            base.ItemButtonColor = Color.SlateGray;
            base.ButtomSeemore = Color.Orange;
            // These two assignments come after the SlateGray values set above, so both button
            // backgrounds end up black.
            base.ButtonsBackColor = Color.Black;
            base.ButtonsButtonBackColor = Color.Black;
        }

        private void LoadConfigFileColor()
        {
            // Gradient buttons are switched on first and do not depend on the config file.
            base.ButtonsGradianted = true;
            base.ListBackColor = this.getColor("ListBackColor");
            base.ListForeColor = this.getColor("ListForeColor");
            base.TabHeaderBackColor = this.getColor("TabHeaderBackColor");

            base.TabHeaderForeColor = this.getColor("TabHeaderForeColor");
            base.TabHeaderButtonForeColor = this.getColor("TabHeaderButtonForeColor");
            base.TabHeaderButtonBackColor = this.getColor("TabHeaderButtonBackColor");
            base.ListHeaderBackColor = this.getColor("ListHeaderBackColor");
            base.ListHeaderForeColor = this.getColor("ListHeaderForeColor");
            base.ListSelectedBackColor = this.getColor("ListSelectedBackColor");
            base.ListSelectedForeColor = this.getColor("ListSelectedForeColor");
            base.ButtonsBackColor = this.getColor("ButtonsBackColor");
            base.ButtonsForeColor = this.getColor("ButtonsForeColor");
            base.ListBorderColor = this.getColor("ListBorderColor");
            base.ScrollbarBorderColor = this.getColor("ScrollbarBorderColor");
            base.ScrollbarColor = this.getColor("ScrollbarColor");

            base.ListSecondaryForeColor = this.getColor("ListSecondaryForeColor");
            base.GrayTextColor = this.getColor("GrayTextColor");
            base.ItemButtonColor = this.getColor("ItemButtonColor");
            base.ButtonsBackColor = this.getColor("ButtonsBackColor");
            base.ButtonsButtonBackColor = this.getColor("ButtonsButtonBackColor");
            base.ButtomSeemore = this.getColor("ButtomSeemore");
            base.ListSecondarySelectedForeColor = this.getColor("ListSecondarySelectedForeColor");
        }
    }
}
