namespace Belrilor.Vci3
{
    using System;
    using System.Diagnostics;
    using Belrilor.Vci3.Bal.Can;

    /// <summary>
    /// Control object information.
    /// </summary>
    public struct VciCtrlInfo
    {
        /// <summary>
        /// Both fields are decoded from one 16-bit bus and controller code by Initialize.
        /// </summary>
        private VciBusType m_BusType;
        private object m_CtrlType;

        /// <summary>
        /// Gets the type of the controller's bus.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public VciBusType BusType
        {
            get { return (this.m_BusType); }
        }

        /// <summary>
        /// Gets the controller type.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Object ControllerType
        {
            get { return (this.m_CtrlType); }
        }

        /// <summary>
        /// Initializes empty control object information.
        /// </summary>
        internal void Initialize(UInt16 wBusCtrlType)
        {
            // Reset first, so an unmatched code leaves Unknown and a null controller type instead
            // of stale values.
            m_BusType = VciBusType.Unknown;
            m_CtrlType = null;

            Array rgTypes = Enum.GetValues(typeof(VciBusType));

            if (null != rgTypes)
            {
                // The high byte holds the bus type, e.g. code 0x0105 gives bus type byte 1 and
                // controller type byte 5.
                byte bBusType = (byte)(wBusCtrlType >> 8);

                for (int i = 0; (i < rgTypes.Length); i++)
                {
                    // Accepts only values defined in VciBusType. The unboxing cast to int requires
                    // the enum's underlying type to be int.
                    if (bBusType == (int)rgTypes.GetValue(i))
                    {
                        m_BusType = (VciBusType)bBusType;
                        break;
                    }
                }
            }
            // Cleared so that a controller type is looked up only for CAN; other buses keep a null
            // controller type.
            rgTypes = null;

            if (m_BusType == VciBusType.Can)
            {
                rgTypes = Enum.GetValues(typeof(CanCtrlType));
            }

            if (null != rgTypes)
            {
                // The low byte holds the controller type, e.g. 5 for code 0x0105.
                byte bCtrlType = (byte)wBusCtrlType;
                object eCtrlType;

                for (int i = 0; (i < rgTypes.Length); i++)
                {
                    eCtrlType = rgTypes.GetValue(i);
                    // A byte with no matching CanCtrlType member leaves the controller type null.
                    if (bCtrlType == (int)eCtrlType)
                    {
                        m_CtrlType = eCtrlType;
                        break;
                    }
                }
            }
        }

        // Special Operators

        /// <summary>
        /// Determines whether two specified instances of <see cref="VciCtrlInfo"/> are equal.
        /// </summary>
        /// <param name="value1">The first <see cref="VciCtrlInfo"/> instance to compare.</param>
        /// <param name="value2">The second <see cref="VciCtrlInfo"/> instance to compare.</param>
        /// <returns>true if <paramref name="value1"/> and <paramref name="value2"/> are equal; otherwise, false.</returns>
        public static bool operator ==(VciCtrlInfo value1, VciCtrlInfo value2)
        {
            // Both sides are packed back into one 16-bit code. Convert.ToInt32 turns a null
            // controller type into 0, so a null type matches a controller value of 0.
            return ((UInt16)(Convert.ToInt32(value1.m_CtrlType) |
                    ((int)value1.m_BusType << 8)) ==
                    (UInt16)(Convert.ToInt32(value2.m_CtrlType) |
                    ((int)value2.m_BusType << 8)));
        }

        /// <summary>
        /// Determines whether two specified instances of <see cref="VciCtrlInfo"/> are not equal.
        /// </summary>
        /// <param name="value1">The first <see cref="VciCtrlInfo"/> instance to compare.</param>
        /// <param name="value2">The second <see cref="VciCtrlInfo"/> instance to compare.</param>
        /// <returns>true if <paramref name="value1"/> and <paramref name="value2"/> are not equal; otherwise, false.</returns>
        public static bool operator !=(VciCtrlInfo value1, VciCtrlInfo value2)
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
            return ((obj is VciCtrlInfo) && (this == (VciCtrlInfo)obj));
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Uses the same packing as == so that equal instances always hash alike.
            return ((UInt16)Convert.ToInt32(this.m_CtrlType) | (UInt16)((int)this.m_BusType << 8));
        }
    }
}
