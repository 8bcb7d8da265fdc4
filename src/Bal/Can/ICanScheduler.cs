/*
 * Declares the cyclic transmit scheduler: messages are added and removed, started with a repeat
 * count and stopped, while the whole scheduler can be suspended, resumed or reset.
 */
namespace Belrilor.Vci3.Bal.Can
{
    public enum CanCyclicTXIncMode : int
    {
        NoInc = 0,
        IncId = 1,
        Inc8 = 2,
        Inc16 = 3,
    }

    public enum CanCyclicTXStatus : int
    {
        Empty = 0,
        Busy = 1,
        Done = 2,
    }

    public interface ICanScheduler : ICanSocket
    {
        void Suspend();
        void Resume();
        void Reset();
        void UpdateStatus();
        void AddMessage(CanCyclicTXMsg cyclicTXMessage);
        void RemMessage(CanCyclicTXMsg cyclicTXMessage);
        void StartMessage(CanCyclicTXMsg cyclicTXMessage, ushort repeatCount);
        void StopMessage(CanCyclicTXMsg cyclicTXMessage);
    }
}
