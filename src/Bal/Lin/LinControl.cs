using System.Runtime.InteropServices;

namespace Belrilor.Vci3.Bal.Lin
{
    internal partial class LinControl : LinSocket, ILinControl
    {
        private unsafe global::ILinControl* m_pLinCtl;

        internal unsafe LinControl(global::IBalObject* pBalObj, byte bPortNo, byte busTypeIndex)
            : base(pBalObj, bPortNo, busTypeIndex)
        {
            bool success = false;
            try
            {
                Marshal.ThrowExceptionForHR(pBalObj->OpenSocket(bPortNo, out m_pLinCtl));
                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Sets the operating mode and bitrate of the line.
        /// </summary>
        public unsafe void InitLine(LinInitLine initLine)
        {
            Marshal.ThrowExceptionForHR(m_pLinCtl->InitLine((byte)initLine.OperatingMode, initLine.Bitrate.Value));
        }

        /// <summary>
        /// Resets the controller: the line stops and the kept responses are cleared.
        /// </summary>
        public unsafe void ResetLine()
        {
            Marshal.ThrowExceptionForHR(m_pLinCtl->ResetLine());
        }

        /// <summary>
        /// Starts the line.
        /// </summary>
        public unsafe void StartLine()
        {
            Marshal.ThrowExceptionForHR(m_pLinCtl->StartLine());
        }

        /// <summary>
        /// Stops the line.
        /// </summary>
        public unsafe void StopLine()
        {
            Marshal.ThrowExceptionForHR(m_pLinCtl->StopLine());
        }

        /// <summary>
        /// Sends the message from a started master (send true), or keeps it as this port's
        /// response for its PID (send false). A message with no data sends only the header.
        /// </summary>
        public unsafe void WriteMessage(bool send, LinMessage message)
        {
            Marshal.ThrowExceptionForHR(m_pLinCtl->WriteMessage(send, &message.m_LinMsg));
        }

        private unsafe void Cleanup()
        {
            if (null != m_pLinCtl)
            {
                m_pLinCtl->Release();
                m_pLinCtl = null;
            }
        }

        /// <summary>
        /// Cleanup is the only teardown step here; it runs only from Dispose(true).
        /// </summary>
        private void __dtor__LinControl()
        {
            Cleanup();
        }

        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing)
        {
            if (fDisposing)
            {
                try
                {
                    // The finally still releases the base socket if Cleanup throws.
                    __dtor__LinControl();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // When finalizing, Cleanup is skipped and only the base class runs.
                base.Dispose(false);
            }
        }
    }
}
