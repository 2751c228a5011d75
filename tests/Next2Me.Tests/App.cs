using System;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Fluid.Controls;
using Next2Me;

namespace Next2Me.Tests
{
    /// <summary>
    /// Starts Next2Me as a user does (its main form with the pages) with the GPS setting of the
    /// test's .config file, and drives it through taps and keys.
    /// </summary>
    sealed class App : IDisposable
    {
        public const string Heidelberg = "49.40940;8.69370;GPS";

        public readonly MainForm Form;

        public App(string gpsFix)
        {
            SetGpsFix(gpsFix);
            Form = new MainForm();
            Form.Show();
            Pump(() => false, 50);
        }

        public Pages Pages { get { return Pages.Instance; } }

        public FluidListBox PageList { get { return (FluidListBox)Pages.SelectedPage.Control; } }

        public static void SetGpsFix(string value)
        {
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            config.AppSettings.Settings["GpsFix"].Value = value;
            config.Save(ConfigurationSaveMode.Modified);
        }

        /// <summary>
        /// Processes window messages until the condition holds or about a second has gone by.
        /// </summary>
        public static bool Pump(Func<bool> until, int ms = 1000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                if (until()) return true;
                Thread.Sleep(10);
            }
            Application.DoEvents();
            return until();
        }

        public bool WaitForFix()
        {
            return Pump(() => Pages.Pages[0].Control.Enabled);
        }

        public static void Tap(FluidControl control)
        {
            PointEventArgs p = new PointEventArgs(control.Width / 2, control.Height / 2, Gesture.Click);
            control.OnDown(p);
            control.OnUp(p);
            control.OnClick(p);
        }

        /// <summary>
        /// Taps the middle of the row of the shown list whose item matches.
        /// </summary>
        public void TapRow(Func<object, bool> match)
        {
            FluidListBox list = PageList;
            int index = Enumerable.Range(0, list.ItemCount).First(i => match(list.GetItem(i)));
            list.EnsureVisible(index);
            Rectangle row = list.GetTemplate(index).Bounds;
            PointEventArgs p = new PointEventArgs(row.X + row.Width / 2, row.Y + row.Height / 2, Gesture.Click);
            list.OnDown(p);
            list.OnUp(p);
            list.OnClick(p);
            Application.DoEvents();
        }

        /// <summary>
        /// A key as the host hands it on: to the focused control, then up its parents.
        /// </summary>
        public static void Key(Keys key)
        {
            KeyEventArgs e = new KeyEventArgs(key);
            for (FluidControl c = FluidHost.Current.FocusedControl; c != null && !e.Handled; c = c.Parent)
                c.OnKeyDown(e);
            Application.DoEvents();
        }

        public static void Type(string text)
        {
            foreach (char ch in text)
            {
                KeyPressEventArgs e = new KeyPressEventArgs(ch);
                for (FluidControl c = FluidHost.Current.FocusedControl; c != null && !e.Handled; c = c.Parent)
                    c.OnKeyPress(e);
            }
        }

        /// <summary>
        /// The message dialog on top of the host, or null.
        /// </summary>
        public static MessageDialog Dialog
        {
            get { return FluidHost.Current.FluidControls.OfType<MessageDialog>().LastOrDefault(d => d.Visible); }
        }

        /// <summary>
        /// Answers the dialog on top: Enter for OK/Yes, Escape for No.
        /// </summary>
        public static void Answer(bool yes)
        {
            Dialog.OnKeyDown(new KeyEventArgs(yes ? Keys.Enter : Keys.Escape));
            Application.DoEvents();
        }

        public void Dispose()
        {
            while (Dialog != null) Answer(Dialog.CancelText == null);
            Form.Close();
            Form.Dispose();
            SetGpsFix(Heidelberg);
        }
    }
}
