/*
 * Declares what every CAN socket reports about its hardware: controller type, bus coupling, clock
 * and timer divisors, tick limits, line status and a feature set.
 */
using System;
using System.Runtime.InteropServices;

namespace Belrilor.Vci3.Bal.Can
{
    /// <summary>
    /// The controller types run from 0 to 13 and are not flags, so ControllerType holds exactly one
    /// of them.
    /// </summary>
    public enum CanCtrlType : int
    {
        Unknown = 0,
        Intel82527 = 1,
        Intel82C200 = 2,
        Intel81C90 = 3,
        Intel81C92 = 4,
        SJA1000 = 5,
        Infineon82C900 = 6,
        TouCAN = 7,
        msCAN = 8,
        FLEXCAN = 9,
        IFI_CAN = 10,
        C_CAN = 11,
        bxCAN = 12,
        IFI_CAN_FD = 13,
    }

    [Flags]
    public enum CanBusCouplings : int
    {
        Undefined = 0,
        LowSpeed = 1,
        HighSpeed = 2,
    }

    [Flags]
    public enum CanFeatures : int
    {
        StdOrExt = 1,
        StdAndExt = 2,
        RemoteFrame = 4,
        ErrFrame = 8,
        Busload = 16,
        IdFilter = 32,
        ListOnly = 64,
        Scheduler = 128,
        GenErrFrame = 256,
        DelayedTX = 512,
    }

    public interface ICanSocket : IBalResource
    {
        CanCtrlType ControllerType { get; }
        CanBusCouplings BusCoupling { get; }
        /// <summary>
        /// ClockFrequency and the divisors are plain uints read from the socket; the interface does
        /// no conversion to time units.
        /// </summary>
        uint ClockFrequency { get; }
        uint TimeStampCounterDivisor { get; }
        uint CyclicMessageTimerDivisor { get; }
        uint MaxCyclicMessageTicks { get; }
        uint DelayedTXTimerDivisor { get; }
        uint MaxDelayedTXTicks { get; }
        CanLineStatus LineStatus { get; }
        CanFeatures Features { get; }

        /// <summary>
        /// Each of the ten Supports getters below has its bool return marshaled as a single byte.
        /// </summary>
        bool SupportsStdOrExtFrames
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        bool SupportsStdAndExtFrames
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        bool SupportsRemoteFrames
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

        bool SupportsExactMessageFilter
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        bool SupportsListenOnlyMode
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        bool SupportsCyclicMessageScheduler
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        bool SupportsErrorFrameGeneration
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        bool SupportsDelayedTransmission
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
    }
}
