/*
 * Callback signatures taking none, one or two typed arguments.
 */
namespace PelviRio
{
    public delegate void Callback();
    public delegate void Callback<T>(T arg);
    public delegate void Callback<T, T1>(T arg, T1 arg1);
}
