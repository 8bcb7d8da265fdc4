namespace Belrilor.Vci3.Bal.Lin
{
    /// <summary>
    /// Represents the status of a LIN line.
    /// </summary>
    public struct LinLineStatus
    {
        private LinOperatingModes m_eOpMode;
        private LinBitrate m_sBitrate;
        private LinCtrlStatus m_eStatus;

        internal LinLineStatus(mngtLINLINESTATUS sLineStatus)
        {
            m_eOpMode = (LinOperatingModes)sLineStatus.bOpMode;
            m_sBitrate = new LinBitrate(sLineStatus.wBitrate);
            m_eStatus = (LinCtrlStatus)sLineStatus.dwStatus;
        }

        /// <summary>
        /// Gets the operating mode of the line.
        /// </summary>
        public LinOperatingModes OperatingMode
        {
            get { return (m_eOpMode); }
        }

        /// <summary>
        /// Gets the bitrate of the line.
        /// </summary>
        public LinBitrate Bitrate
        {
            get { return (m_sBitrate); }
        }

        /// <summary>
        /// Gets the status of the controller.
        /// </summary>
        public LinCtrlStatus ControllerStatus
        {
            get { return (m_eStatus); }
        }
    }
}
