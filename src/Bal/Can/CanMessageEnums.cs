/*
 * Defines the integer codes that describe a received CAN message: why it was accepted, which bus
 * error occurred, which kind of frame it is, and which info event it reports.
 */
namespace Belrilor.Vci3.Bal.Can
{
    public enum CanMsgAccReason : int
    {
        Reject = 0,
        Filter1 = 1,
        Filter2 = 2,
        Always = 255,
    }

    public enum CanMsgError : int
    {
        Stuff = 1,
        Form = 2,
        Acknowledge = 3,
        Bit = 4,
        Crc = 6,
        Other = 7,
    }

    public enum CanMsgFrameType : int
    {
        Data = 0,
        Info = 1,
        Error = 2,
        Status = 3,
        Wakeup = 4,
        TimeOverrun = 5,
        TimeReset = 6,
    }

    public enum CanMsgInfoValue : int
    {
        Start = 1,
        Stop = 2,
        Reset = 3,
    }
}
