using System.Drawing;

namespace Next2Me.Classes {
    /// <summary>
    /// Category row of the main menu: its title names the result page and its tag is the search
    /// string sent to the nearby search.
    /// </summary>
    public class MainMenuItem : NotifyItemBase {
        public MainMenuItem(string title, string tag, Image icon) {
            Title = title;
            Tag = tag;
            Icon = icon;
        }

        public string Title { get; private set; }
        public string Tag { get; private set; }
        public Image Icon { get; private set; }
    }
}
