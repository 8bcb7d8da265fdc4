namespace Belrilor.Vci3.Bal.Can
{
    /// <summary>
    /// Represents the status of a CAN line.
    /// </summary>
    public struct CanLineStatus
    {
        private CanOperatingModes m_eOpMode;
        private CanBitrate m_sBitrate;
        private byte m_bBusLoad;
        private CanCtrlStatus m_eStatus;

        internal CanLineStatus(mngtCANLINESTATUS sLineStatus)
        {
            m_eOpMode = (CanOperatingModes)sLineStatus.bOpMode;
            m_sBitrate = new CanBitrate(sLineStatus.bBtReg0, sLineStatus.bBtReg1);
            m_bBusLoad = sLineStatus.bBusLoad;
            m_eStatus = (CanCtrlStatus)sLineStatus.dwStatus;
        }

        /// <summary>
        /// Gets the operating mode of the line.
        /// </summary>
        public CanOperatingModes OperatingMode
        {
            get { return (m_eOpMode); }
        }

        /// <summary>
        /// Gets the bitrate of the line.
        /// </summary>
        public CanBitrate Bitrate
        {
            get { return (m_sBitrate); }
        }

        /// <summary>
        /// Gets the bus load in percent.
        /// </summary>
        public byte BusLoad
        {
            get { return (m_bBusLoad); }
        }

        /// <summary>
        /// Gets the status of the controller.
        /// </summary>
        public CanCtrlStatus ControllerStatus
        {
            get { return (m_eStatus); }
        }
    }
}
