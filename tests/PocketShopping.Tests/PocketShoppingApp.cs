/*
 * Runs the real main form in this process for UI tests, with a fresh temporary data folder that
 * can be seeded with a shopping list file. The folder is written into the app's settings by
 * reflection before each MainForm is created, and the start test shows the form then loads from
 * and saves to that folder. A tap becomes screen coordinates, then a mouse down and up sent
 * straight to the current Fluid host, and the message loop is pumped so handlers run. A modal
 * dialog blocks the test thread, so OnDialog arms a WinForms timer before the call that opens it,
 * and the timer answers the dialog from inside the dialog's own message loop. Dispose closes the
 * form, resets one setting and deletes the folder. The collection definition makes test classes
 * that use it run one after another, because the settings and FluidHost.Current are static.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Fluid.Controls;
using PocketShopping;
using Xunit;

namespace PocketShopping.Tests
{
    /// <summary>
    /// Starts the real MainForm on a temporary data folder and works it as a user does: taps on the
    /// host, menu items, and the modal dialogs answered from a timer while they are open.
    /// </summary>
    public sealed class PocketShoppingApp : IDisposable
    {
        /// <summary>
        /// Three categories and two shops: Milk has a price in both shops (1.5 at Market, 2 at
        /// Bakery), and three Bakery products have no price attribute. It is written as
        /// ShoppingList.xml in the data folder when seed is true.
        /// </summary>
        public const string Seed =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><shopping_list><products>" +
            "<category name=\"Dairy\" default_unit=\"l\"><product name=\"Milk\" /><product name=\"Cheese\" unit_type=\"pc\" /></category>" +
            "<category name=\"Bread\" default_unit=\"pc\"><product name=\"Roll\" /><product name=\"Bagel\" /><product name=\"Baguette\" /><product name=\"Croissant\" /></category>" +
            "<category name=\"Fruit\" default_unit=\"kg\"><product name=\"Apple\" /></category></products>" +
            "<shops><shop name=\"Market\"><categories><category name=\"Dairy\"><product name=\"Milk\" price=\"1.5\" /><product name=\"Cheese\" price=\"4\" /></category>" +
            "<category name=\"Fruit\"><product name=\"Apple\" price=\"2\" /></category></categories></shop>" +
            "<shop name=\"Bakery\"><categories><category name=\"Bread\"><product name=\"Roll\" price=\"0.5\" /><product name=\"Bagel\" /><product name=\"Baguette\" /><product name=\"Croissant\" /></category>" +
            "<category name=\"Dairy\"><product name=\"Milk\" price=\"2\" /></category></categories></shop></shops></shopping_list>";

        /// <summary>
        /// A GUID in the name gives each instance its own folder under the system temp path.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "ps-app-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Start replaces this with a new form; after Close the disposed form stays here, so
        /// Dispose can check IsDisposed.
        /// </summary>
        public MainForm Form;

        public PocketShoppingApp(bool seed = true)
        {
            // The folder must exist before the form starts, also for an unseeded first start that
            // has no data file yet.
            Directory.CreateDirectory(Folder);
            if (seed)
                File.WriteAllText(Path.Combine(Folder, "ShoppingList.xml"), Seed);
            Start();
        }

        public void Start()
        {
            // This is set before the form is constructed, so the new form works on this folder.
            SetSetting("DataFolder", Folder);
            Form = new MainForm();
            Form.Show();
            // The pump lets the load and layout messages from Show run before the test reads the
            // form.
            Pump();
        }

        public void Close()
        {
            // Closing is what writes the data files; the start test checks that both XML files
            // exist right after Close.
            Form.Close();
            Pump();
        }

        public void Dispose()
        {
            // Close is skipped when a test has already closed the form.
            if (!Form.IsDisposed)
                Close();
            // Settings outlive this instance, so a hide-bought option that a test turned on is
            // turned back off here.
            SetSetting("HideBoughtProducts", "False");
            // The recursive delete also removes the files the form saved while it closed.
            Directory.Delete(Folder, true);
        }

        public ShoppingList List { get { return Form.ShoppingList; } }
        public CurrentShoppingPages Pages { get { return Form.Browser.Pages; } }
        /// <summary>
        /// Index 0, 1 or 2 picks the list control of the shops, categories or products page. The
        /// cast requires each page's Control to be a ListBoxBase.
        /// </summary>
        public ListBoxBase PageList(int index) { return (ListBoxBase)new[] { Pages.ShopsPage, Pages.CategoriesPage, Pages.ProductsPage }[index].Control; }

        /// <summary>
        /// AppSettings is found through MainForm's assembly, and its static SetValue(string,
        /// string) is invoked with a null target.
        /// </summary>
        public static void SetSetting(string key, string value)
        {
            typeof(MainForm).Assembly.GetType("PocketShopping.AppSettings")
                .GetMethod("SetValue", new[] { typeof(string), typeof(string) }).Invoke(null, new object[] { key, value });
        }

        public static object Call(object target, string method, params object[] args)
        {
            // Public and non-public instance methods are both searched. GetMethod throws
            // AmbiguousMatchException when several overloads share the name.
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                .Invoke(target, args);
        }

        public static T Field<T>(object target, string name)
        {
            // The loop walks up the base types, because GetField with these flags does not return
            // private fields declared on a base class.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (f != null) return (T)f.GetValue(target);
            }
            // This is reached only when no type in the hierarchy declares a field with that name.
            throw new MissingFieldException(name);
        }

        /// <summary>Index of the row showing item on the current page's list.</summary>
        public int Row(ListBoxBase list, object item)
        {
            // IndexOf uses Equals over the list's data source and gives -1 when the item is not
            // listed.
            return list.DataSource.Cast<object>().ToList().IndexOf(item);
        }

        public void TapRow(ListBoxBase list, int row, int x = 60)
        {
            Rectangle r = list.ScreenBounds;
            // The row's top is row * ItemHeight below the list's top, plus half a row to hit its
            // middle. For example, with ItemHeight 40 and row 2, y = r.Y + 80 + 20, and x = r.X +
            // 60 by default.
            Tap(r.X + x, r.Y + row * list.ItemHeight + list.ItemHeight / 2);
        }

        public void Tap(FluidControl c)
        {
            Rectangle r = c.ScreenBounds;
            Tap(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        public void Tap(int x, int y)
        {
            // A down and an up at the same point make a tap, and the pump then lets the click
            // handlers run.
            Mouse("OnMouseDown", x, y);
            Mouse("OnMouseUp", x, y);
            Pump();
        }

        /// <summary>The press that starts a long press on a row; the context menu is not waited for.</summary>
        public void PressRow(ListBoxBase list, int row)
        {
            Rectangle r = list.ScreenBounds;
            // Only the down event is sent, 5 px inside the left edge, so the press stays open with
            // no up following it.
            Mouse("OnMouseDown", r.X + 5, r.Y + row * list.ItemHeight + list.ItemHeight / 2);
            Pump();
        }

        private static void Mouse(string name, int x, int y)
        {
            Control host = FluidHost.Current;
            // Screen coordinates are turned into host client coordinates. For example, with the
            // host's origin at screen (10, 30), a tap at (70, 90) reaches the host as (60, 60).
            Point origin = host.PointToScreen(Point.Empty);
            // The protected OnMouseDown and OnMouseUp of Control are invoked by reflection, so the
            // event reaches the host without any real input device.
            typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(host, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x - origin.X, y - origin.Y, 0) });
        }

        /// <summary>Answers the Fluid message dialog on top (Enter = its OK/Yes button).</summary>
        public string AnswerMessage(Keys key = Keys.Enter)
        {
            // The last visible MessageDialog in the host's controls is taken as the one on top;
            // Last throws if none is visible.
            MessageDialog dlg = FluidHost.Current.FluidControls.OfType<MessageDialog>().Last(d => d.Visible);
            // The text is read before the key is sent, so it is kept whatever answering does to
            // the dialog.
            string message = dlg.Message;
            dlg.OnKeyDown(new KeyEventArgs(key));
            Pump();
            return message;
        }

        /// <summary>While the next modal form of type T is open, act on it (act sets its DialogResult).</summary>
        public static void OnDialog<T>(Action<T> act) where T : Form
        {
            // A filter that always returns true accepts any open form of type T.
            OnDialog<T>(f => true, act);
        }

        /// <summary>Confirms the next message box (SenseMessageBox shows a plain Form with a Label) and keeps its text.</summary>
        public static void OnMessageBox(Action<string> text)
        {
            // The exact-type check rejects every subclass of Form, MainForm included, so only
            // plain Form instances match.
            OnDialog<Form>(f => f.GetType() == typeof(Form), f =>
            {
                // The first Label's text is passed out, and setting DialogResult then ends the
                // modal loop.
                text(f.Controls.OfType<Label>().First().Text);
                f.DialogResult = DialogResult.OK;
            });
        }

        /// <summary>
        /// Keeps a reference to each armed timer until its dialog appears.
        /// </summary>
        private static readonly List<System.Windows.Forms.Timer> timers = new List<System.Windows.Forms.Timer>();

        public static void OnDialog<T>(Func<T, bool> which, Action<T> act) where T : Form
        {
            // This must be called before the call that opens the dialog: the ticks are dispatched
            // by the dialog's modal loop while the test thread waits inside it.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timers.Add(timer);
            timer.Tick += delegate
            {
                // Each 50 ms tick returns early until a visible form of type T that passes the
                // filter is open, and then takes the last such form.
                T dlg = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible && which(f));
                if (dlg == null) return;
                // The timer is stopped and removed before act runs, so a nested modal loop that
                // act may start cannot fire this handler a second time.
                timer.Stop();
                timers.Remove(timer);
                timer.Dispose();
                act(dlg);
            };
            timer.Start();
        }

        /// <summary>Lets list animations (row insert/delete, page slides) finish.</summary>
        public static void Settle()
        {
            // Eight rounds of about 60 ms, roughly half a second in all, compared with Pump's
            // roughly 50 ms.
            for (int i = 0; i < 8; i++) { Application.DoEvents(); Thread.Sleep(60); }
        }

        public static void Pump()
        {
            // Five rounds of 10 ms: enough for posted messages to be handled, but shorter than
            // Settle.
            for (int i = 0; i < 5; i++) { Application.DoEvents(); Thread.Sleep(10); }
        }
    }

    /// <summary>
    /// Test classes in this collection never run in parallel, because they share the static
    /// settings and the current Fluid host.
    /// </summary>
    [CollectionDefinition("PocketShopping", DisableParallelization = true)]
    public class PocketShoppingCollection
    {
    }
}
