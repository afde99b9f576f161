/*
 * Bridges the game to an Android-side SDK through the Java object that PlatFormManager supplies.
 * Static methods call named Java methods for init, login, payment, channel and extra lookup, and
 * role reports. YeSDKAndRoidCallBack takes the SDK's replies as one pipe-separated string and
 * dispatches on its action code to PlatFormManager, GameUIManager and UserDataManager. Payment
 * takes two replies: a successful pay reply (action 4) arms PlatFormManager's order check with a
 * 45 timeout, and a later order-check reply (action 14) grants the product, clears that check and
 * removes the order id from the unchecked list. Role reports send nothing until the user has a
 * UDID.
 */
using PelviRio;
using MelneVio.PlatForm;
using MelneVio.Security;
using SimpleJson;
using System;
using UnityEngine;

namespace Garvibex
{
    public class YeSDKHelper 
    {
        /// <summary>
        /// Calls into Java only when some network is reachable; offline, it reports a failed init
        /// straight to PlatFormManager so the init callback still runs.
        /// </summary>
        public static void InitYesSDK()
        {
            if(Application.internetReachability != NetworkReachability.NotReachable)
            {
                Singleton<PlatFormManager>.Instance.GetAndroidJavaObject().Call("InitYeSDK");
            }
            else
            {
                Singleton<PlatFormManager>.Instance.SocialSDKInitCallBack(false);
            }
        }

        /// <summary>
        /// Parses replies shaped "action|status|json": for example "2|0|{...}" gives action 2,
        /// status 0, and logs in with the payload's platformUid. A reply that does not split into
        /// exactly three parts is ignored, which includes one with a '|' inside the JSON, and
        /// int.Parse throws on non-numeric codes.
        /// </summary>
        public static void YeSDKAndRoidCallBack(string result)
        {
            string[] array = result.Split('|');
            if (array.Length == 3)
            {
                int num = int.Parse(array[0]);
                int num2 = int.Parse(array[1]);
                // The payload is parsed for every action, including those that never read it.
                JsonObject jsonObject = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(array[2]);
                if (num == 1)
                {
                    // Init counts as successful only for status 0; any other status reports
                    // failure.
                    Singleton<PlatFormManager>.Instance.SocialSDKInitCallBack(num2 == 0);
                }
                else if (num == 2)
                {
                    if (num2 == 0)
                    {
                        // A failed login is ignored; on success the loading screen is turned on
                        // with 30 and PlatFormManager continues with the channel id from Java cast
                        // to SocialType.
                        string argUid = jsonObject["platformUid"].ToString();
                        Singleton<Garvibex.UI.GameUIManager>.Instance.ScreenLoading(true, 30);
                        Singleton<PlatFormManager>.Instance.SocialSDKLoginCallBack((SocialType)GetSocialType(), argUid);
                    }
                }
                else if (num == 4)
                {
                    if(num2 == 0)
                    {
                        // A successful pay reply grants nothing yet: it starts the order check
                        // with a 45 timeout and a zeroed timer and holds the loading screen until
                        // an action 14 reply clears the check.
                        Singleton<PlatFormManager>.Instance.StartCheckOrderId = true;
                        Singleton<PlatFormManager>.Instance.CheckOrderTimeOutTime = 45f;
                        Singleton<PlatFormManager>.Instance.CheckOrderTimer = 0f;
                        Singleton<Garvibex.UI.GameUIManager>.Instance.ScreenLoading(true, 45);
                    }
                    else
                    {
                        // A failed or cancelled pay removes the order being checked from the
                        // unchecked list and clears InCheckOrderId.
                        Singleton<UserDataManager>.Instance.UserCurrencyData.RemoveUnCheckOrderId(Singleton<PlatFormManager>.Instance.InCheckOrderId);
                        Singleton<PlatFormManager>.Instance.InCheckOrderId = string.Empty;
                    }
                    
                }
                //充值完成验单
                else if (num == 14)
                {
                    // An order-check reply must carry an onlineConfig object with a yesdkOrderId;
                    // without onlineConfig nothing is cleared and the check stays armed.
                    if (jsonObject != null)
                    {
                        if (jsonObject.ContainsKey("onlineConfig"))
                        {
                            JsonObject jsonObject2 = (JsonObject)jsonObject["onlineConfig"];

                            string orderUUID = jsonObject2["yesdkOrderId"].ToString();
                            // Status 0 grants the product at once if the payload names a
                            // productId.
                            if (num2 == 0)
                            {
                                //直接发货
                                if (jsonObject.ContainsKey("productId"))
                                {
                                    Singleton<PlatFormManager>.Instance.BuySomethingSuccessCallBack(jsonObject["productId"].ToString());
                                }
                            }
                            else if (num2 == 1)
                            {
                                // Status 1 still grants the product when yesdkOrderStatus is
                                // exactly "unknown"; any other value grants nothing and shows
                                // nothing, and the failure message appears only when
                                // yesdkOrderStatus is absent.
                                if (jsonObject2.ContainsKey("yesdkOrderStatus"))
                                {
                                    string str = jsonObject2["yesdkOrderStatus"].ToString();
                                    if (str == "unknown")
                                    {
                                        //发货
                                        if (jsonObject.ContainsKey("productId"))
                                        {
                                            Singleton<PlatFormManager>.Instance.BuySomethingSuccessCallBack(jsonObject["productId"].ToString());
                                        }
                                    }
                                }
                                else
                                {
                                    Singleton<Garvibex.UI.GameUIManager>.Instance.ShowMessage("check receipt fail!!!");
                                }
                            }

                            // Whatever the status, the check ends here, and the id removed from
                            // the unchecked list is the one from the reply rather than
                            // InCheckOrderId.
                            Singleton<PlatFormManager>.Instance.InCheckOrderId = string.Empty;
                            Singleton<PlatFormManager>.Instance.StartCheckOrderId = false;

                            Singleton<UserDataManager>.Instance.UserCurrencyData.RemoveUnCheckOrderId(orderUUID);
                        }
                    }
                }
                else if (num == 5)
                {
                    if (num2 == 0)
                    {
                        // Only a successful exit reply quits the application.
                        Application.Quit();
                    }
                }
                else if(num == 3 || num == 7)
                {
                    if(num2 == 0)
                    {
                        // LogOut (3) and SwitchAccount (7) both log the player out of the social
                        // SDK, and only on success.
                        Singleton<PlatFormManager>.Instance.SocialSDKLogOut();
                    }
                }
            }
        }

        /// <summary>
        /// Action codes carried in a reply's first field; the callback compares the raw numbers
        /// rather than these names.
        /// </summary>
        private enum YeSDKAndRoidAction
        {
            None,       // 0
            Init,       // 1
            LogIn,      // 2
            LogOut,     // 3
            Pay,        // 4
            Exit,       // 5
            MoreGame,   // 6
            SwitchAccount , // 7
            OrderCheck = 14
        }

        /// <summary>
        /// Status codes carried in a reply's second field; the callback tests each reply against 0,
        /// and also 1 for order checks.
        /// </summary>
        private enum YeSDKAndRoidStatus
        {
            Success,    // 0
            Fail,       // 1
            Cancel,     // 2
        }

        public static void YesSDKLogin()
        {
            Singleton<PlatFormManager>.Instance.GetAndroidJavaObject().Call("login");
        }

        /// <summary>
        /// Joins product name, order id and a payment callback address with '|' into one string for
        /// the Java Pay method.
        /// </summary>
        public static void YeSDKPay(string productName, string orderid)
        {
            string payCallBackUrl = "https://pay-release.example:443/yesdkpay";
            string str = productName + "|" + orderid + "|" + payCallBackUrl;
            Singleton<PlatFormManager>.Instance.GetAndroidJavaObject().Call("Pay", str);
        }

        /// <summary>
        /// Returns the channel id from Java; the login branch casts this number straight to
        /// SocialType.
        /// </summary>
        public static int GetSocialType()
        {
            int num = Singleton<PlatFormManager>.Instance.GetAndroidJavaObject().Call<int>("GetChanneId", new object[0]);
            return num;
        }

        /// <summary>
        /// Returns the string from the Java GetYesdkExtra method unchanged.
        /// </summary>
        public static string GetYeSDKExtra()
        {
            //GetYesdkExtra
            string str = Singleton<PlatFormManager>.Instance.GetAndroidJavaObject().Call<string>("GetYesdkExtra", new object[0]);
            return str;
        }

        /// <summary>
        /// Sends "UDID|Name" for role creation, and sends nothing while HadUDID is false.
        /// </summary>
        public static void YeSDKReportCreatUDID()
        {
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                string str = string.Format("{0}|{1}", Singleton<UserDataManager>.Instance.UserInfoData.UDID, Singleton<UserDataManager>.Instance.UserInfoData.Name);
                Singleton<PlatFormManager>.Instance.GetAndroidJavaObject().Call("YeSDKRoleCreate", str);
            }
        }

        /// <summary>
        /// Same "UDID|Name" string and UDID guard as role creation, sent to the role report method
        /// instead.
        /// </summary>
        public static void YeSDKReportRoleInfo()
        {
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                string str = string.Format("{0}|{1}", Singleton<UserDataManager>.Instance.UserInfoData.UDID, Singleton<UserDataManager>.Instance.UserInfoData.Name);
                Singleton<PlatFormManager>.Instance.GetAndroidJavaObject().Call("YeSDKRoleReport", str);
            }
        }

        /// <summary>
        /// Sends the current level index as a decimal string, only once a UDID exists.
        /// </summary>
        public static void YeSDKReportLevelChange()
        {
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                Singleton<PlatFormManager>.Instance.GetAndroidJavaObject().Call("YeSDKRoleLevelChange", Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex.ToString());
            }
        }
    }
}
