namespace PelviRio
{
    /// <summary>
    /// Puts an outgoing command on record in the log, with the uuid its reply will carry.
    /// </summary>
    public class ArchiveO
    {
        private string m_Id;

        public ArchiveO(ProtocolMessage cmd)
        {
            m_Id = cmd.GetId();
        }

        public void DoSomething(ProtocolMessage cmd)
        {
            GameDebug.Log(string.Empty, "Network", "Archive cmd " + m_Id + " uuid:" + cmd.uuid + " " + cmd.ToString());
        }
    }
}
