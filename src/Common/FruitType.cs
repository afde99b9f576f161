/*
 * Lists two fruit kinds, NormalFruit and MingFruit.
 */
namespace Common
{
    public enum FruitType
    {
        NormalFruit,
        MingFruit,
    }
}
