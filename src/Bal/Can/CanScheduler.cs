namespace Belrilor.Vci3.Bal.Can
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents a scheduler to handle up to 32 cyclic CAN messages.
    /// </summary>
    internal partial class CanScheduler : CanSocket, ICanScheduler
    {
        unsafe global::ICanScheduler* m_pCanShd;
        /// <summary>
        /// Messages handled by this scheduler, released in Cleanup.
        /// </summary>
        CanCyclicTXMsg[] m_aCtxMsg;

        internal unsafe CanScheduler(global::IBalObject* pBalObj, byte bPortNo, byte busTypeIndex) :
            base(pBalObj, bPortNo, busTypeIndex)
        {
            bool fResult = false;

            try
            {
                m_aCtxMsg = new CanCyclicTXMsg[32];
                Marshal.ThrowExceptionForHR(pBalObj->OpenSocket(bPortNo, out m_pCanShd));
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
        /// Pauses all messages.
        /// </summary>
        public unsafe void Suspend()
        {
            Marshal.ThrowExceptionForHR(m_pCanShd->Suspend());
        }

        /// <summary>
        /// Goes on with all messages.
        /// </summary>
        public unsafe void Resume()
        {
            Marshal.ThrowExceptionForHR(m_pCanShd->Resume());
        }

        /// <summary>
        /// Removes all messages.
        /// </summary>
        public unsafe void Reset()
        {
            Marshal.ThrowExceptionForHR(m_pCanShd->Reset());
            for (ushort i = 0; i < m_aCtxMsg.Length; i++)
            {
                Detach(i);
            }
        }

        /// <summary>
        /// Sets the status of each added message.
        /// </summary>
        public unsafe void UpdateStatus()
        {
            byte* abStatus = stackalloc byte[32];

            Marshal.ThrowExceptionForHR(m_pCanShd->GetStatus(abStatus));
            for (int i = 0; i < m_aCtxMsg.Length; i++)
            {
                if (null != m_aCtxMsg[i])
                {
                    m_aCtxMsg[i].SetStat((CanCyclicTXStatus)abStatus[i]);
                }
            }
        }

        /// <summary>
        /// Adds a message; its setters leave it unchanged from now on.
        /// </summary>
        public unsafe void AddMessage(CanCyclicTXMsg cyclicTXMessage)
        {
            ushort wHandle;

            fixed (mngtCANCYCLICTXMSG* psCtxMsg = &cyclicTXMessage.m_sCtxMsg)
            {
                Marshal.ThrowExceptionForHR(m_pCanShd->AddMessage(psCtxMsg, out wHandle));
            }
            m_aCtxMsg[wHandle] = cyclicTXMessage;
            cyclicTXMessage.m_pCanShd = this;
            cyclicTXMessage.m_wHandle = wHandle;
        }

        /// <summary>
        /// Removes a message.
        /// </summary>
        public unsafe void RemMessage(CanCyclicTXMsg cyclicTXMessage)
        {
            Marshal.ThrowExceptionForHR(m_pCanShd->RemMessage(cyclicTXMessage.m_wHandle));
            Detach(cyclicTXMessage.m_wHandle);
        }

        /// <summary>
        /// Starts a message, sent repeatCount times or, with 0, until it is stopped.
        /// </summary>
        public unsafe void StartMessage(CanCyclicTXMsg cyclicTXMessage, ushort repeatCount)
        {
            Marshal.ThrowExceptionForHR(m_pCanShd->StartMessage(cyclicTXMessage.m_wHandle, repeatCount));
        }

        /// <summary>
        /// Stops a message.
        /// </summary>
        public unsafe void StopMessage(CanCyclicTXMsg cyclicTXMessage)
        {
            Marshal.ThrowExceptionForHR(m_pCanShd->StopMessage(cyclicTXMessage.m_wHandle));
        }

        /// <summary>
        /// Lets go of the message at a handle: it is detached and its status is Empty.
        /// </summary>
        private void Detach(ushort wHandle)
        {
            CanCyclicTXMsg pCtxMsg = m_aCtxMsg[wHandle];

            if (null != pCtxMsg)
            {
                pCtxMsg.m_pCanShd = null;
                pCtxMsg.SetStat(CanCyclicTXStatus.Empty);
                m_aCtxMsg[wHandle] = null;
            }
        }

        private unsafe void Cleanup()
        {
            if (null != m_pCanShd)
            {
                m_pCanShd->Release();
                m_pCanShd = null;
            }
            for (ushort i = 0; (null != m_aCtxMsg) && (i < m_aCtxMsg.Length); i++)
            {
                Detach(i);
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
                    // Scheduler resources are released before the socket part.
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
