/*
 * Holds the shared TestHost and two small helper controls, plus tests of how FluidHost routes
 * taps, drags and keys to FluidControls and how panels are placed, shown modally and closed. Input
 * is fed by calling the host's protected handlers directly, so each test controls the exact event
 * order without a real pointer. Coordinates given to TestHost are host pixels, while Probe stores
 * the point it receives, which lets the tests check the offset arithmetic through nested panels.
 * Two tests pump the message loop with DoEvents and short sleeps until a repaint or animation
 * frame arrives, giving up after a fixed number of tries.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Fluid.Controls;
using Xunit;

// One FluidHost is current at a time, so the WinForms tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A FluidHost in a 240 x 268 form, with the WinForms mouse and key entry points opened up.
/// </summary>
public class TestHost : FluidHost, IDisposable
{
    /// <summary>
    /// Once the host is added to this form's Controls, disposing the form also disposes the host.
    /// </summary>
    public readonly Form Form = new Form();
    /// <summary>
    /// Counts finished OnPaint calls; the threading tests poll it to see that a repaint really ran
    /// on the form's thread.
    /// </summary>
    public int Paints;

    public TestHost()
    {
        Form.ClientSize = new Size(240, 268);
        Dock = DockStyle.Fill;
        Form.Controls.Add(this);
        // Show creates the window, and DoEvents lets the first layout run, so the docked host
        // already has its 240 x 268 size when a test reads Width or Height.
        Form.Show();
        Application.DoEvents();
    }

    /// <summary>
    /// Down and Up pass a click count of 1 and Move passes 0, all with the left button; the host
    /// sees exactly the sequence a test calls and nothing in between.
    /// </summary>
    public void Down(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
    public void Move(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
    public void Up(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
    /// <summary>
    /// A tap is a down and an up at the same point with no move between them.
    /// </summary>
    public void Tap(int x, int y) { Down(x, y); Up(x, y); }
    /// <summary>
    /// Taps the centre of the control's HostBounds, so a nested control can be hit without the test
    /// adding up its parents' offsets.
    /// </summary>
    public void Tap(FluidControl c) { Rectangle r = c.HostBounds; Tap(r.X + r.Width / 2, r.Y + r.Height / 2); }
    public void Key(Keys key) { OnKeyDown(new KeyEventArgs(key)); }
    /// <summary>
    /// Characters go through OnKeyPress one at a time, so a '\b' in the string reaches a focused
    /// text box as a backspace keypress.
    /// </summary>
    public void Type(string s) { foreach (char c in s) OnKeyPress(new KeyPressEventArgs(c)); }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        Paints++;
    }

    /// <summary>
    /// Because TestHost lists IDisposable again, this explicit method is what a using block calls;
    /// it disposes the form, and the host goes with it.
    /// </summary>
    void IDisposable.Dispose()
    {
        Form.Dispose();
    }
}

public class TestPanel : FluidPanel
{
}

/// <summary>Records the points it gets, in its own coordinates.</summary>
public class Probe : FluidControl
{
    /// <summary>
    /// (-1, -1) stands for no click yet; tests also reset it to this value before checking whether
    /// a later tap arrives.
    /// </summary>
    public Point Clicked = new Point(-1, -1);
    public bool Released;

    public override bool OnClick(PointEventArgs p)
    {
        // Stores the coordinates as received, before the base handling decides the return value.
        Clicked = new Point(p.X, p.Y);
        return base.OnClick(p);
    }

    public override void OnRelease(PointEventArgs p)
    {
        base.OnRelease(p);
        // Set on every release, including one that ends outside the control, so the drag test can
        // tell a release apart from a click.
        Released = true;
    }
}

public class HostAndPanelTests
{
    [Fact]
    public void ButtonClickOnHostRaisesClickAndPanelCommand()
    {
        using (TestHost host = new TestHost())
        {
            TestPanel panel = new TestPanel();
            // In a panel at the origin, the button at (100, 10) sized 40 x 30 spans x 100–140 and
            // y 10–40, so (120, 25) is its centre and (60, 25) is bare panel.
            panel.Bounds = new Rectangle(0, 0, 240, 60);
            FluidButton button = new FluidButton("A", 100, 10, 40, 30);
            button.Command = "A";
            panel.Controls.Add(button);
            panel.Show(ShowTransition.None);
            int clicks = 0;
            string command = null;
            button.Click += delegate { clicks++; };
            // The Command string set on the button is expected to reach the panel's Command event
            // when the button is clicked.
            panel.Command += (s, e) => command = e.Command;

            host.Tap(120, 25);

            Assert.Equal(1, clicks);
            Assert.Equal("A", command);
            host.Tap(60, 25);
            Assert.Equal(1, clicks);
        }
    }

    [Fact]
    public void PointerIsRoutedToTopmostChildInItsOwnCoordinates()
    {
        using (TestHost host = new TestHost())
        {
            TestPanel panel = new TestPanel();
            panel.Bounds = new Rectangle(10, 20, 200, 200);
            TestPanel inner = new TestPanel();
            inner.Bounds = new Rectangle(30, 40, 100, 100);
            Probe below = new Probe { Bounds = new Rectangle(0, 0, 50, 50) };
            Probe probe = new Probe { Bounds = new Rectangle(5, 5, 50, 50) };
            inner.Controls.Add(below);
            inner.Controls.Add(probe);
            panel.Controls.Add(inner);
            panel.Show(ShowTransition.None);

            // The host point (52, 74) is the panel offset (10, 20) plus the inner offset (30, 40)
            // plus the probe offset (5, 5) plus (7, 9). Both Probes cover it, but probe was added
            // after below, so it is on top and must get the tap.
            host.Tap(10 + 30 + 5 + 7, 20 + 40 + 5 + 9);
            Assert.Equal(new Point(7, 9), probe.Clicked);
            Assert.Equal(new Point(-1, -1), below.Clicked);

            // Hidden and disabled controls take no input.
            probe.Visible = false;
            host.Tap(10 + 30 + 5 + 7, 20 + 40 + 5 + 9);
            // With probe hidden, the same point falls on below, whose origin is inner's origin, so
            // it reports (5 + 7, 5 + 9) = (12, 14).
            Assert.Equal(new Point(12, 14), below.Clicked);
            below.Enabled = false;
            below.Clicked = new Point(-1, -1);
            host.Tap(10 + 30 + 5 + 7, 20 + 40 + 5 + 9);
            Assert.Equal(new Point(-1, -1), below.Clicked);
        }
    }

    [Fact]
    public void DragIsNoTapAndReleasesThePressedButton()
    {
        using (TestHost host = new TestHost())
        {
            TestPanel panel = new TestPanel { Bounds = new Rectangle(0, 0, 240, 100) };
            FluidButton button = new FluidButton("B", 0, 0, 100, 50);
            Probe probe = new Probe { Bounds = new Rectangle(120, 0, 100, 50) };
            panel.Controls.Add(button);
            panel.Controls.Add(probe);
            panel.Show(ShowTransition.None);
            int clicks = 0;
            button.Click += delegate { clicks++; };

            host.Down(20, 20);
            // IsDown is already true after the down alone; the 20-pixel move before the up makes
            // this a drag, which must clear IsDown and raise no Click.
            Assert.True(button.IsDown);
            host.Move(40, 20);
            host.Up(40, 20);
            Assert.False(button.IsDown);
            Assert.Equal(0, clicks);

            // Going up outside the control that got the down is no tap either.
            host.Down(130, 10);
            // An up at y 60 lies below the probe's 50-pixel height, so the probe sees a release
            // but no click.
            host.Up(130, 60);
            Assert.True(probe.Released);
            Assert.Equal(new Point(-1, -1), probe.Clicked);
        }
    }

    [Fact]
    public void ShowPlacesPanelsAndCloseRemovesThem()
    {
        using (TestHost host = new TestHost())
        {
            TestPanel bottom = new TestPanel { Bounds = new Rectangle(0, 0, 240, 100) };
            bottom.Show(ShowTransition.FromBottom);
            // FromBottom rests the 100-high panel on the bottom of the 268-high host: 268 - 100 =
            // 168.
            Assert.Equal(168, bottom.Top);

            TestPanel max = new TestPanel();
            max.ShowMaximized(ShowTransition.Slide);
            Assert.Equal(new Rectangle(0, 0, 240, 268), max.Bounds);
            // A maximized panel must follow the host when the form is resized, which is checked
            // after DoEvents lets the layout run.
            host.Form.ClientSize = new Size(300, 320);
            Application.DoEvents();
            Assert.Equal(new Rectangle(0, 0, 300, 320), max.Bounds);
            // FluidControls lists the panels in the order they were shown.
            Assert.Equal(new[] { bottom, max }, host.FluidControls.Cast<FluidControl>().ToArray());

            // A panel inside another one is only made visible in place.
            TestPanel child = new TestPanel { Bounds = new Rectangle(0, 0, 50, 50), Visible = false };
            max.Controls.Add(child);
            child.Show(ShowTransition.Slide);
            Assert.True(child.Visible);
            Assert.Equal(0, child.Top);
            // Closing a nested panel likewise only hides it, and it stays in max's Controls.
            child.Close();
            Assert.False(child.Visible);
            Assert.Same(max, child.Parent);

            max.Close();
            bottom.Close(ShowTransition.None);
            Assert.Equal(0, host.FluidControls.Count);
        }
    }

    [Fact]
    public void ModalPanelBlocksInputBelowUntilClosedAndGivesFocusBack()
    {
        using (TestHost host = new TestHost())
        {
            TestPanel page = new TestPanel();
            FluidButton button = new FluidButton("B", 0, 0, 240, 268);
            page.Controls.Add(button);
            page.ShowMaximized(ShowTransition.None);
            page.Focus();
            int clicks = 0;
            button.Click += delegate { clicks++; };

            TestPanel dialog = new TestPanel { Bounds = new Rectangle(20, 20, 100, 50) };
            // The modal panel takes focus, and a tap at (200, 200), outside it but on the
            // full-page button below, must not reach that button.
            dialog.ShowModal(ShowTransition.None);
            Assert.True(dialog.Focused);
            host.Tap(200, 200);
            Assert.Equal(0, clicks);

            dialog.Close();
            // Closing the modal panel hands focus back to the panel focused before it and leaves
            // only the page in the host.
            Assert.True(page.Focused);
            Assert.Single(host.FluidControls);
            host.Tap(200, 200);
            Assert.Equal(1, clicks);
        }
    }

    [Fact]
    public void KeysGoToFocusedTextBoxThenToItsParents()
    {
        using (TestHost host = new TestHost())
        {
            KeyPanel panel = new KeyPanel { Bounds = new Rectangle(0, 0, 240, 100) };
            FluidTextBox box = new FluidTextBox("old", 10, 10, 200, 24);
            panel.Controls.Add(box);
            panel.Show(ShowTransition.None);
            int changes = 0, binds = 0;
            box.TextChanged += delegate { changes++; };
            box.Bind += delegate { binds++; };

            // The tap focuses the box and raises Bind once. SelectAll then makes the first typed
            // character replace "old", so "ab\b7" gives "a", "ab", "a" and "a7", four TextChanged
            // events.
            host.Tap(box);
            Assert.True(box.Focused);
            Assert.Equal(1, binds);
            box.SelectAll();
            host.Type("ab\b7");
            Assert.Equal("a7", box.Text);
            Assert.Equal(4, changes);

            // The text box does not consume Down, so the key reaches its parent panel's OnKeyDown.
            host.Key(Keys.Down);
            Assert.Equal(Keys.Down, panel.LastKey);

            // With AllowEdit off, typed characters must leave the text as it was.
            box.AllowEdit = false;
            host.Type("x");
            Assert.Equal("a7", box.Text);
        }
    }

    public class KeyPanel : FluidPanel
    {
        public Keys LastKey;

        /// <summary>
        /// Stores the key code after the base handler has run.
        /// </summary>
        public override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            LastKey = e.KeyCode;
        }
    }

    [Fact]
    public void InvalidateFromWorkerThreadRepaintsOnHostThread()
    {
        using (TestHost host = new TestHost())
        {
            TestPanel panel = new TestPanel { Bounds = new Rectangle(0, 0, 100, 100), BackColor = Color.Red };
            panel.Show(ShowTransition.None);
            // Update runs any pending paint first, so the Paints baseline is taken after the red
            // panel has been drawn.
            host.Update();
            int before = host.Paints;

            // BackColor is changed on a worker thread; the loop then pumps messages for at most 50
            // tries of 10 ms, waiting for a repaint, and the pixel at (50, 50) inside the panel
            // must then be blue.
            Thread worker = new Thread(() => panel.BackColor = Color.Blue);
            worker.Start();
            worker.Join();
            for (int i = 0; i < 50 && host.Paints == before; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(host.Paints > before);
            using (Bitmap bmp = new Bitmap(240, 268))
            {
                host.DrawToBitmap(bmp, new Rectangle(0, 0, 240, 268));
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(50, 50).ToArgb());
            }
        }
    }

    [Fact]
    public void LogAnimationRunsFramesToTheEndValue()
    {
        using (TestHost host = new TestHost())
        {
            var values = new System.Collections.Generic.List<int>();
            // Every frame value is collected, and the loop pumps messages for up to 800 ms until
            // the last value is 100. The asserts need a first value of 0, a last of 100, more than
            // two frames, and values that never go down.
            Animation.LogAnimation(0, 100, 150, (s, e) => values.Add(e.Value));
            DateTime end = DateTime.Now.AddMilliseconds(800);
            while (DateTime.Now < end && (values.Count == 0 || values[values.Count - 1] != 100))
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            Assert.Equal(0, values[0]);
            Assert.Equal(100, values[values.Count - 1]);
            Assert.True(values.Count > 2);
            for (int i = 1; i < values.Count; i++)
                Assert.True(values[i] >= values[i - 1]);
        }
    }

    [Fact]
    public void AlphaBlendColorMixesByAlpha()
    {
        // The expected colour weights the second colour by 255 - 200 = 55 out of 255, and Black
        // adds nothing, so red 255 becomes 55, green 100 becomes 21 and blue 200 becomes 43.
        Color c = Fluid.Drawing.GdiPlus.ColorConverter.AlphaBlendColor(Color.Black, Color.FromArgb(255, 100, 200), 200);
        Assert.Equal(Color.FromArgb(255 * 55 / 255, 100 * 55 / 255, 200 * 55 / 255).ToArgb(), c.ToArgb());
    }
}
