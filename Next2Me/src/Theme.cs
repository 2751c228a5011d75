/*
 * Holds the app's colours as static fields that the list boxes and templates read directly. The
 * fields are mutable, not readonly: list boxes copy the list and scrollbar colours once when
 * initialised, so a later change reaches them only when a new list box is built. The header and
 * selection colours are read on every row paint and apply at once.
 */
using System.Drawing;
using ColorConverter = Fluid.Drawing.GdiPlus.ColorConverter;

namespace Next2Me
{
    public class Theme
    {
        public static Color ListBackColor = Color.White;
        public static Color ListForeColor = Color.Black;

        public static Color TabHeaderBackColor = Color.SlateGray;

        public static Color ListHeaderBackColor = Color.LightGray;

        public static Color ListSelectedBackColor = Color.LightSteelBlue;
        public static Color ListSelectedForeColor = Color.Black;

        public static Color ButtonsBackColor = Color.SlateGray;
        public static Color ButtonsForeColor = Color.White;
        public static bool ButtonsGradianted = true;

        /// <summary>
        /// Black blended over slate gray at alpha 200 gives a darker slate for header buttons.
        /// </summary>
        public static Color TabHeaderButtonBackColor = ColorConverter.AlphaBlendColor(Color.Black, Color.SlateGray, 200);
        /// <summary>
        /// Same blend as TabHeaderButtonBackColor but computed separately, so either can be changed
        /// without affecting the other.
        /// </summary>
        public static Color ButtonsButtonBackColor = ColorConverter.AlphaBlendColor(Color.Black, Color.SlateGray, 200);

        public static Color TabHeaderButtonForeColor = Color.White;

        public static Color ListBorderColor = Color.Silver;
        public static Color ScrollbarBorderColor = Color.Silver;
        public static Color ScrollbarColor = Color.Black;

        public static Color ListSecondaryForeColor = Color.SteelBlue;
        /// <summary>
        /// Selected secondary text is dark orange blended with black at alpha 160.
        /// </summary>
        public static Color ListSecondarySelectedForeColor = ColorConverter.AlphaBlendColor(Color.Black, Color.DarkOrange, 160);

        public static Color GrayTextColor = Color.Gray;

        public static Color ItemButtonColor = Color.SlateGray;
    }
}
