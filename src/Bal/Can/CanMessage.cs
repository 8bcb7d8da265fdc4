namespace Belrilor.Vci3.Bal.Can
{
    using System;

    /// <summary>
    /// Represents a CAN message.
    /// </summary>
    public partial struct CanMessage
    {
        /// <summary>
        /// Holds the fields of the message; every property reads and writes this struct directly.
        /// </summary>
        internal mngtCANMSG m_CanMsg;

        /// <summary>
        /// Never assigned, so every field stays zero.
        /// </summary>
        private static CanMessage ms_EmptyMsg;

        /// <summary>
        /// Gets or sets the time value when receiving a message, or setting the time when a message has to be sent.
        /// The time frame is 10 micro seconds per tick.
        /// </summary>
        public UInt32 TimeStamp
        {
            // At 10 microseconds per tick, 100000 ticks are one second, and the 32-bit value wraps
            // after about 42950 seconds.
            get { return (this.m_CanMsg.dwTime); }

            set { this.m_CanMsg.dwTime = value; }
        }

        /// <summary>
        /// Gets or sets the message identifier.
        /// </summary>
        public UInt32 Identifier
        {
            get { return (this.m_CanMsg.dwMsgId); }

            set { this.m_CanMsg.dwMsgId = value; }
        }

        /// <summary>
        /// Gets an empty message, each member is set to zero.
        /// </summary>
        public static CanMessage Empty
        {
            // Returns a copy of the struct, so changing the result does not alter Empty.
            get { return (CanMessage.ms_EmptyMsg); }
        }

        // Special Operators

        /// <summary>
        /// Determines whether two specified instances of <see cref="CanMessage"/> are not equal.
        /// </summary>
        /// <param name="value1">The first <see cref="CanMessage"/> instance to compare.</param>
        /// <param name="value2">The second <see cref="CanMessage"/> instance to compare.</param>
        /// <returns>true if <paramref name="value1"/> and <paramref name="value2"/> are not equal; otherwise, false.</returns>
        public static bool operator !=(CanMessage value1, CanMessage value2)
        {
            return (!(value1 == value2));
        }

        // Object Overrides

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">Another object to compare to.</param>
        /// <returns>true if <paramref name="obj"/> and this instance are the same type and represent the same value; otherwise, false.</returns>
        public override bool Equals(Object obj)
        {
            // Only a boxed CanMessage can match; any other type, or null, gives false.
            return ((obj is CanMessage) && (this == (CanMessage)obj));
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Only the identifier feeds the hash, so messages with the same identifier share a
            // hash code.
            return ((int)this.m_CanMsg.dwMsgId);
        }
    }
}
