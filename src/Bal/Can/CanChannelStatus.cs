namespace Belrilor.Vci3.Bal.Can
{
    /// <summary>
    /// Represents the status of a CAN channel.
    /// </summary>
    public struct CanChannelStatus
    {
        private CanLineStatus m_sLineStatus;
        private bool m_fActivated;
        private bool m_fRxOverrun;
        private byte m_bRxFifoLoad;
        private byte m_bTxFifoLoad;

        internal CanChannelStatus(mngtCANCHANSTATUS sChanStatus)
        {
            m_sLineStatus = new CanLineStatus(sChanStatus.sLineStatus);
            m_fActivated = (0 != sChanStatus.fActivated);
            m_fRxOverrun = (0 != sChanStatus.fRxOverrun);
            m_bRxFifoLoad = sChanStatus.bRxFifoLoad;
            m_bTxFifoLoad = sChanStatus.bTxFifoLoad;
        }

        /// <summary>
        /// Gets the status of the channel's line.
        /// </summary>
        public CanLineStatus LineStatus
        {
            get { return (m_sLineStatus); }
        }

        /// <summary>
        /// Gets whether the channel is activated.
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

        /// <summary>
        /// Gets the load of the transmit FIFO in percent.
        /// </summary>
        public byte TransmitFifoLoad
        {
            get { return (m_bTxFifoLoad); }
        }
    }
}
