namespace Belrilor.Vci3.Bal.Can
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// This interface represents a CAN physical layer and status control object.
    /// </summary>
    internal partial class CanControl : CanSocket, ICanControl
    {
        /// <summary>
        /// Native control pointer, released in Cleanup before the socket part.
        /// </summary>
        unsafe global::ICanControl* m_pCanCtl;

        internal unsafe CanControl(global::IBalObject* pBalObj, byte bPortNo, byte busTypeIndex) :
            base(pBalObj, bPortNo, busTypeIndex)
        {
            bool fResult = false;

            try
            {
                Marshal.ThrowExceptionForHR(pBalObj->OpenSocket(bPortNo, out m_pCanCtl));
                fResult = true;
            }
            finally
            {
                if (false == fResult)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Detects the bitrate of the bus among the table's entries.
        /// </summary>
        /// <returns>The index of the entry found on the bus, or -1 when none is.</returns>
        public unsafe int DetectBaud(ushort timeout, CanBitrate[] bitrateTable)
        {
            byte[] abBtr0 = new byte[bitrateTable.Length];
            byte[] abBtr1 = new byte[bitrateTable.Length];
            int index;

            for (int i = 0; i < bitrateTable.Length; i++)
            {
                abBtr0[i] = bitrateTable[i].Btr0;
                abBtr1[i] = bitrateTable[i].Btr1;
            }
            fixed (byte* pBtr0 = abBtr0, pBtr1 = abBtr1)
            {
                Marshal.ThrowExceptionForHR(m_pCanCtl->DetectBaud(timeout, bitrateTable.Length, pBtr0, pBtr1, out index));
            }
            return (index);
        }

        /// <summary>
        /// Sets the operating mode and bitrate of the line.
        /// </summary>
        public unsafe void InitLine(CanOperatingModes operatingMode, CanBitrate bitrate)
        {
            Marshal.ThrowExceptionForHR(m_pCanCtl->InitLine((byte)operatingMode, bitrate.Btr0, bitrate.Btr1));
        }

        /// <summary>
        /// Resets the controller: the line stops and the filters are cleared.
        /// </summary>
        public unsafe void ResetLine()
        {
            Marshal.ThrowExceptionForHR(m_pCanCtl->ResetLine());
        }

        /// <summary>
        /// Starts the line.
        /// </summary>
        public unsafe void StartLine()
        {
            Marshal.ThrowExceptionForHR(m_pCanCtl->StartLine());
        }

        /// <summary>
        /// Stops the line.
        /// </summary>
        public unsafe void StopLine()
        {
            Marshal.ThrowExceptionForHR(m_pCanCtl->StopLine());
        }

        /// <summary>
        /// Sets the acceptance filter of standard or extended frames.
        /// </summary>
        public unsafe void SetAccFilter(CanFilter select, uint code, uint mask)
        {
            Marshal.ThrowExceptionForHR(m_pCanCtl->SetAccFilter((byte)select, code, mask));
        }

        /// <summary>
        /// Adds ids to the filter list of standard or extended frames.
        /// </summary>
        public unsafe void AddFilterIds(CanFilter select, uint code, uint mask)
        {
            Marshal.ThrowExceptionForHR(m_pCanCtl->AddFilterIds((byte)select, code, mask));
        }

        /// <summary>
        /// Removes ids from the filter list of standard or extended frames.
        /// </summary>
        public unsafe void RemFilterIds(CanFilter select, uint code, uint mask)
        {
            Marshal.ThrowExceptionForHR(m_pCanCtl->RemFilterIds((byte)select, code, mask));
        }

        private unsafe void Cleanup()
        {
            if (null != m_pCanCtl)
            {
                m_pCanCtl->Release();
                m_pCanCtl = null;
            }
        }

        // IDisposable Members

        protected override void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                // free up managed objects
                try
                {
                    // Control resources go first, while the socket part is still valid.
                    Cleanup();
                }
                finally
                {
                    // Runs in finally so the socket part is disposed even when Cleanup throws.
                    base.Dispose(true);
                }
            }
            else
            {
                // and unmanaged ones that are not released by the garbage
                // collector as well
                base.Dispose(false);
            }
        }
    }
}
