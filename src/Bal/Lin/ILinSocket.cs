/*
 * Declares what every LIN socket reports: line status, feature bits, clock frequency and
 * time-stamp divisor, plus one bool per feature.
 */
using System;
using System.Runtime.InteropServices;

namespace Belrilor.Vci3.Bal.Lin
{
    [Flags]
    public enum LinFeatures : int
    {
        Master = 1,
        Autorate = 2,
        ErrFrame = 4,
        Busload = 8,
    }

    public interface ILinSocket : IBalResource
    {
        LinLineStatus LineStatus { get; }
        LinFeatures Features { get; }

        /// <summary>
        /// These bool getters are marshaled as a single byte.
        /// </summary>
        bool SupportsMasterMode
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        bool SupportsAutorate
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        bool SupportsErrorFrames
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        bool SupportsBusLoadComputation
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        uint ClockFrequency { get; }
        uint TimeStampCounterDivisor { get; }
    }
}
