using System.Drawing;

namespace PocketShopping
{
    /// <summary>
    /// The colours the lists, templates and panels paint with. Themes.DefaultTheme sets every
    /// value; the program reads them through Current.
    /// </summary>
    public class Theme
    {
        public static Theme Current { get; set; }

        public Color ListBackColor;
        public Color ListForeColor;
        public Color TabHeaderBackColor;
        public Color ListHeaderBackColor;
        public Color ListSelectedBackColor;
        public Color ListSelectedForeColor;
        public Color ButtonsBackColor;
        public Color ButtonsForeColor;
        public bool ButtonsGradianted;
        public Color TabHeaderButtonBackColor;
        public Color ButtonsButtonBackColor;
        public Color TabHeaderButtonForeColor;
        public Color ListBorderColor;
        public Color ScrollbarBorderColor;
        public Color ScrollbarColor;
        public Color ListSecondaryForeColor;
        public Color ListSecondarySelectedForeColor;
        public Color GrayTextColor;
        public Color ItemButtonColor;
    }
}
