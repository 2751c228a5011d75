/*
 * Each test builds a fresh TestHost, opens a dialog control through its static or instance API,
 * and finds it among the host's FluidControls by type. It then taps the dialog's buttons through
 * the host's simulated mouse and asserts on placement, raised events, and whether the control left
 * the host. The static Show and CloseShow calls take no host argument, so each test relies on the
 * TestHost it has just created being the one they attach to.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Fluid.Classes;
using Fluid.Controls;
using Xunit;

public class DialogTests
{
    /// <summary>
    /// Returns null when the host holds no control of type T and throws if it holds more than one,
    /// so every lookup also checks that a repeated Show did not stack a second copy.
    /// </summary>
    private static T Find<T>(FluidHost host) where T : FluidControl
    {
        return host.FluidControls.OfType<T>().SingleOrDefault();
    }

    [Fact]
    public void FunctionMessageShowsTranslucentNoticeCentredUntilCloseShow()
    {
        using (TestHost host = new TestHost())
        {
            FunctionMessage.Show("Saved");
            FunctionMessage msg = Find<FunctionMessage>(host);
            Assert.NotNull(msg);
            Assert.True(msg.Visible);
            Assert.Equal("Saved", msg.Message);
            Assert.Equal(80, msg.Alpha);
            // In the 240 x 268 host the notice's horizontal midpoint must be exactly 120, while
            // its vertical midpoint may lie anywhere from 124 to 144.
            Assert.Equal(host.Width / 2, msg.Left + msg.Width / 2);
            Assert.InRange(msg.Top + msg.Height / 2, host.Height / 2 - 10, host.Height / 2 + 10);

            // A second Show replaces the notice instead of leaving it on screen untracked.
            FunctionMessage.Show("Again");
            Assert.Equal("Again", Find<FunctionMessage>(host).Message);

            FunctionMessage.CloseShow();
            Assert.Null(Find<FunctionMessage>(host));
        }
    }

    [Fact]
    public void ProgressDialogStaticFormsShowUpdateAndClose()
    {
        using (TestHost host = new TestHost())
        {
            ProgressDialog.Show("Loading");
            ProgressDialog dlg = Find<ProgressDialog>(host);
            Assert.NotNull(dlg);
            // The static form must be modal, add a ModalBackground to the host beside itself, and
            // rest its bottom edge on the host's bottom edge.
            Assert.True(dlg.IsModal);
            Assert.NotNull(Find<ModalBackground>(host));
            Assert.Equal(host.Height, dlg.Bottom);

            ProgressDialog.Show("Still loading");
            // A second static Show must reuse the dialog already on screen rather than create
            // another.
            Assert.Same(dlg, Find<ProgressDialog>(host));
            ProgressDialog.UpdateMessage("Half way");
            Assert.Equal("Half way", dlg.Message);
            // The static form has no close button: a tap on the dialog does nothing.
            Assert.False(dlg.Controls.OfType<FluidButton>().Single(b => b.Text == "X").Visible);

            ProgressDialog.CloseShow();
            // A count of zero means CloseShow removed both the dialog and its ModalBackground.
            Assert.Equal(0, host.FluidControls.Count);
        }
    }

    [Fact]
    public void ProgressDialogInstanceCancelButtonRaisesClose()
    {
        using (TestHost host = new TestHost())
        {
            ProgressDialog dlg = new ProgressDialog();
            dlg.Message = "Working";
            int cancelled = 0;
            // Counts ClickClose raised by a tap on the X button; the test closes the dialog itself
            // afterwards and then expects an empty host.
            dlg.ClickClose += delegate { cancelled++; };
            dlg.Show();
            Assert.Same(dlg, Find<ProgressDialog>(host));

            host.Tap(dlg.Controls.OfType<FluidButton>().Single(b => b.Text == "X"));
            Assert.Equal(1, cancelled);

            dlg.Close();
            Assert.Equal(0, host.FluidControls.Count);
        }
    }

    [Fact]
    public void MessageDialogShowModalRaisesResultOfTappedButton()
    {
        using (TestHost host = new TestHost())
        {
            // A new dialog is made for each button because a tap is expected to take the dialog
            // out of the host.
            foreach (DialogResult expected in new[] { DialogResult.OK, DialogResult.Cancel })
            {
                MessageDialog dlg = new MessageDialog();
                dlg.Message = "Delete Password?";
                DialogResult? result = null;
                object sender = null;
                // The sender is kept too, so the test can check that the dialog itself raises
                // Result with the DialogResult of the tapped button.
                dlg.Result += (s, e) => { sender = s; result = e.Result; };
                dlg.ShowModal(ShowTransition.Fade);
                Assert.NotNull(Find<ModalBackground>(host));

                string caption = expected == DialogResult.OK ? "OK" : "Cancel";
                host.Tap(dlg.Controls.OfType<FluidButton>().Single(b => b.Text == caption));

                Assert.Equal(expected, result);
                Assert.Same(dlg, sender);
                Assert.Equal(0, host.FluidControls.Count);
            }
        }
    }

    [Fact]
    public void MessageDialogStaticShowClosesOnOkAndHasNoCancelForNull()
    {
        using (TestHost host = new TestHost())
        {
            // With null as the third argument, only the button captioned by the second argument
            // may be visible.
            MessageDialog.Show("No trains found", "Back", null, Color.Black);
            MessageDialog dlg = Find<MessageDialog>(host);
            Assert.NotNull(dlg);
            Assert.True(dlg.IsModal);
            Assert.True(dlg.Bounds.Left >= 0 && dlg.Bounds.Right <= host.Width);
            FluidButton[] visible = dlg.Controls.OfType<FluidButton>().Where(b => b.Visible).ToArray();
            Assert.Equal(new[] { "Back" }, visible.Select(b => b.Text).ToArray());

            host.Tap(visible[0]);
            Assert.Equal(0, host.FluidControls.Count);
            // Tapping the only button must both remove the dialog from the host and dispose it.
            Assert.True(dlg.IsDisposed);
        }
    }

    [Fact]
    public void NumericPadTypesByKeyPosition()
    {
        using (TestHost host = new TestHost())
        {
            NumericPad pad = new NumericPad();
            // The altered caption checks that typing goes by key index and not by caption text:
            // key 0 still types "1".
            pad.Buttons[0].Text = "1 ";
            int changes = 0, clears = 0, enters = 0;
            pad.TextChanged += delegate { changes++; };
            pad.Clear += delegate { clears++; };
            pad.Enter += delegate { enters++; };
            pad.Show(ShowTransition.Slide);
            // Slide places the pad against the bottom of the host.
            Assert.Equal(host.Height, pad.Bottom);

            // Key 0 types "1", key 13 types "0" and key 10 types "9", giving "109"; key 7 then
            // deletes the last digit, key 15 raises Enter, and key 3 empties the text and raises
            // Clear.
            host.Tap(pad.Buttons[0]);
            host.Tap(pad.Buttons[13]);
            host.Tap(pad.Buttons[10]);
            Assert.Equal("109", pad.Text);
            host.Tap(pad.Buttons[7]);
            Assert.Equal("10", pad.Text);
            host.Tap(pad.Buttons[15]);
            Assert.Equal(1, enters);
            host.Tap(pad.Buttons[3]);
            Assert.Equal("", pad.Text);
            Assert.Equal(1, clears);
            // Five TextChanged events come from three digits, one deletion and the clear, so the
            // Enter key must leave the text unchanged.
            Assert.Equal(5, changes);
        }
    }
}
