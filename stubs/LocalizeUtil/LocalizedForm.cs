// Replaces the outside localization library LocalizeUtil (LocalizedForm): translates one form.
// Controls and the form itself are looked up in the current pack by their Name; menu items,
// which have no Name, by the key registered with AddMenuName.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LocalizeUtil
{
    public class LocalizedForm
    {
        private readonly Dictionary<MenuItem, string> menuNames = new Dictionary<MenuItem, string>();

        public void AddMenuName(MenuItem item, string key)
        {
            menuNames[item] = key;
        }

        public void Localize(Form form)
        {
            LangPack pack = LangManager.Instance != null ? LangManager.Instance.Current : null;
            if (pack != null)
            {
                string text = pack.GetString(form.Name);
                if (text != null)
                    form.Text = text;
                LocalizeControls(pack, form.Controls);
            }
            if (form.Menu != null)
                Localize(form.Menu);
        }

        public void Localize(Menu menu)
        {
            foreach (MenuItem item in menu.MenuItems)
            {
                string key;
                if (menuNames.TryGetValue(item, out key))
                    item.Text = LangManager.GetString(key, item.Text);
                Localize(item);
            }
        }

        private static void LocalizeControls(LangPack pack, Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                string text = pack.GetString(control.Name);
                if (text != null)
                    control.Text = text;
                LocalizeControls(pack, control.Controls);
            }
        }
    }
}
