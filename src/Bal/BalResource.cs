namespace Belrilor.Vci3.Bal
{
    using System;

    /// <summary>
    /// Implementation of the bus abstraction layer resource interface.
    /// </summary>
    internal class BalResource : IBalResource
    {
        /// <summary>
        /// Port number as reported for this bus resource; together with the bus type it decides ==
        /// and the hash code.
        /// </summary>
        private byte m_bPortNo;
        private VciBusType m_BusType;
        /// <summary>
        /// Zero-based index of this port among ports of the same bus type; BusName shows it
        /// one-based.
        /// </summary>
        private byte m_bBusTypeIndex;

        // IBalResource Members

        public virtual byte BusPort
        {
            get { return (m_bPortNo); }
        }

        public virtual VciBusType BusType
        {
            get { return (m_BusType); }
        }

        public virtual string BusName
        {
            get
            {
                string strBusName;
                // Shown one-based, so a CAN resource with index 0 is named "CAN-1" and index 2 is
                // named "CAN-3".
                string strBusIndex = (m_bBusTypeIndex + 1).ToString();

                switch (m_BusType)
                {
                // Bus types without a named case get the "?~" prefix, so a new VciBusType value
                // still yields a name instead of failing.
                default:
                    strBusName = "?~" + strBusIndex;
                    break;
                case VciBusType.Can:
                    strBusName = "CAN-" + strBusIndex;
                    break;
                case VciBusType.Lin:
                    strBusName = "LIN-" + strBusIndex;
                    break;
                case VciBusType.FlexRay:
                    strBusName = "FlexRay-" + strBusIndex;
                    break;
                }
                return strBusName;
            }
        }

        // BalResource Interface

        internal BalResource(byte portNumber, VciBusType fieldBusType, byte busTypeIndex)
        {
            m_bPortNo = portNumber;
            m_BusType = fieldBusType;
            m_bBusTypeIndex = busTypeIndex;
        }

        internal byte BusTypeIndex
        {
            get { return (m_bBusTypeIndex); }
        }

        // Object Overrides

        /// <summary>
        /// Determines whether two specified instances of <see cref="BalResource"/> are equal.
        /// </summary>
        /// <param name="value1">The first <see cref="BalResource"/> instance to compare.</param>
        /// <param name="value2">The second <see cref="BalResource"/> instance to compare.</param>
        /// <returns>true if <paramref name="value1"/> and <paramref name="value2"/> are equal; otherwise, false.</returns>
        public static bool operator ==(BalResource value1, BalResource value2)
        {
            // Only port number and bus type are compared; the bus type index is ignored. Null
            // equals only null.
            if (((object)value1 == null) || ((object)value2 == null))
            {
                return ((object)value1 == (object)value2);
            }
            return ((value1.m_bPortNo == value2.m_bPortNo) && (value1.m_BusType == value2.m_BusType));
        }

        /// <summary>
        /// Determines whether two specified instances of <see cref="BalResource"/> are not equal.
        /// </summary>
        /// <param name="value1">The first <see cref="BalResource"/> instance to compare.</param>
        /// <param name="value2">The second <see cref="BalResource"/> instance to compare.</param>
        /// <returns>true if <paramref name="value1"/> and <paramref name="value2"/> are not equal; otherwise, false.</returns>
        public static bool operator !=(BalResource value1, BalResource value2)
        {
            return (!(value1 == value2));
        }

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">Another object to compare to.</param>
        /// <returns>true if <paramref name="obj"/> and this instance are the same type and represent the same value; otherwise, false.</returns>
        public override bool Equals(Object obj)
        {
            // Equals is reference identity, so two distinct instances that are equal under == are
            // still different keys for Equals-based collections.
            return (ReferenceEquals(obj, this));
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Bus type goes above the port byte, e.g. bus type value 2 with port 3 gives (2 << 8)
            // + 3 = 515.
            return (((int)m_BusType << 8) + m_bPortNo);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="BalResource"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="BalResource"/>.</returns>
        public override string ToString()
        {
            return (BusName);
        }

        // IDisposable Overrides

        /// <summary>
        /// Executes application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        protected virtual void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                // free up managed resources
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting managed resources.
        /// </summary>
        public void Dispose()
        {
            // SuppressFinalize is called after cleanup so that a failing Dispose(true) does not
            // cancel finalization.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
