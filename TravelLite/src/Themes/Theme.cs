/*
 * Plain holder of list, tab-header, button and scrollbar colours plus one flag, all settable;
 * DefaultTheme fills every property, and readers take them through the static Current.
 */
namespace TravelLite.Themes
{
    using System.Drawing;

    /// <summary>
    /// Colours shared by pages, list boxes and templates; Current is set once at start
    /// (MainForm) before any control is built.
    /// </summary>
    public class Theme
    {
        /// <summary>
        /// Null until assigned, so ListBoxBase or the train type template initialising earlier
        /// would throw.
        /// </summary>
        public static Theme Current { get; set; }

        public Color ListBackColor { get; set; }
        public Color ListForeColor { get; set; }
        public Color ListHeaderBackColor { get; set; }
        public Color ListHeaderForeColor { get; set; }
        /// <summary>
        /// ListBoxBase paints selected rows with this pair, except rows listed in its
        /// NotSelectedItem.
        /// </summary>
        public Color ListSelectedBackColor { get; set; }
        public Color ListSelectedForeColor { get; set; }
        public Color ListBorderColor { get; set; }
        public Color ListSecondaryForeColor { get; set; }
        public Color ListSecondarySelectedForeColor { get; set; }
        public Color TabHeaderBackColor { get; set; }
        public Color TabHeaderForeColor { get; set; }
        public Color TabHeaderButtonBackColor { get; set; }
        public Color TabHeaderButtonForeColor { get; set; }
        public Color ButtonsBackColor { get; set; }
        public Color ButtonsForeColor { get; set; }
        public Color ButtonsButtonBackColor { get; set; }
        /// <summary>
        /// The only non-colour setting; DefaultTheme sets it true on either load path.
        /// </summary>
        public bool ButtonsGradianted { get; set; }
        public Color ScrollbarColor { get; set; }
        public Color ScrollbarBorderColor { get; set; }
        public Color GrayTextColor { get; set; }
        public Color ItemButtonColor { get; set; }
        public Color ButtomSeemore { get; set; }
    }
}
