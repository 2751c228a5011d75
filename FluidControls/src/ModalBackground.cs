using System;
using System.Drawing;

namespace Fluid.Controls
{
    /// <summary>
    /// Translucent layer that ShowModal puts over the whole host below a modal panel: it darkens
    /// what lies below and takes every tap, so nothing below gets input until the panel closes.
    /// </summary>
    public class ModalBackground : FluidControl
    {
        protected override void InitControl()
        {
            base.InitControl();
            BackColor = Color.FromArgb(96, Color.Black);
        }

        public override bool OnClick(PointEventArgs p)
        {
            base.OnClick(p);
            return true;
        }
    }
}
