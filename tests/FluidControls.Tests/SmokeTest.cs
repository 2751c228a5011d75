using System.Windows.Forms;
using Xunit;

public class SmokeTest
{
    [Fact]
    public void HostInForm()
    {
        using (var f = new Form())
        {
            var h = new Fluid.Controls.FluidHost();
            f.Controls.Add(h);
            f.Show();
            Assert.True(h.IsHandleCreated);
        }
    }
}
