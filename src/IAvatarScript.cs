namespace Garvibex
{
    /// <summary>
    /// Marks the scripts that animate an avatar's materials (ShaderOffsetChange, ShaderOffsetSet).
    /// </summary>
    public interface IAvatarScript
    {
    }
}
