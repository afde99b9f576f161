// Stands in for ShareSDK's enums: content types, platforms and the share result state.
namespace cn.sharesdk.unity3d
{
    public enum ContentType
    {
        Image = 2,
        Webpage = 4,
    }

    public enum PlatformType
    {
        WeChat = 22,
        WeChatMoments = 23,
    }

    public enum ResponseState
    {
        Success = 1,
    }
}
