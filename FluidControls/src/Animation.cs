using System;
using System.Windows.Forms;

namespace Fluid.Controls
{
    /// <summary>
    /// Small animations run with a WinForms timer on the UI thread.
    /// </summary>
    public static class Animation
    {
        private const int FrameInterval = 15;

        /// <summary>
        /// Animates a value from <paramref name="from"/> to <paramref name="to"/> in
        /// <paramref name="duration"/> ms with a logarithmic (fast, then slowing) curve, calling
        /// <paramref name="scene"/> for each frame; the last frame has exactly <paramref name="to"/>.
        /// </summary>
        public static void LogAnimation(int from, int to, int duration, EventHandler<AnimationEventArgs> scene)
        {
            FluidHost host = FluidHost.Current;
            if (host != null && host.IsHandleCreated && host.InvokeRequired)
            {
                host.BeginInvoke(new MethodInvoker(delegate { LogAnimation(from, to, duration, scene); }));
                return;
            }
            if (duration <= 0 || from == to)
            {
                scene(null, new AnimationEventArgs(to));
                return;
            }
            DateTime start = DateTime.Now;
            Timer timer = new Timer();
            timer.Interval = FrameInterval;
            timer.Tick += delegate
            {
                double t = (DateTime.Now - start).TotalMilliseconds / duration;
                if (t >= 1.0)
                {
                    timer.Stop();
                    timer.Dispose();
                    scene(null, new AnimationEventArgs(to));
                    return;
                }
                double k = Math.Log10(1.0 + 9.0 * t);
                scene(null, new AnimationEventArgs(from + (int)Math.Round((to - from) * k)));
            };
            scene(null, new AnimationEventArgs(from));
            timer.Start();
        }
    }
}
