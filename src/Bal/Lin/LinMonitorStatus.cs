namespace Belrilor.Vci3.Bal.Lin
{
    /// <summary>
    /// Represents the status of a LIN monitor.
    /// </summary>
    public struct LinMonitorStatus
    {
        private LinLineStatus m_sLineStatus;
        private bool m_fActivated;
        private bool m_fRxOverrun;
        private byte m_bRxFifoLoad;

        internal LinMonitorStatus(mngtLINMONITORSTATUS sMonStatus)
        {
            m_sLineStatus = new LinLineStatus(sMonStatus.sLineStatus);
            m_fActivated = (0 != sMonStatus.fActivated);
            m_fRxOverrun = (0 != sMonStatus.fRxOverrun);
            m_bRxFifoLoad = sMonStatus.bRxFifoLoad;
        }

        /// <summary>
        /// Gets the status of the monitor's line.
        /// </summary>
        public LinLineStatus LineStatus
        {
            get { return (m_sLineStatus); }
        }

        /// <summary>
        /// Gets whether the monitor is activated.
        /// </summary>
        public bool IsActivated
        {
            get { return (m_fActivated); }
        }

        /// <summary>
        /// Gets whether the receive FIFO has dropped a message for want of room.
        /// </summary>
        public bool HasFifoOverrun
        {
            get { return (m_fRxOverrun); }
        }

        /// <summary>
        /// Gets the load of the receive FIFO in percent.
        /// </summary>
        public byte ReceiveFifoLoad
        {
            get { return (m_bRxFifoLoad); }
        }
    }
}
