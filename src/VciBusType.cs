/*
 * Bus kinds a resource reports through IBalResource.BusType; Unknown is 0.
 */
namespace Belrilor.Vci3
{
    public enum VciBusType : int
    {
        Unknown = 0,
        Can = 1,
        Lin = 2,
        FlexRay = 3,
    }
}
