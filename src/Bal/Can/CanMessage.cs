namespace Belrilor.Vci3.Bal.Can
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Text;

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
        /// Gets or sets the data byte at index 0 to 7.
        /// </summary>
        public Byte this[int index]
        {
            get { return (DataAt(ref m_CanMsg.bData1, index)); }

            set { DataAt(ref m_CanMsg.bData1, index) = value; }
        }

        /// <summary>
        /// Gets or sets the number of data bytes, 0 to 8.
        /// </summary>
        public Byte DataLength
        {
            set
            {
                if (8 >= value)
                {
                    this.m_CanMsg.uMsgInfo.bFlags = (byte)((this.m_CanMsg.uMsgInfo.bFlags & 0xF0) | value);
                }
                else
                {
                    throw (new ArgumentOutOfRangeException("length"));
                }
            }

            get { return ((byte)(this.m_CanMsg.uMsgInfo.bFlags & 0x0F)); }
        }

        /// <summary>
        /// Gets or sets the frame type.
        /// </summary>
        public CanMsgFrameType FrameType
        {
            get { return ((CanMsgFrameType)this.m_CanMsg.uMsgInfo.bType); }

            set { this.m_CanMsg.uMsgInfo.bType = (byte)value; }
        }

        /// <summary>
        /// Gets or sets whether the identifier has the extended 29-bit format.
        /// </summary>
        public Boolean ExtendedFrameFormat
        {
            get { return (0 != (this.m_CanMsg.uMsgInfo.bFlags & 0x80)); }

            set { this.m_CanMsg.uMsgInfo.bFlags = (byte)(value ? (this.m_CanMsg.uMsgInfo.bFlags | 0x80) : (this.m_CanMsg.uMsgInfo.bFlags & 0x7F)); }
        }

        /// <summary>
        /// Gets the filter that accepted a received message.
        /// </summary>
        public CanMsgAccReason AcceptReason
        {
            get { return ((CanMsgAccReason)this.m_CanMsg.uMsgInfo.bAccept); }
        }

        /// <summary>
        /// Gives the data byte at index 0 to 7 of the eight that follow bData1.
        /// </summary>
        internal static ref byte DataAt(ref byte bData1, int index)
        {
            if ((0 > index) || (7 < index))
            {
                throw (new ArgumentOutOfRangeException("index"));
            }
            return ref Unsafe.Add(ref bData1, index);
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
        /// Determines whether two specified instances of <see cref="CanMessage"/> are equal.
        /// </summary>
        /// <param name="value1">The first <see cref="CanMessage"/> instance to compare.</param>
        /// <param name="value2">The second <see cref="CanMessage"/> instance to compare.</param>
        /// <returns>true if <paramref name="value1"/> and <paramref name="value2"/> are equal; otherwise, false.</returns>
        public static unsafe bool operator ==(CanMessage value1, CanMessage value2)
        {
            // Every byte counts: time, identifier, info and data.
            return (new ReadOnlySpan<byte>(&value1.m_CanMsg, sizeof(mngtCANMSG)).SequenceEqual(new ReadOnlySpan<byte>(&value2.m_CanMsg, sizeof(mngtCANMSG))));
        }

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

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="CanMessage"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="CanMessage"/>.</returns>
        public override string ToString()
        {
            // data:    <id> <data>[]
            // status:  <info> | <error> | <status> | <wakeup> | <overrun> | <reset>

            String strMsg = null;

            // A type with no case leaves strMsg null, so null is returned.
            switch (FrameType)
            {
            case (CanMsgFrameType.Data):
                {
                    StringBuilder builder = new StringBuilder();
                    // A standard id shows three hex digits, an extended one eight.
                    builder.AppendFormat(ExtendedFrameFormat ? "{0} : Data [{1:X8}]" : "{0} : Data [{1:X3}]", m_CanMsg.dwTime, m_CanMsg.dwMsgId);
                    for (int i = 0; i < DataLength; i++)
                    {
                        builder.AppendFormat(" {0:X2}", this[i]);
                    }
                    strMsg = builder.ToString();
                } break;
            case (CanMsgFrameType.Info):
                {
                    strMsg = string.Format("{0} : Info {1}", m_CanMsg.dwTime, (CanMsgInfoValue)this[0]);
                } break;
            case (CanMsgFrameType.Error):
                {
                    strMsg = string.Format("{0} : Error {1}", m_CanMsg.dwTime, (CanMsgError)this[0]);
                } break;
            case (CanMsgFrameType.Status):
                {
                    strMsg = string.Format("{0} : Status {1}", m_CanMsg.dwTime, (CanCtrlStatus)this[0]);
                } break;
            case (CanMsgFrameType.Wakeup):
                {
                    strMsg = string.Format("{0} : Wakeup", m_CanMsg.dwTime);
                } break;
            case (CanMsgFrameType.TimeOverrun):
                {
                    strMsg = string.Format("{0} : TimeOverrun : Count={1}", m_CanMsg.dwTime, DataLength);
                } break;
            case (CanMsgFrameType.TimeReset):
                {
                    strMsg = string.Format("{0} : TimeReset", m_CanMsg.dwTime);
                } break;
            }
            return (strMsg);
        }
    }
}
