using System;

namespace Garvibex
{
    /// <summary>
    /// A TimerEvent whose callback takes one argument, given when the event is made.
    /// </summary>
    public class TimerEvent<T> : TimerEvent
    {
        public TimerEvent(float time, Action<T> callback, T arg)
            : base(time, () => callback(arg))
        {
        }
    }

    public class TimerEvent<T, T1> : TimerEvent
    {
        public TimerEvent(float time, Action<T, T1> callback, T arg, T1 arg1)
            : base(time, () => callback(arg, arg1))
        {
        }
    }

    public class TimerEvent<T, T1, T2, T3> : TimerEvent
    {
        public TimerEvent(float time, Action<T, T1, T2, T3> callback, T arg, T1 arg1, T2 arg2, T3 arg3)
            : base(time, () => callback(arg, arg1, arg2, arg3))
        {
        }
    }
}
