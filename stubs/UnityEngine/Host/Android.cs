// Stand-in engine: the native Android side. Calls are recorded and answered (next frame, through UnitySendMessage-style
// callbacks) as the SDK answers a user who completes the action; a payment stays unpaid unless a test sets Paid.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Host
{
    public static class Android
    {
        private const string Uid = "standin-user-0001";

        /// <summary>Every native call, as "method arg1 arg2".</summary>
        public static List<string> Calls { get; } = new List<string>();

        /// <summary>Only a test sets this: the next payments are then reported paid.</summary>
        public static bool Paid { get; set; }

        internal static void Clear()
        {
            Calls.Clear();
            Paid = false;
        }

        internal static object Call(string method, object[] args)
        {
            Calls.Add(string.Join(" ", new[] { method }.Concat(args.Select(a => a?.ToString()))));
            switch (method)
            {
                case "InitYeSDK":
                    Reply("AndRoidCallBack", "1|0|{}");
                    break;
                case "login":
                    Reply("AndRoidCallBack", "2|0|{\"platformUid\":\"" + Uid + "\"}");
                    break;
                case "Pay":
                    Reply("AndRoidCallBack", Paid ? "4|0|{}" : "4|1|{}");
                    break;
                case "onExit":
                    Reply("AndRoidCallBack", "5|0|{}");
                    break;
                case "payOffLine":
                case "PayByYidong":
                case "PayByAiyouxi":
                    Reply("SMSPayCallBack", Paid ? "1" : "0");
                    break;
                case "getDeviceRunningSeconds":
                    return 3600.0 + Time.time;
                case "GetSimType":
                case "GetChanneId":
                    return 1;
                case "GetYesdkExtra":
                    return string.Empty;
            }
            return null;
        }

        // The native side answers with UnitySendMessage(object, method, text): the script that has the method gets it.
        private static void Reply(string message, string text)
        {
            Loop.s_NextFrame.Add(() =>
            {
                foreach (GameObject go in Loop.AllGameObjects().ToArray())
                {
                    foreach (Component c in go.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour && Messages.Find(c.GetType(), message, 1) != null)
                        {
                            Messages.Send(c, message, text);
                            return;
                        }
                    }
                }
            });
        }
    }
}
