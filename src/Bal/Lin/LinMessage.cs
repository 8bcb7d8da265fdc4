namespace Belrilor.Vci3.Bal.Lin
{
    using System;
    using System.Text;

    /// <summary>
    /// Represents a LIN message.
    /// </summary>
    public partial struct LinMessage
    {
        /// <summary>
        /// Holds the fields of the message; every property reads and writes this struct directly.
        /// </summary>
        internal mngtLINMSG m_LinMsg;

        /// <summary>
        /// Never assigned, so every field stays zero.
        /// </summary>
        private static LinMessage ms_EmptyMsg;

        /// <summary>
        /// Gets or sets the time value when receiving a message, or setting the time when a message has to be sent.
        /// The time frame is 10 micro seconds per tick.
        /// </summary>
        public UInt32 TimeStamp
        {
            // At 10 microseconds per tick, 100000 ticks are one second; the 32-bit value wraps
            // after about 42950 seconds.
            get { return (this.m_LinMsg.dwTime); }

            set { this.m_LinMsg.dwTime = value; }
        }

        /// <summary>
        /// Gets or sets the LIN message identifier.
        /// </summary>
        public Byte ProtId
        {
            get { return (this.m_LinMsg.uMsgInfo.bPid); }

            set { this.m_LinMsg.uMsgInfo.bPid = value; }
        }

        /// <summary>
        /// Gets or sets the message type.
        /// </summary>
        /// <seealso cref="LinMessageType"/>
        public LinMessageType MessageType
        {
            // The byte is cast without any check, so values with no LinMessageType member pass
            // through as they are.
            get { return ((LinMessageType)this.m_LinMsg.uMsgInfo.bType); }

            set { this.m_LinMsg.uMsgInfo.bType = (byte)value; }
        }

        /// <summary>
        /// Gets or sets the LIN message length.
        /// </summary>
        public Byte DataLength
        {
            set
            {
                // Lengths 0 to 8 are accepted; 9 and above throw, and the stored length stays
                // unchanged.
                if (8 >= value)
                {
                    this.m_LinMsg.uMsgInfo.bDlen = value;
                }
                else
                {
                    throw (new ArgumentOutOfRangeException("length"));
                }
            }

            get { return (this.m_LinMsg.uMsgInfo.bDlen); }
        }

        /// <summary>
        /// Gets or sets the data byte at index 0 to 7.
        /// </summary>
        public Byte this[int index]
        {
            get { return (Can.CanMessage.DataAt(ref m_LinMsg.bData1, index)); }

            set { Can.CanMessage.DataAt(ref m_LinMsg.bData1, index) = value; }
        }

        /// <summary>
        /// Gets an empty message, each member is set to zero.
        /// </summary>
        public static LinMessage Empty
        {
            get { return (LinMessage.ms_EmptyMsg); }
        }

        // Special Operators

        /// <summary>
        /// Determines whether two specified instances of <see cref="LinMessage"/> are equal.
        /// </summary>
        /// <param name="value1">The first <see cref="LinMessage"/> instance to compare.</param>
        /// <param name="value2">The second <see cref="LinMessage"/> instance to compare.</param>
        /// <returns>true if <paramref name="value1"/> and <paramref name="value2"/> are equal; otherwise, false.</returns>
        public static unsafe bool operator ==(LinMessage value1, LinMessage value2)
        {
            // Every byte counts: time, info and data.
            return (new ReadOnlySpan<byte>(&value1.m_LinMsg, sizeof(mngtLINMSG)).SequenceEqual(new ReadOnlySpan<byte>(&value2.m_LinMsg, sizeof(mngtLINMSG))));
        }

        /// <summary>
        /// Determines whether two specified instances of <see cref="LinMessage"/> are not equal.
        /// </summary>
        /// <param name="value1">The first <see cref="LinMessage"/> instance to compare.</param>
        /// <param name="value2">The second <see cref="LinMessage"/> instance to compare.</param>
        /// <returns>true if <paramref name="value1"/> and <paramref name="value2"/> are not equal; otherwise, false.</returns>
        public static bool operator !=(LinMessage value1, LinMessage value2)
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
            // Only a boxed LinMessage can match; any other type, or null, gives false.
            return ((obj is LinMessage) && (this == (LinMessage)obj));
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Only the protected identifier feeds the hash, so messages with the same PID share a
            // hash code.
            return (this.m_LinMsg.uMsgInfo.bPid);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="LinMessage"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="LinMessage"/>.</returns>
        public override string ToString()
        {
            // header: <pid>
            // status:  <info> | <error> | <status> | <wakeup> | <sleep> | <overrun>
            // data:    <pid> <data>[]

            String strMsg = null;

            // A type with no case leaves strMsg null, so null is returned.
            switch ((LinMessageType)m_LinMsg.uMsgInfo.bType)
            {
            case (LinMessageType.Data):
                {
                    // data
                    StringBuilder builder = new StringBuilder();
                    // The PID is padded to three digits, e.g. PID 5 at time 1234 starts the text
                    // "1234 : Data [005]".
                    builder.AppendFormat("{0} : Data [{1:D3}]", m_LinMsg.dwTime, m_LinMsg.uMsgInfo.bPid);
                    int i = 0;
                    // The guard keeps a zero-length message from printing any data byte; length 2
                    // with bytes 0x1A and 0x02 appends " 1A 02".
                    if (0 < m_LinMsg.uMsgInfo.bDlen)
                    {
                        do
                        {
                            builder.AppendFormat(" {0:X2}", this[i]);
                        }
                        while (++i < m_LinMsg.uMsgInfo.bDlen);
                    }
                    strMsg = builder.ToString();
                } break;
            case (LinMessageType.Info):
                {
                    // For info messages the first data byte carries the code, not the PID.
                    strMsg = string.Format("{0} : Info {1}", m_LinMsg.dwTime, (LinMsgInfoValue)this[0]);
                } break;
            case (LinMessageType.Error):
                {
                    strMsg = string.Format("{0} : Error {1}", m_LinMsg.dwTime, (LinMsgError)this[0]);
                } break;
            case (LinMessageType.Status):
                {
                    strMsg = string.Format("{0} : Status {1}", m_LinMsg.dwTime, (LinCtrlStatus)this[0]);
                } break;
            case (LinMessageType.Wakeup):
                {
                    // Wakeup and sleep messages carry only the time stamp; data and length are not
                    // shown.
                    strMsg = string.Format("{0} : Wakeup", m_LinMsg.dwTime);
                } break;
            case (LinMessageType.Sleep):
                {
                    strMsg = string.Format("{0} : Sleep", m_LinMsg.dwTime);
                } break;
            case (LinMessageType.TimeOverrun):
                {
                    // For overrun messages the length field holds the count, and the data bytes
                    // are not read.
                    strMsg = string.Format("{0} : TimeOverrun : Count={1}", m_LinMsg.dwTime, m_LinMsg.uMsgInfo.bDlen);
                } break;
            }
            return (strMsg);
        }
    }
}
