namespace Belrilor.Vci3.Bal.Lin
{
    /// <summary>
    /// Represents a LIN bitrate in bits per second.
    /// </summary>
    public struct LinBitrate
    {
        private ushort m_wBitrate;

        /// <summary>
        /// Initializes a bitrate in bits per second.
        /// </summary>
        public LinBitrate(ushort bitrate)
        {
            m_wBitrate = bitrate;
        }

        /// <summary>
        /// Gets the bitrate in bits per second.
        /// </summary>
        public ushort Value
        {
            get { return (m_wBitrate); }
        }
    }
}
