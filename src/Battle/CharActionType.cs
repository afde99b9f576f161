namespace Garvibex.Battle
{
    /// <summary>
    /// A character model's actions; a value's name is the model's animation state.
    /// </summary>
    public enum CharActionType
    {
        Attack,
    }
}
