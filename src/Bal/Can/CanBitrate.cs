namespace Belrilor.Vci3.Bal.Can
{
    /// <summary>
    /// Represents a CAN bitrate by the values of the controller's two bit-timing registers.
    /// </summary>
    public struct CanBitrate
    {
        private byte m_bBtr0;
        private byte m_bBtr1;

        /// <summary>
        /// Initializes a bitrate from the values of the bit-timing registers 0 and 1.
        /// </summary>
        public CanBitrate(byte btr0, byte btr1)
        {
            m_bBtr0 = btr0;
            m_bBtr1 = btr1;
        }

        /// <summary>
        /// Gets the value of bit-timing register 0.
        /// </summary>
        public byte Btr0
        {
            get { return (m_bBtr0); }
        }

        /// <summary>
        /// Gets the value of bit-timing register 1.
        /// </summary>
        public byte Btr1
        {
            get { return (m_bBtr1); }
        }
    }
}
