/*
 * Defines the integer codes of a LIN message: its kind, the bus error it reports, and the value of
 * an info message.
 */
namespace Belrilor.Vci3.Bal.Lin
{
    public enum LinMessageType : int
    {
        Data = 0,
        Info = 1,
        Error = 2,
        Status = 3,
        Wakeup = 4,
        Sleep = 5,
        TimeOverrun = 6,
    }

    public enum LinMsgError : int
    {
        Bit = 1,
        Crc = 2,
        Parity = 3,
        SlaveNoResponse = 4,
        Sync = 5,
        NoBus = 6,
        Other = 7,
    }

    public enum LinMsgInfoValue : int
    {
        Start = 1,
        Stop = 2,
        Reset = 3,
    }
}
