/*
 * Declares CAN line control, baud detection and acceptance filtering, plus the enums for filter
 * presets, controller status bits and operating modes.
 */
using System;

namespace Belrilor.Vci3.Bal.Can
{
    public enum CanAccCode : uint
    {
        All = 0x00000000u,
        None = 0x80000000u,
    }

    public enum CanAccMask : uint
    {
        All = 0x00000000u,
        None = 0xFFFFFFFFu,
    }

    [Flags]
    public enum CanCtrlStatus : long
    {
        TXPending = 0x01,
        Overrun = 0x02,
        ErrLimit = 0x04,
        BusOff = 0x08,
        InInit = 0x10,
        BusCErr = 0x20,
    }

    [Flags]
    public enum CanOperatingModes : int
    {
        Undefined = 0,
        Standard = 1,
        Extended = 2,
        ErrFrame = 4,
        ListOnly = 8,
        LowSpeed = 16,
    }

    public enum CanFilter : int
    {
        Std = 1,
        Ext = 2,
    }

    public interface ICanControl : ICanSocket
    {
        int DetectBaud(ushort timeout, CanBitrate[] bitrateTable);
        void InitLine(CanOperatingModes operatingMode, CanBitrate bitrate);
        void ResetLine();
        void StartLine();
        void StopLine();
        void SetAccFilter(CanFilter select, uint code, uint mask);
        void AddFilterIds(CanFilter select, uint code, uint mask);
        void RemFilterIds(CanFilter select, uint code, uint mask);
    }
}
