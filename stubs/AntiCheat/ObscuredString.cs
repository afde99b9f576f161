// Stands in for CodeStage.AntiCheat.ObscuredTypes.ObscuredString: holds the string as is, converting to and from string.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public sealed class ObscuredString
    {
        private readonly string m_Value;

        private ObscuredString(string value)
        {
            m_Value = value;
        }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return value == null ? null : value.m_Value;
        }

        public override string ToString()
        {
            return m_Value;
        }
    }
}
