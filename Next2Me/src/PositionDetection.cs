using System;
using System.Windows.Forms;
using GeoFramework;

namespace Next2Me
{
    public delegate void PositionDetected(Position position);

    /// <summary>
    /// Starts the position receiver when first used and raises one event per fix, by its source,
    /// on the thread that created it (the UI thread), since the handlers touch the pages.
    /// </summary>
    class PositionDetection : IDisposable
    {
        private static PositionDetection m_Instance;
        public static PositionDetection Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new PositionDetection();
                }
                return m_Instance;
            }
        }

        public event PositionDetected OnGPSPositionDetected;
        public event PositionDetected OnGSMPositionDetected;

        private GpsReceiver m_Receiver;
        // Created on the UI thread; its BeginInvoke hands the receiver's fixes to that thread.
        private Control m_UIThread;

        private PositionDetection()
        {
            m_UIThread = new Control();
            IntPtr handle = m_UIThread.Handle;

            m_Receiver = new GpsReceiver();
            m_Receiver.PositionReceived += OnPositionReceived;
            m_Receiver.Start();
        }

        private void OnPositionReceived(object sender, PositionEventArgs e)
        {
            try
            {
                m_UIThread.BeginInvoke(new MethodInvoker(delegate
                {
                    PositionDetected handler = e.IsCellFix ? OnGSMPositionDetected : OnGPSPositionDetected;
                    if (handler != null) handler(e.Position);
                }));
            }
            catch (InvalidOperationException)
            {
                // Disposed meanwhile: nobody listens any more.
            }
        }

        public void Dispose()
        {
            m_Receiver.Dispose();
            m_UIThread.Dispose();
            if (m_Instance == this) m_Instance = null;
        }
    }
}
