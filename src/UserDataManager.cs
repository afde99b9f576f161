/*
 * Keeps the player's six saved data sections in memory, one IUserData object per UserDataType, and
 * stores each one as an encrypted JSON file under the persistent data path, with a separately
 * prefixed backup copy. Init builds the section objects, subscribes to HTTP callbacks and loads
 * every file. Loading falls back to the backup when a primary file is missing, and resets
 * everything to defaults when a section cannot be recovered at all. The network region uploads,
 * fetches or compares the sections with a server through command objects, and a single handler
 * reacts to the replies; that handler may overwrite local sections and move the level flow
 * forward. The item methods at the end route each granted item to its section, write that section
 * back to disk and raise refresh events.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

using SimpleJson;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;
using Garvibex.UI;

namespace Garvibex
{

    /// <summary>
    /// Compares UserDataType values with ==, and hashes each one to its enum integer, so distinct
    /// enum members always get distinct hashes in m_datas.
    /// </summary>
    public class UserDataTypeCompare : IEqualityComparer<UserDataType>
    {
        #region IEqualityComparer implementation

        public bool Equals(UserDataType x, UserDataType y)
        {
            return x == y;
        }

        public int GetHashCode(UserDataType obj)
        {
            return (int)obj;
        }
        #endregion
    }

    /// <summary>
    /// The typed section properties below index m_datas directly, so they only work after Init has
    /// filled it; before that, each lookup throws KeyNotFoundException.
    /// </summary>
    public class UserDataManager : Singleton<UserDataManager>
    {
        /// <summary>
        /// The same key is passed to every Encrypt call for both primary and backup files, so
        /// reading and writing must always use the same value.
        /// </summary>
        static readonly ObscuredString ENCRPTYKEY = "ENCRYPTION_KEY_PLACEHOLDER";
        /// <summary>
        /// Written in front of the ciphertext in every backup file. ReadFromBackUp removes exactly
        /// this many characters before decrypting, so the two must stay in step.
        /// </summary>
        readonly ObscuredString BACKUPKEY = "DAC0YOCH";
        private bool m_InitOk = false;

        /// <summary>
        /// Holds the live section objects. Init creates one for each of the six types, and every
        /// save, load and network path looks sections up here by type.
        /// </summary>
        private Dictionary<UserDataType, IUserData> m_datas = new Dictionary<UserDataType, IUserData>(new UserDataTypeCompare());
        private Dictionary<string, UserDataType> m_types = new Dictionary<string, UserDataType>();

        public UserLevelData UserLevelData
        {
            get
            {
                return (UserLevelData)m_datas[UserDataType.LevelData];
            }
        }

        public UserCurrencyData UserCurrencyData
        {
            get
            {
                return (UserCurrencyData)m_datas[UserDataType.CurrencyData];
            }
        }

        public UserCharacterData UserCharacterData
        {
            get
            {
                return (UserCharacterData)m_datas[UserDataType.CharacterData];
            }
        }

        public UserPackageData UserPackageData
        {
            get
            {
                return (UserPackageData)m_datas[UserDataType.PackageData];
            }
        }

        public UserNoticeBoxData UserNoticeBoxData
        {
            get
            {
                return (UserNoticeBoxData)m_datas[UserDataType.NoticeBoxData];
            }
        }

        public UserInfoData UserInfoData
        {
            get
            {
                return (UserInfoData)m_datas[UserDataType.InfoData];
            }
        }

        public bool IsPlayerFirstInGame
        {
            get
            {
                return UserInfoData.IsFirstInGame() && UserLevelData.CurrentLevelIndex == 0;
            }
        }

        /// <summary>
        /// Directory prefix for every save file. A section's primary file is this path plus the
        /// enum name, such as PersistentDataPath + "/LevelData", and its backup is the same path
        /// with "BACKUP" before the name.
        /// </summary>
        private string SAVEPATH { get { return AssetManager.Instance.PersistentDataPath + "/"; } }

        

        public bool InitOk
        {
            get { return m_InitOk; }
        }

        /// <summary>
        /// Must run before any section property or save call. Both tables are cleared first, so a
        /// second call rebuilds fresh objects instead of throwing on a duplicate Add.
        /// </summary>
        public void Init()
        {
            #region build the dic
            m_datas.Clear();
            m_types.Clear();
            m_types.Add(UserDataType.InfoData.ToString(), UserDataType.InfoData);
            m_types.Add(UserDataType.LevelData.ToString(), UserDataType.LevelData);
            m_types.Add(UserDataType.CurrencyData.ToString(), UserDataType.LevelData);
            m_types.Add(UserDataType.CharacterData.ToString(), UserDataType.CharacterData);
            m_types.Add(UserDataType.PackageData.ToString(), UserDataType.PackageData);
            m_types.Add(UserDataType.NoticeBoxData.ToString(), UserDataType.NoticeBoxData);

            m_datas.Add(UserDataType.InfoData, new UserInfoData());
            m_datas.Add(UserDataType.LevelData, new UserLevelData());
            m_datas.Add(UserDataType.CurrencyData, new UserCurrencyData());
            m_datas.Add(UserDataType.CharacterData, new UserCharacterData());
            m_datas.Add(UserDataType.PackageData, new UserPackageData());
            m_datas.Add(UserDataType.NoticeBoxData, new UserNoticeBoxData());
            #endregion
            // Subscribing before Load means replies can be handled as soon as loading finishes;
            // RegistEvent removes any earlier handler first, so repeated Init calls leave a single
            // subscription.
            RegistEvent();
            Load();
            // Set only after Load has returned, including any reset and reload that happened
            // inside it.
            m_InitOk = true;
        }

        //save the energy timer info
        void SaveTime()
        {
            // Stores the current timestamp and EnergyManager's LastTimer, truncated to whole
            // seconds, in the info section, and writes only the info file. AddEnergy calls this on
            // every energy change.
            if (UserInfoData != null)
            {
                GameDebug.Log("save time");
                UserInfoData.OnEnergyReplyTime = TimeManager.Instance.GetTimeNowStamp();
                UserInfoData.OnEnergyLastReplySec = (int)EnergyManager.Instance.LastTimer;
                WriterToFile(UserDataType.InfoData);
                GameDebug.Log("save time replysec:" + UserInfoData.OnEnergyLastReplySec);
            }
            else
                GameDebug.LogError("save time fail!!!");
        }

        //load all data from the file,fall back to the backup! if some file fail,all file will reset
        void Load()
        {
            // The info section is read first and on its own, because TimeManager.InitLocalTime is
            // run as soon as that section has been read. The other sections follow in dictionary
            // order.
            bool bSuccess = true;
            ObscuredString data = DecryptAndLoad(UserDataType.InfoData);
            //regist info
            if (!string.IsNullOrEmpty(data))
            {
                // The decrypted text must be a JSON object; the cast throws for any other JSON
                // value.
                var json = (JsonObject)SimpleJson.SimpleJson.DeserializeObject((string)data);
                m_datas[UserDataType.InfoData].ReadFromFile(json);
                // init time info
                TimeManager.Instance.InitLocalTime();//only with first regist info
            }
            else
            {
                // An empty result means the primary file was missing or decrypted to nothing, so
                // the backup copy of the same section is tried.
                data = ReadFromBackUp(UserDataType.InfoData);
                if (!string.IsNullOrEmpty(data))
                {
                    var json = (JsonObject)SimpleJson.SimpleJson.DeserializeObject((string)data);
                    m_datas[UserDataType.InfoData].ReadFromFile(json);
                    // init time info
                    TimeManager.Instance.InitLocalTime();//only with first regist info
                }
                else
                {
                    // With no usable info data, the other sections are not read at all, and the
                    // whole set is reset below.
                    bSuccess = false;
                }
                
            }
            if (bSuccess)
            {
                // Each non-info section tries its primary file, then its backup. The first section
                // that has neither stops the loop, and any sections already read are overwritten
                // by the reset.
                foreach (var content in m_datas)
                {
                    if (content.Key == UserDataType.InfoData)
                        continue;

                    data = DecryptAndLoad(content.Key);

                    if (!string.IsNullOrEmpty(data))
                    {
                        var json = (JsonObject)SimpleJson.SimpleJson.DeserializeObject((string)data);
                        content.Value.ReadFromFile(json);
                    }
                    else
                    {
                        data = ReadFromBackUp(content.Key);
                        if (!string.IsNullOrEmpty(data))
                        {
                            var json = (JsonObject)SimpleJson.SimpleJson.DeserializeObject((string)data);
                            content.Value.ReadFromFile(json);
                        }
                        else
                        {
                            bSuccess = false;
                            break;
                        }
                    }

                }
            }
            // Reset path: ClearAllData gives every section its defaults and writes a fresh primary
            // file for each, then Load runs again and reads those files back. That second pass
            // also runs the info time initialisation.
            if (!bSuccess)
            {
                ClearAllData();
                Load();
            }

        }

        //clear all the data to default state
        public void ClearAllData()
        {
            // Each section is cleared, given defaults and written to its primary file. Backup
            // files are not touched here, so they keep their old content until SaveBackUp runs.
            foreach (var content in m_datas)
            {
                content.Value.ClearData();
                content.Value.SetDefaultValue();
                WriterToFile(content.Key);
            }
            // Refreshes the currency display and new-item markers so the UI matches the reset
            // values.
            EventSystem.Instance.FireRefreshUserCurrencyEvent(this, null);
            GameUIManager.Instance.RefreshAllNewMask();
        }

        //write all the data to local file
        void WriteAllToFile()
        {
            // Uses the same order as Load: info is written first and local time is initialised,
            // then every other section is written.
            WriterToFile(UserDataType.InfoData);
            // init time info
            TimeManager.Instance.InitLocalTime();//only with first regist info

            foreach (var content in m_datas)
            {
                if (content.Key == UserDataType.InfoData)
                    continue;

                WriterToFile(content.Key);
            }
        }

        /// <summary>
        /// Serialises one section into a new JsonObject and saves it under its enum name. This is
        /// the write path for primary files everywhere else in the class.
        /// </summary>
        public void WriterToFile(UserDataType type)
        {
            var json = new JsonObject();
            m_datas[type].WriteToFile(json);
            EncryptAndSave(type.ToString(), json);
        }

        // Saving Load Helpers
        ObscuredString DecryptAndLoad(UserDataType type)
        {
            // Returns an empty string when the file does not exist, which callers treat as a cue
            // to try the backup.
            var path = SAVEPATH + type.ToString();
            ObscuredString data = string.Empty;

            FileInfo file = new FileInfo(path);
            if (file.Exists)
            {
                using (StreamReader reader = new StreamReader(path))
                {
                    // The whole file content, including the line ending added by WriteLine, is
                    // passed to DecryptString.
                    ObscuredString inputText = reader.ReadToEnd();
                    //decrypt it
                    data = Encrypt.DecryptString(inputText, ENCRPTYKEY);

                }
            }
            else
            {
                Debug.Log("not found the file " + path);
            }
            return data;
        }

        ObscuredString ReadFromBackUp(UserDataType type)
        {
            var path = SAVEPATH + "BACKUP" + type.ToString();
            ObscuredString data = string.Empty;

            FileInfo file = new FileInfo(path);
            if (file.Exists)
            {
                using (StreamReader reader = new StreamReader(path))
                {
                    ObscuredString inputText = reader.ReadToEnd();
                    // The prefix is removed by length only, without checking its content. A file
                    // shorter than the prefix makes Substring throw ArgumentOutOfRangeException.
                    inputText = inputText.ToString().Substring(BACKUPKEY.ToString().Length);
                    //decrypt it
                    data = Encrypt.DecryptString(inputText, ENCRPTYKEY);

                }
            }
            else
            {
                Debug.Log("not found the file " + path);
            }
            return data;
        }

        /// <summary>
        /// The key parameter is the file name (an enum name). Any existing file is deleted before
        /// CreateText, and the ciphertext is written as one line.
        /// </summary>
        void EncryptAndSave(ObscuredString key, JsonObject data)
        {

            var encrypted = Encrypt.EncryptString(data.ToString(), ENCRPTYKEY);
            FileInfo file = new FileInfo(SAVEPATH + key);
            if (file.Exists)
            {
                file.Delete();
            }
            using (StreamWriter writer = file.CreateText())
            {
                writer.WriteLine(encrypted.ToString());
            }
        }

        //save all user data when app exit and pause,will save a backup file
        public void SaveBackUp()
        {
            // Serialises each section the same way as WriterToFile, but prepends the backup prefix
            // and writes to BACKUP plus the name. Primary files are not rewritten, so each backup
            // captures the in-memory state at the moment of the call.
            foreach (var del in m_datas)
            {

                var json = new JsonObject();
                m_datas[del.Key].WriteToFile(json);
                var key = del.Key.ToString();
                var encrypted = Encrypt.EncryptString(json.ToString(), (string)ENCRPTYKEY);
                encrypted = (ObscuredString)((string)BACKUPKEY + (string)encrypted);
                FileInfo file = new FileInfo(SAVEPATH + "BACKUP" + key);
                if (file.Exists)
                {
                    file.Delete();
                }
                using (StreamWriter writer = file.CreateText())
                {
                    writer.WriteLine(encrypted.ToString());
                }
            }
        }

        /// <summary>
        /// Applies defaults on top of current values without calling ClearData first, unlike
        /// ClearAllData, and fires no refresh events.
        /// </summary>
        public void SaveDefaultValue()
        {
            foreach (var del in m_datas)
            {
                del.Value.SetDefaultValue();
                WriterToFile(del.Key);
            }
        }

        #region saveDataNet

        //upload user data need wifi
        public void UploadAll(bool needWifi, bool showresult)
        {
            // Only local-area-network reachability counts as Wi-Fi here; a connection reported as
            // carrier data does not satisfy needWifi.
            bool bNetOk = (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork);
            // Continues when Wi-Fi is not required or is present. For example, needWifi true on
            // carrier data sends nothing and shows nothing.
            if (!needWifi || (needWifi && bNetOk))
            {
                //must get the platform Udid success
                if (UserDataManager.Instance.UserInfoData.HadSocialUDID())
                {
                    if (showresult)
                    {
                        // The loading overlay is shown only for visible uploads. The
                        // uploadalluserdata branch of HandleHttpCB hides it only when ShowResult
                        // is 1.
                        GameUIManager.Instance.ScreenLoading(true, 15);
                    }

                    UploadAllUserDataCmd cmd = new UploadAllUserDataCmd();
                    cmd.SocialUserID = UserInfoData.GetSocialUserID();
                    cmd.DeviceID = SystemInfo.deviceUniqueIdentifier;
                    cmd.CharacterContent = GetJsonString(UserDataType.CharacterData);
                    cmd.CurrencyContent = GetJsonString(UserDataType.CurrencyData);
                    cmd.InfoContent = GetJsonString(UserDataType.InfoData);
                    cmd.LevelContent = GetJsonString(UserDataType.LevelData);
                    cmd.NoticeContent = GetJsonString(UserDataType.NoticeBoxData);
                    cmd.PackageContent = GetJsonString(UserDataType.PackageData);
                    cmd.Progress = UserLevelData.Progress;
                    // HandleHttpCB reads ShowResult from the reply message to decide whether to
                    // hide the overlay, report the result and finish login.
                    cmd.ShowResult = showresult ? (int)1 : (int)0;
                    NetworkManager.Instance.Send(cmd);
                }
            }
        }

        /// <summary>
        /// Requests the server copy with Force set to 1. Without a social UDID nothing is sent and
        /// no overlay appears.
        /// </summary>
        void DownloadData()
        {
            //must get the platform Udid success
            if (UserDataManager.Instance.UserInfoData.HadSocialUDID())
            {
                GameUIManager.Instance.ScreenLoading(true, 15);

                FetchUserDataCmd cmd = new FetchUserDataCmd();
                cmd.SocialUserID = UserInfoData.GetSocialUserID();
                cmd.DeviceID = SystemInfo.deviceUniqueIdentifier;
                cmd.Force = 1;
                NetworkManager.Instance.Send(cmd);
            }
        }

        /// <summary>
        /// Sends the local progress so the server can compare it with its own; the reply arrives in
        /// HandleHttpCB under the id "trysyncuserdata". Unlike upload and download, there is no
        /// social UDID check here.
        /// </summary>
        public void TrySyncData()
        {
            TrySyncUserDataCmd cmd = new TrySyncUserDataCmd();
            cmd.SocialUserID = UserInfoData.GetSocialUserID();
            cmd.DeviceID = SystemInfo.deviceUniqueIdentifier;
            cmd.Progress = UserDataManager.Instance.UserLevelData.Progress;
            NetworkManager.Instance.Send(cmd);
        }

        /// <summary>
        /// Dispatches on the message id, and ignores any id not listed. For "trysyncuserdata": code
        /// 0 opens the sync panel with the server's progress, coin and cash; 1 finishes login
        /// unchanged; 2 silently uploads local data and then finishes login; 3 fetches the server
        /// data, leaving the overlay shown because DownloadData shows it again. Any other code does
        /// nothing.
        /// </summary>
        private void HandleHttpCB(object sender, HttpCallBackArg e)
        {
            var id = e.message.GetId();
            if (id == "trysyncuserdata")
            {
                var cmd = (TrySyncUserDataCmd)e.message;
                if (cmd.RespondCode == 0)
                {
                    GameUIManager.Instance.ScreenLoading(false, 0);
                    GameUIManager.Instance.OpenSyncSocialPanel(cmd.ServerProgress, cmd.ServerCoin, cmd.ServerCash);
                }
                else if (cmd.RespondCode == 1)
                {
                    GameUIManager.Instance.ScreenLoading(false, 0);
                    LoginEnd();
                }
                else if (cmd.RespondCode == 2)
                {
                    GameUIManager.Instance.ScreenLoading(false, 0);
                    UploadAll(false, false);
                    LoginEnd();
                }
                else if (cmd.RespondCode == 3)
                {
                    DownloadData();
                }
            }
            else if (id == "fetchuserdata")
            {
                var cmd = (FetchUserDataCmd)e.message;
                // For "fetchuserdata" the overlay is hidden first, whether or not the request
                // succeeded.
                GameUIManager.Instance.ScreenLoading(false, 0);
                if (cmd.code == CmdCode.RespondSuccess)
                {
                    if (cmd.RespondCode == 0)
                    {
                        GameUIManager.Instance.OpenSyncSocialPanel(cmd.ServerProgress, cmd.ServerCoin, cmd.ServerCash);
                    }
                    else if (cmd.RespondCode == 1)
                    {
                        //download successful
                        string message = GameUtility.GetString(StringType.Download, StringType.Success);
                        GameUIManager.Instance.ShowMessage(message);
                        GameUIManager.Instance.CloseSyncSocialPanel();
                        // On code 1, each of the six server section strings replaces the local
                        // section and is written to its primary file. Energy, music and new-item
                        // markers are then reinitialised before login completes.
                        LevelManager.Instance.LoadLevel(Level.Main);

                        ResetData(UserDataType.InfoData, cmd.InfoContent);
                        ResetData(UserDataType.CharacterData, cmd.CharacterContent);
                        ResetData(UserDataType.CurrencyData, cmd.CurrencyContent);
                        ResetData(UserDataType.LevelData, cmd.LevelContent);
                        ResetData(UserDataType.NoticeBoxData, cmd.NoticeContent);
                        ResetData(UserDataType.PackageData, cmd.PackageContent);
                        //init the time 
                        EnergyManager.Instance.Init();
                        AudioManager.Instance.ResetBackgroundMusic();

                        GameUIManager.Instance.RefreshAllNewMask();

                        LoginEnd();
                        TryStartGame();

                    }
                    else if (cmd.RespondCode == 2)
                    {
                        // Code 2 resets all sections to defaults but keeps the social type and id.
                        // If the player has not started yet, it also keeps the local UDID and
                        // name; then it writes the info section again.
                        var socialtype = UserDataManager.Instance.UserInfoData.Socialtype;
                        var socialid = UserDataManager.Instance.UserInfoData.SocialUDID;
                        string oldudid = string.Empty;
                        string oldname = string.Empty;
                        if (IsPlayerFirstInGame)//player not start game
                        {
                            oldudid = UserDataManager.Instance.UserInfoData.UDID;
                            oldname = UserDataManager.Instance.UserInfoData.Name;
                        }

                        ClearAllData();
                        UserDataManager.Instance.UserInfoData.Socialtype = socialtype;
                        UserDataManager.Instance.UserInfoData.SocialUDID = socialid;
                        // oldudid is filled only for a first-time player, so an empty value leaves
                        // the default UDID and name in place.
                        if (!string.IsNullOrEmpty(oldudid))
                        {
                            UserDataManager.Instance.UserInfoData.UDID = oldudid;
                            UserDataManager.Instance.UserInfoData.Name = oldname;
                        }
                        WriterToFile(UserDataType.InfoData);
                        GameUIManager.Instance.CloseSyncSocialPanel();
                        GameUIManager.Instance.RefreshAllNewMask();

                        LoginEnd();
                        TryStartGame();
                    }
                    
                }
                else
                {
                    string msg = GameUtility.GetString(StringType.Download, StringType.NetLinkFail);
                    GameUIManager.Instance.ShowMessage(msg);
                }

            }
            else if (id == "uploadalluserdata")
            {
                var cmd = (UploadAllUserDataCmd)e.message;
                // Hidden uploads, such as the one sent for trysyncuserdata code 2, cause no
                // overlay change, message or login step here.
                if (cmd.ShowResult == 1)
                {
                    GameUIManager.Instance.ScreenLoading(false, 0);
                    if (cmd.code == CmdCode.RespondSuccess)
                    {
                        //upload successful
                        string message = GameUtility.GetString(StringType.Upload, StringType.Success);
                        GameUIManager.Instance.ShowMessage(message);
                        GameUIManager.Instance.CloseSyncSocialPanel();
                        LoginEnd();

                        TryStartGame();
                    }
                    else
                    {
                        string message = GameUtility.GetString(StringType.Upload, StringType.NetLinkFail);
                        GameUIManager.Instance.ShowMessage(message);
                    }
                }
            }
            else if (id == "fetchsocialprogress")
            {
                var cmd = (FetchSocialProgressCmd)e.message;
                // Progress replies are passed straight to PlatFormManager and change no local data
                // here.
                PlatFormManager.Instance.FetchSocialProgressCallBack(cmd);
            }
        }

        //menu import data and export button event
        public void SyncLocalToWeb()
        {
            UploadAll(false, true);
        }

        public void SyncWebToLocal()
        {
            DownloadData();
        }

        //deal with the login end
        void LoginEnd()
        {
            // Social data setup and the server user-info request happen only when a local UDID
            // exists; the currency refresh event fires either way.
            if (UserDataManager.Instance.UserInfoData.HadUDID())
            {
                InitSocialDataInfo();
                GameManager.Instance.SendInitUserInfoCmd();
                PlatFormManager.Instance.DoSomethingAfterLogin();
            }
            EventSystem.Instance.FireRefreshUserCurrencyEvent(this, null);
        }

        //初始化性第三方数据，使用新的账号登陆后更新 + 本地udid改变
        public void InitSocialDataInfo()
        {
            // Requires a social UDID. It sends the social-to-local id pairing, then lets
            // PlatFormManager switch its social data and fetch friends.
            if (UserDataManager.Instance.UserInfoData.HadSocialUDID())
            {
                UpdateSocialData();
                //change app function rely on social platform
                PlatFormManager.Instance.ChangeSocialData();
                PlatFormManager.Instance.FetchSocialFriends();
            }
        }

        void UpdateSocialData()
        {
            UpdateSocialDataCmd cmd = new UpdateSocialDataCmd();
            cmd.SocialUserID = UserInfoData.GetSocialUserID();
            cmd.UDID = UserInfoData.UDID;
            NetworkManager.Instance.Send(cmd);
        }
        
        void TryStartGame()
        {
            // Acts only while the start-up level is current, so a sync reply that arrives after
            // the game has moved on does not change scenes.
            if (LevelManager.Instance.CurrentLevel == Level.InitStartGame)
            {
                //start game id
                AudioManager.Instance.Play(AudioType.Audio_GameStart);
                var level = LevelDataManager.Instance.GetData(GameUtility.DemoLevelID);
                // The demo movie plays only for a first-time player whose demo level data exists;
                // everyone else goes to the world level.
                if (IsPlayerFirstInGame && level != null)
                {
                    GameManager.Instance.CurrentLevel = GameUtility.DemoLevelID;
                    LevelManager.Instance.LoadLevel(Level.Movie);
                }
                else
                {
                    LevelManager.Instance.LoadLevel(Level.World);
                }

            }
        }

        /// <summary>
        /// Content is trimmed first, so whitespace-only content counts as empty; a null content
        /// throws on Trim. Empty content clears the section, writes that cleared state, then reads
        /// the same file back, so no earlier local values survive.
        /// </summary>
        void ResetData(UserDataType type, string content)
        {
            content = content.Trim();
            if (!string.IsNullOrEmpty(content))
            {
                var json = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(content);
                var del = m_datas[type];
                del.ReadFromFile(json);
                WriterToFile(type);
            }
            else
            {
                //content is empty, load from local file
                m_datas[type].ClearData();
                WriterToFile(type);
                ObscuredString data = DecryptAndLoad(type);

                if (!string.IsNullOrEmpty(data))
                {
                    var json = (JsonObject)SimpleJson.SimpleJson.DeserializeObject((string)data);
                    m_datas[type].ReadFromFile(json);
                }
            }
        }

        /// <summary>
        /// Produces the same JSON as the saved files, but unencrypted; UploadAll uses it for each
        /// content field.
        /// </summary>
        string GetJsonString(UserDataType type)
        {
            var json = new JsonObject();
            m_datas[type].WriteToFile(json);
            string js = json.ToString();
            return js;
        }

        string GetSyncUserDataDeviceDifString(int serverProgress)
        {
            // Fills the localised template with the server progress first and the local progress
            // second.
            string diff = string.Format(GameUtility.GetString(StringType.SyncUserDataDeviceDif),
                serverProgress,
                UserLevelData.Progress);
            return diff;
        }


        #endregion

        #region evnet
        //client--->server (socialuserid,udid) + local(need version check)[sync_all_user_data]
        //server--->client (result coin cash pack char progress)[download_all_user_data]

        void OnDestroy()
        {
            // Runs the base singleton teardown, then removes the HTTP handler; UnRegistEvent skips
            // the removal when EventSystem.Instance is null.
            base.OnDestroy();
            UnRegistEvent();
        }

        void RegistEvent()
        {
            // Removing before adding keeps exactly one HandleHttpCB subscription, even when Init
            // runs more than once.
            UnRegistEvent();
            EventSystem.Instance.HttpCBHandler += HandleHttpCB;
        }

        void UnRegistEvent()
        {
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.HttpCBHandler -= HandleHttpCB;
            }
        }
        #endregion --->add

        #region opearte interface
        //add cash and update to local
        public void AddCash(int count, bool savedata = true, bool refreshshow = true)
        {
            // Each currency change writes the whole currency section unless savedata is false.
            // Callers can pass false on several changes and write once at the end.
            UserCurrencyData.AddCash(count);
            if (savedata)
            {
                WriterToFile(UserDataType.CurrencyData);
            }
            if (refreshshow)
            {
                EventSystem.Instance.FireRefreshUserCurrencyEvent(this, null);
            }
        }

        public void AddCoin(int count, bool savedata = true, bool refreshshow = true)
        {
            UserCurrencyData.AddCoin(count);
            if (savedata)
            {
                WriterToFile(UserDataType.CurrencyData);
            }
            if (refreshshow)
            {
                EventSystem.Instance.FireRefreshUserCurrencyEvent(this, null);
            }
        }

        public void AddEnergy(int count, bool savedata = true, bool refreshshow = true)
        {
            UserCurrencyData.AddEnergy(count);
            if (savedata)
            {
                WriterToFile(UserDataType.CurrencyData);
            }
            if (refreshshow)
            {
                EventSystem.Instance.FireRefreshUserCurrencyEvent(this, null);
            }
            // Runs whatever savedata says, so the info file is written on every energy change.
            SaveTime();
        }

        public void AddDivCash(int count, bool savedata = true, bool refreshshow = true)
        {
            UserCurrencyData.AddDivCash(count);
            if (savedata)
            {
                WriterToFile(UserDataType.CurrencyData);
            }
            if (refreshshow)
            {
                // Divination cash raises its own refresh event instead of the general currency
                // one.
                EventSystem.Instance.FireRefreshDiCashEvent(this, null);
            }
        }

        //add item (cash/diamond/gold/equip/piece/char/box)

        public void AddItem(int itemId, int count = 1)
        {
            // Wraps the id and count in a UserItemData; this overload and the list overload
            // discard the returned piece data.
            AddItem(new UserItemData(itemId, count));
        }

        public void AddItem(List<UserItemData> datalist)
        {
            for (int i = 0; i < datalist.Count; i++)
            {
                AddItem(datalist[i]);
            }
        }

        //return null if no compund
        public UserItemData AddItem(UserItemData data)
        {
            // Stays null unless an already owned character or equipment is converted to its piece
            // item; a null input also returns null.
            UserItemData piecedata = null;
            if (data != null)
            {
                switch (data.Data.ItemType)
                {
                    case ItemType.Cash:
                        // Currency items go through the Add methods with default flags, so each
                        // one saves and refreshes on its own.
                        AddCash((int)data.Count);
                        break;
                    case ItemType.Coin:
                        AddCoin((int)data.Count);
                        break;
                    case ItemType.DivinationCash:
                        AddDivCash((int)data.Count);
                        break;
                    case ItemType.Energy:
                        AddEnergy((int)data.Count);
                        break;
                    case ItemType.Character:
                        // A character not yet owned is added and several markers are refreshed; an
                        // owned one becomes its piece item in the package section instead.
                        if (UserCharacterData.GetCharacterHad(data.Data.GetCharacterId()) == null)
                        {
                            UserCharacterData.AddCharacter(data.Data.GetCharacterId());
                            WriterToFile(UserDataType.CharacterData);
                            GameUIManager.Instance.RefreshNewMask(NewMaskType.CharStore);
                            // The compound marker is refreshed only when it is currently set.
                            if (GameUIManager.Instance.GetIsNewMask(NewMaskType.CompoundItem))
                            {
                                GameUIManager.Instance.RefreshNewMask(NewMaskType.CompoundItem);
                            }
                            GameUIManager.Instance.RefreshNewMask(NewMaskType.OnBattle);
                            GameUIManager.Instance.RefreshNewMask(NewMaskType.CharReward);
                        }
                        else
                        {
                            //force to change to piece to compound
                            piecedata = ItemDataManager.Instance.GetItemToPiece((int)data.ItemId);
                            UserPackageData.AddItem(piecedata);
                            WriterToFile(UserDataType.PackageData);
                        }
                        EventSystem.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                    case ItemType.Equipment:
                    case ItemType.Weapon:
                        // Equipment or a weapon already held (count above 0) is converted to its
                        // piece; otherwise it is added to the package and also recorded as new.
                        if (UserPackageData.GetEquipCount((int)data.ItemId) > 0)
                        {
                            piecedata = ItemDataManager.Instance.GetItemToPiece((int)data.ItemId);
                            UserPackageData.AddItem(piecedata);
                        }
                        else
                        {
                            UserPackageData.AddItem(data);
                            UserPackageData.AddNewEquip(data);
                        }
                        WriterToFile(UserDataType.PackageData);
                        if (GameUIManager.Instance.GetIsNewMask(NewMaskType.CompoundItem))
                        {
                            GameUIManager.Instance.RefreshNewMask(NewMaskType.CompoundItem);
                        }
                        EventSystem.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                    case ItemType.Piece:
                        UserPackageData.AddItem(data);
                        WriterToFile(UserDataType.PackageData);
                        GameUIManager.Instance.RefreshNewMask(NewMaskType.CompoundItem);
                        GameUIManager.Instance.RefreshNewMask(NewMaskType.CharStore);
                        EventSystem.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                    case ItemType.GiftBox:
                        // Each entry in the box is granted recursively with its count multiplied
                        // by the number of boxes. For example, an entry of count 3 in a grant of 2
                        // boxes becomes one AddItem with count 6. The box itself is not stored.
                        var list = data.Data.GetGiftBoxHad();
                        for (int i = 0; i < list.Count; i++)
                        {
                            AddItem(new UserItemData((int)list[i].ItemId, (int)list[i].Count * (int)data.Count));
                        }
                        break;
                    case ItemType.BattleItem:
                        UserPackageData.AddItem(data);
                        WriterToFile(UserDataType.PackageData);
                        EventSystem.Instance.FireRefreshBattleItemEvent(this, null);
                        EventSystem.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                    default:
                        // Any other item type goes straight into the package section and is saved
                        // there.
                        UserPackageData.AddItem(data);
                        WriterToFile(UserDataType.PackageData);
                        EventSystem.Instance.FireRefreshPackageItemEvent(this, null);
                        break;
                }
            }
            return piecedata;
        }
        #endregion
    }
}
