/*
 * Three car states, Stop, PreStart and Start, valued 0 to 2.
 */
namespace Script.App.Src.System
{
    public enum CarStatue
    {
        Stop,
        PreStart,
        Start
    }
}
