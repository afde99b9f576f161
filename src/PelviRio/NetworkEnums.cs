namespace PelviRio
{
    public enum ServerType
    {
        Game,
        Pay,
        BI,
    }

    public enum CmdSendType
    {
        Protobuf,
        Json,
    }

    /// <summary>
    /// The "Code" of a reply. NetworkManager queues LinkFail (4) itself when a request fails.
    /// </summary>
    public enum CmdCode
    {
        RespondSuccess = 0,
        TimeOut = 3,
        LinkFail = 4,
    }

    public enum ErrorCode : uint
    {
        None = 0,
        TimeOut = 3,
        LinkFail = 4,
    }
}
