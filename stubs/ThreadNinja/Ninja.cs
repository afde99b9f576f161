// Stands in for Thread Ninja's CielaSpike.Ninja: the values a threaded coroutine yields to switch threads.
namespace CielaSpike
{
    public static class Ninja
    {
        public static readonly object JumpToUnity = new object();
        public static readonly object JumpBack = new object();
    }
}
