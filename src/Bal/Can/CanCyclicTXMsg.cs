namespace Belrilor.Vci3.Bal.Can
{
    using System;

    /// <summary>
    /// Represents a cyclic CAN transmit message.
    /// </summary>
    public sealed partial class CanCyclicTXMsg : IDisposable
    {
        /// <summary>
        /// Non-null while the message is attached to a scheduler. The setters below ignore changes
        /// silently during that time.
        /// </summary>
        internal ICanScheduler           m_pCanShd;
        internal mngtCANCYCLICTXMSG      m_sCtxMsg;
        internal UInt16                  m_wHandle;
        internal CanCyclicTXStatus       m_eStatus;

        /// <summary>
        /// Gets the CAN cyclic transmit message's status.
        /// </summary>
        public CanCyclicTXStatus Status
        {
            get { return (m_eStatus); }
        }

        /// <summary>
        /// Gets or sets the transmission period.
        /// </summary>
        public UInt16 CycleTicks
        {
            // The value is stored only while detached; while attached the assignment is dropped
            // without an error.
            set
            {
                if (null == m_pCanShd)
                {
                    m_sCtxMsg.wCycleTime = value;
                }
            }
            get
            {
                return m_sCtxMsg.wCycleTime;
            }
        }

        /// <summary>
        /// automatic incrementation mode
        /// </summary>
        public CanCyclicTXIncMode AutoIncrementMode
        {
            set
            {
                if (null == m_pCanShd)
                {
                    m_sCtxMsg.bIncrMode = (byte)value;
                }
            }
            get
            {
                return (CanCyclicTXIncMode)m_sCtxMsg.bIncrMode;
            }
        }

        /// <summary>
        /// byte index to be incremented for each repetition
        /// </summary>
        public byte AutoIncrementIndex
        {
            set
            {
                if (null == m_pCanShd)
                {
                    // Only byte indexes 0 to 7 are accepted, and this check is made only while the
                    // message is detached.
                    if (8 > value)
                    {
                        m_sCtxMsg.bByteIndex = value;
                    }
                    else
                    {
                        throw (new ArgumentOutOfRangeException("index"));
                    }
                }
            }
            get
            {
                return m_sCtxMsg.bByteIndex;
            }
        }

        /// <summary>
        /// Gets or sets the CAN message identifier.
        /// </summary>
        public UInt32 Identifier
        {
            set
            {
                if (null == m_pCanShd)
                {
                    m_sCtxMsg.dwMsgId = value;
                }
            }
            get
            {
                return m_sCtxMsg.dwMsgId;
            }
        }

        /// <summary>
        /// Gets or sets the data byte at index 0 to 7.
        /// </summary>
        public Byte this[int index]
        {
            set
            {
                if (null == m_pCanShd)
                {
                    CanMessage.DataAt(ref m_sCtxMsg.bData1, index) = value;
                }
            }
            get
            {
                return CanMessage.DataAt(ref m_sCtxMsg.bData1, index);
            }
        }

        /// <summary>
        /// Gets or sets the number of data bytes, 0 to 8.
        /// </summary>
        public Byte DataLength
        {
            set
            {
                if (null == m_pCanShd)
                {
                    if (8 >= value)
                    {
                        m_sCtxMsg.uMsgInfo.bFlags = (byte)((m_sCtxMsg.uMsgInfo.bFlags & 0xF0) | value);
                    }
                    else
                    {
                        throw (new ArgumentOutOfRangeException("length"));
                    }
                }
            }
            get
            {
                return (byte)(m_sCtxMsg.uMsgInfo.bFlags & 0x0F);
            }
        }

        /// <summary>
        /// Gets or sets whether the identifier has the extended 29-bit format.
        /// </summary>
        public Boolean ExtendedFrameFormat
        {
            set
            {
                if (null == m_pCanShd)
                {
                    m_sCtxMsg.uMsgInfo.bFlags = (byte)(value ? (m_sCtxMsg.uMsgInfo.bFlags | 0x80) : (m_sCtxMsg.uMsgInfo.bFlags & 0x7F));
                }
            }
            get
            {
                return (0 != (m_sCtxMsg.uMsgInfo.bFlags & 0x80));
            }
        }

        // Internal helper functions

        internal void SetStat(CanCyclicTXStatus status)
        {
            // Called from outside this class to report the transmission status.
            m_eStatus = status;
        }

        /// <summary>
        /// Puts the message into its detached initial state: no scheduler, all fields zero.
        /// </summary>
        private void Cleanup()
        {
            m_pCanShd = null;
            m_sCtxMsg = new mngtCANCYCLICTXMSG();
            m_wHandle = 0;
            m_eStatus = CanCyclicTXStatus.Empty;
        }

        // Interface functions

        public CanCyclicTXMsg()
        {
            // Puts a new message into the same detached initial state that Reset leaves behind.
            Cleanup();
        }

        /// <summary>
        /// Starts the transmission.
        /// </summary>
        public void Start(UInt16 repeatCount)
        {
            // Copied to a local so the null check and the call use the same reference even if
            // Reset clears the field meanwhile.
            ICanScheduler sched = m_pCanShd;

            if (null != sched)
            {
                sched.StartMessage(this, repeatCount);
            }
            else
            {
                // A detached message cannot be started; the same applies to Stop.
                throw (new ObjectDisposedException(this.GetType().FullName));
            }
        }

        /// <summary>
        /// Stops the transmission.
        /// </summary>
        public void Stop()
        {
            ICanScheduler sched = m_pCanShd;

            if (null != sched)
            {
                sched.StopMessage(this);
            }
            else
            {
                throw (new ObjectDisposedException(this.GetType().FullName));
            }
        }

        /// <summary>
        /// Removes this cyclic message from the associated cyclic message scheduler. The represented controller is becoming inoperable.
        /// </summary>
        public void Reset()
        {
            // Reset also works on a detached message; Cleanup always runs, whether or not a
            // scheduler was attached.
            ICanScheduler sched = m_pCanShd;

            if (null != sched)
            {
                sched.RemMessage(this);
            }
            Cleanup();
        }

        // IDisposable Members

        protected void Dispose(bool fDisposing)
        {
            // Disposing removes the message from its scheduler through Reset.
            if (fDisposing)
            {
                // free up managed objects
                Reset();
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
