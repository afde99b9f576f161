/*
 * Runs the loading screen shown between levels. On start it works out which assets, pooled
 * prefabs, sprites and UI panels the target level needs, preloads them in stages, asks
 * LevelManager to load the level, and is destroyed afterwards by a timer or by an event.
 * StartLoadingLevel gathers everything at once, with the Add helpers filling four collections from
 * the game's data tables. Loading then runs as a strict chain: LoadAsset works through m_CacheList
 * one callback at a time, LoadingUIAndSprite caches sprites and panels, LoadingPanList requests
 * pooled counts for battles, and EndLoadingCache switches the scene. Meanwhile Update turns
 * m_LoadingIndex into slider progress, and a separate coroutine rotates random tips until the
 * scene load ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    public class LoadingMain : MonoBehaviour
    {
        /// <summary>
        /// Number of random tip texts picked per load. It is passed as the count to
        /// RandomSelectList, and ShowNextTips cycles through whatever list comes back.
        /// </summary>
        public int m_MaxTipCount = 3;

        /// <summary>
        /// Ordered queue of named assets that are preloaded one at a time, with m_LoadingIndex as
        /// the read position. Entries added through AddCache are unique by name and keep the count
        /// from the first add.
        /// </summary>
        List<CacheData> m_CacheList = new List<CacheData>();
        /// <summary>
        /// Raw asset names for the level from LevelCacheDataManager. Each one becomes a count-1
        /// entry at the front of m_CacheList.
        /// </summary>
        List<string> m_CacheData;

        /// <summary>
        /// Maps a pooled prefab name to an instance count; it is only cached for battle loads, in
        /// LoadingPanList. Unlike m_CacheList, repeated adds are summed, so a prefab shared by
        /// several blocks gets the total of all their counts.
        /// </summary>
        Dictionary<string, int> m_Pancache = new Dictionary<string, int>();

        /// <summary>
        /// Sprite names cached in a single call by LoadingUIAndSprite. It starts as the level's
        /// sprite list, and AddSpriteCache appends only names not already present.
        /// </summary>
        List<string> m_SpriteCacheList = new List<string>();

        /// <summary>
        /// UI panels cached after the asset queue, one every 0.2 seconds. AddUIToCacheList keeps
        /// duplicates out of it.
        /// </summary>
        List<Garvibex.UI.UIPanelType> m_UICacheList = new List<Garvibex.UI.UIPanelType>();

        public UnityEngine.UI.Text m_LoadingText;
        public UnityEngine.UI.Slider m_LoadingProgress;
        public Transform m_LoadingMoli;
        public UnityEngine.UI.Image m_BG;
        public UnityEngine.UI.Image m_TipImage;
        public UnityEngine.UI.Text m_TipText;
        /// <summary>
        /// Count of finished asset and UI cache steps. It is multiplied by m_LoadingPercentStep for
        /// the slider and also serves as the read position in m_CacheList.
        /// </summary>
        int m_LoadingIndex;
        /// <summary>
        /// Slider share of one step, 1 / (assets + panels + 2). The two extra steps are never
        /// counted, so the bar stays below full until the scene load begins.
        /// </summary>
        float m_LoadingPercentStep;

        /// <summary>
        /// Set once EndLoadingCache requests the scene load; from then on Update pins the slider at
        /// 1.
        /// </summary>
        bool m_StartLoadingScene = false;

        /// <summary>
        /// Number of pooled-prefab cache callbacks received so far. It is compared with
        /// m_Pancache.Count to tell when every battle pool request has finished.
        /// </summary>
        int m_LoadingPanIndex;

        /// <summary>
        /// Grows by one per tip shown. It is taken modulo each tip list separately, so text and
        /// image cycle independently.
        /// </summary>
        int m_TipCurrentIndex = 0;

        List<string> m_TipTextList = new List<string>();
        List<TipImageData> m_TipImageDataList = new List<TipImageData>();

        // Use this for initialization
        void Start()
        {
            // With no target level there is nothing to preload, so control falls back to the world
            // level. In this case the object is neither kept across scenes nor hooked to events.
            if (LevelManager.Instance.LoadingLevel == Level.None)
            {
                GameDebug.LogError("the loading level is null,return to Worldlevel");
                LevelManager.Instance.LoadLevel(Level.World);
                return;
            }
            // Keeps this loader alive through the scene switch it triggers, so LoadingSceneEnd and
            // the destroy timers can still run on it afterwards.
            DontDestroyOnLoad(this);
            // Closes the panels of the level being left. Going into battle closes the Level,
            // Wanted and WeekBattle panels; going back to the world closes whichever end panel
            // matches the finished level's type.
            if (LevelManager.Instance.LoadingLevel == Level.Battle)
            {
                Garvibex.UI.GameUIManager.Instance.CloseLevelPanel();
                Garvibex.UI.GameUIManager.Instance.CloseWantedPanel();
                //weekbattle
                Garvibex.UI.GameUIManager.Instance.CloseWeekBattlePanel();
            }
            else if (LevelManager.Instance.LoadingLevel == Level.World)
            {
                // The level data here still describes the level just played. A null value skips
                // the end-panel closing entirely.
                LevelData data = GameManager.Instance.CurrentLevelData;
                if (data != null)
                {
                    if (data.LevelType == LevelType.Wanted)
                    {
                        Garvibex.UI.GameUIManager.Instance.CloseWantedEndPanel();
                    }
                    //WeekBattle
                    else if (data.LevelType == LevelType.WeekBattle)
                    {
                        Garvibex.UI.GameUIManager.Instance.CloseWeekBattleEndPanel();
                    }
                    else
                    {
                        Garvibex.UI.GameUIManager.Instance.CloseGameEndPanel();
                    }
                }
            }

            // Events are hooked before the caching chain starts, so a memory warning raised during
            // it reaches MemoryWarning. The tips start only after the first cache request has
            // already been issued.
            RegisterEvent();
            StartLoadingLevel(LevelManager.Instance.LoadingLevel);
            InitLoadingTips();
        }

        void OnDestroy()
        {
            // Unhooks the handlers registered in Start. After Start's early return for Level.None
            // they were never added, and removing an absent delegate does nothing.
            UnRegisterEvent();
        }

        void RegisterEvent()
        {
            Garvibex.EventSystem.Instance.MemoryWarningHandler += MemoryWarning;
            Garvibex.EventSystem.Instance.DestroyLoadingSceneHandler += DestroyLoadingScene;
        }

        void UnRegisterEvent()
        {
            // The null check covers the case where the event system instance no longer exists when
            // this object is destroyed.
            if (Garvibex.EventSystem.Instance != null)
            {
                Garvibex.EventSystem.Instance.MemoryWarningHandler -= MemoryWarning;
                Garvibex.EventSystem.Instance.DestroyLoadingSceneHandler -= DestroyLoadingScene;
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Until the scene load is requested, the slider follows completed steps. For example,
            // 10 assets and 2 panels give a step of 1/14, so after 7 steps the bar reads 0.5.
            if (!m_StartLoadingScene)
            {
                float newValue = m_LoadingIndex * m_LoadingPercentStep;
                m_LoadingProgress.value = newValue;
                // Past 30% the icon appears at zero scale and grows linearly between 30% and 40%.
                // At 40% or more it is attached to the slider handle at full size so it moves with
                // the bar.
                if (newValue > 0.3f)
                {
                    if (!m_LoadingMoli.gameObject.activeSelf)
                    {
                        m_LoadingMoli.gameObject.SetActive(true);
                        m_LoadingMoli.localScale = Vector3.zero;
                    }

                    if (newValue < 0.4f)
                    {
                        // Maps the 0.3 to 0.4 band onto a scale of 0 to 1; a value of 0.35 gives
                        // 0.5.
                        float scaleValue = (newValue - 0.3f) * 10;
                        m_LoadingMoli.localScale = new Vector3(scaleValue, scaleValue);
                    }
                    else if (m_LoadingMoli.localScale.x < 1)
                    {
                        // SetParent keeps the icon's world position. Because this block sets the
                        // scale to one, the scale check lets it run only once.
                        m_LoadingMoli.SetParent(m_LoadingProgress.handleRect, true);
                        m_LoadingMoli.localScale = Vector3.one;
                        // After reparenting, the icon's local x relative to the handle is clamped
                        // so it is not below -220.
                        if (m_LoadingMoli.localPosition.x < -220)
                        {
                            m_LoadingMoli.localPosition = new Vector3(-220, m_LoadingMoli.localPosition.y, m_LoadingMoli.localPosition.z);
                        }
                    }
                }
            }
            else
            {
                // Final state after EndLoadingCache: the bar shows full while LevelManager loads
                // the scene.
                m_LoadingProgress.value = 1;
            }
        }

        void MemoryWarning(object obj, System.EventArgs arg)
        {
            // Jumps the step counter to the total of assets plus panels. The next LoadAsset finds
            // the index past m_CacheList and moves on, and the UI loop stops after caching at most
            // one more panel, so the remaining preloads are skipped and the bar leaps forward.
            m_LoadingIndex = m_CacheList.Count + m_UICacheList.Count;
        }

        /// <summary>
        ///开始缓存场景资源 
        /// </summary>
        /// <param name="level"></param>
        void StartLoadingLevel(Level level)
        {
            // AllBattleCache mode drops every cached asset before the new level, while other modes
            // keep what is still needed. In that mode, world loads also skip the UI panel
            // preloading below.
            if (AssetManager.Instance.CacheType == AssetManager.AssetCacheType.AllBattleCache)
            {
                AssetManager.Instance.ClearAsset();
            }
            else
            { 
                AssetManager.Instance.ClearNotNeedAsset();
            }

            // Both collections are rebuilt from scratch for the level being loaded.
            m_Pancache.Clear();
            m_CacheList.Clear();

            m_CacheData = LevelCacheDataManager.Instance.GetCacheList(level);
            m_SpriteCacheList = LevelCacheDataManager.Instance.GetSpriteCacheList(level);

            // The level's base list enters the queue directly with count 1, ahead of everything
            // the Add helpers append later.
            for (int i = 0; i < m_CacheData.Count; i++)
            {
                CacheData data = new CacheData();

                data.Cache = m_CacheData[i];
                data.Count = 1;

                m_CacheList.Add(data);
            }

            // Battle loads gather level, team, enemy and board assets. World loads refresh the new
            // marks first and then gather team models, the next level's preview and UI panels.
            if (level == Level.Battle)
            {
                AddCacheByLevel();
            }
            else if (level == Level.World)
            {
                Garvibex.UI.GameUIManager.Instance.RefreshAllNewMask();

                AddOnBattleMatesModel();
                if (AssetManager.Instance.CacheType != AssetManager.AssetCacheType.AllBattleCache)
                {
                    AddUICache();
                }
            }

            // Tutorial assets are checked for every level type, but the helper only adds anything
            // for Battle.
            AddTutorialCache();
            m_LoadingIndex = 0;
            m_LoadingPanIndex = 0;
            // With 20 assets and 3 panels the step is 1/25, so the bar peaks at 23/25 = 0.92
            // before m_StartLoadingScene sets it to 1. The pooled prefab phase does not move the
            // bar.
            int allCacheCount = m_CacheList.Count + m_UICacheList.Count + 2;
            m_LoadingPercentStep = 1f / allCacheCount;

            // Starts the sequential chain; each later step is triggered by the previous one's
            // callback.
            LoadAsset();
        }

        void LoadAsset()
        {
            // Once the queue is exhausted, or skipped by MemoryWarning, the UI and sprite phase
            // begins.
            if (m_LoadingIndex >= m_CacheList.Count)
            {
                StartCoroutine(LoadingUIAndSprite());
                return;
            }

            // Only one request is in flight at a time. The chain continues only when AssetManager
            // calls LoadAssetCallBack, which advances the index and re-enters here.
            CacheData data = m_CacheList[m_LoadingIndex];
            AssetManager.Instance.CacheGameObject(data.Cache, data.Count, LoadAssetCallBack);
        }

        IEnumerator LoadingUIAndSprite()
        {
            // All collected sprite names go in one call, before any panel is cached.
            SpriteUtility.CacheSprite(m_SpriteCacheList);

            // The 0.2 second pauses spread the panel caching across several frames.
            yield return new WaitForSeconds(0.2f);

            for (int i = 0; i < m_UICacheList.Count; i++)
            {
                Garvibex.UI.GameUIManager.Instance.CacheUI(m_UICacheList[i]);
                // Each panel advances the shared counter. The bound check lets MemoryWarning's
                // jump end this loop early.
                m_LoadingIndex++;
                if (m_LoadingIndex >= m_CacheList.Count + m_UICacheList.Count)
                {
                    break;
                }
                yield return new WaitForSeconds(0.2f);
            }

            // Waits for the end of the frame before the pooled prefab phase starts.
            yield return new WaitForEndOfFrame();

            LoadingPanList();
        }

        void LoadingPanList()
        {

            

            // Only battles use the pooled prefabs collected in m_Pancache; other levels go
            // straight to the scene switch.
            if (LevelManager.Instance.LoadingLevel == Level.Battle)
            {
                LevelData levelData = GameManager.Instance.CurrentLevelData;
                // Week battles cap each pool at PANWIDTH * PANHEIGHT instances, even though
                // AddCacheByLevel may have summed counts over a board up to twice that tall.
                if (levelData.LevelType == LevelType.WeekBattle)
                {
                    int localMaxPanCount = CoreDefine.PANWIDTH * CoreDefine.PANHEIGHT;
                    foreach (KeyValuePair<string, int> it in m_Pancache)
                    {
                        AssetManager.Instance.CacheGameObject(it.Key, Mathf.Min(it.Value, localMaxPanCount), LoadPanListCallBack);
                    }
                }
                else
                {
                    // Every request is issued at once. LoadPanListCallBack counts the completions
                    // instead of chaining them.
                    foreach (KeyValuePair<string, int> it in m_Pancache)
                    {
                        AssetManager.Instance.CacheGameObject(it.Key, it.Value, LoadPanListCallBack);
                    }
                }
            }
            else
            {
                StartCoroutine(EndLoadingCache());
            }
        }

        void LoadPanListCallBack()
        {
            // The scene switch starts when the number of callbacks reaches the number of
            // dictionary entries, since one request was issued per entry.
            m_LoadingPanIndex++;
            if (m_LoadingPanIndex >= m_Pancache.Count)
            {
                StartCoroutine(EndLoadingCache());
            }
        }

        void LoadAssetCallBack()
        {
            // Moves past the entry just cached and requests the next one.
            m_LoadingIndex++;
            LoadAsset();
        }

        IEnumerator EndLoadingCache()
        {
            // Defers the save and the scene switch to the end of the current frame.
            yield return new WaitForEndOfFrame();
            // The backup save is skipped only when entering a non-world level on the player's
            // first run. Every other load saves and then waits one more frame.
            if (LevelManager.Instance.LoadingLevel != Level.World && UserDataManager.Instance.IsPlayerFirstInGame)
            {

            }
            else
            {
                UserDataManager.Instance.SaveBackUp();
                yield return new WaitForEndOfFrame();
            }

            // Set before LoadLevel so that Update shows a full bar from this point on.
            m_StartLoadingScene = true;
            // A target of None or Loading falls back to the world; otherwise the requested level
            // loads. Either way LoadingSceneEnd is passed as the completion callback.
            if (LevelManager.Instance.LoadingLevel == Level.None || LevelManager.Instance.LoadingLevel == Level.Loading)
            {
                LevelManager.Instance.LoadLevel(Level.World, LoadingSceneEnd);
            }
            else
            {
                LevelManager.Instance.LoadLevel(LevelManager.Instance.LoadingLevel, LoadingSceneEnd);
            }
        }

        void LoadingSceneEnd()
        {
            
            // Stops the tip rotation and any caching coroutine still running once LevelManager
            // calls back.
            StopAllCoroutines();
            // In battle the loader is destroyed after 0.2 seconds unless GameManager.FirstInPan is
            // set. In that case it stays, and DestroyLoadingScene is the handler shown here that
            // removes it. Other levels destroy it two frames later.
            if (LevelManager.Instance.CurrentLevel == Level.Battle)
            {
                if (!GameManager.Instance.FirstInPan)
                {
                    UnityTimer.Instance.StartTimer(0.2f, () =>
                    {
                        Destroy(gameObject);
                    });
                }
            }
            else
            {
                UnityTimer.Instance.WaitForFrame(2, () =>
                {
                    Destroy(gameObject);
                }
                );
            }
        }

        /// <summary>
        /// Event-driven removal. It also covers the FirstInPan battle case, where LoadingSceneEnd
        /// leaves the object alive.
        /// </summary>
        void DestroyLoadingScene(object obj, System.EventArgs arg)
        {
            Destroy(gameObject);
        }

        void AddCacheByLevel()
        {
            // Gathers the battle's needs from the current level data: the land, the team, the
            // enemies, the limit-type effect, and the reward and end panels. The board's tiles,
            // blocks, buffs and effects follow, with counts sized to the board.
            LevelData data = GameManager.Instance.CurrentLevelData;
            if (data != null)
            {
                AddCache(data.LevelLand);
                AddCacheByMates();
                AddCacheByEnemies(data);
                if (data.LimitType == LimitType.time)
                {
                    AddCache("FX_Timebegin");
                }
                else
                {
                    AddCache("FX_Tool_AddMoveHit");
                }
                //变怪
                if ((GameUtility.GetLevelByLevelId(data.Id) == 1 && !UserDataManager.Instance.UserInfoData.HadGetPassLevel1Reward) || data.LevelType == LevelType.High)
                {
                    // Reward panels are cached for level number 1 while its pass reward is still
                    // unclaimed, and for every High level.
                    AddUIToCacheList(Garvibex.UI.UIPanelType.RandomRewardPanel);
                    AddUIToCacheList(Garvibex.UI.UIPanelType.GetRewardPanel);
                }

                // Caches the end panel that matches the level type. These are the same panels
                // Start closes on the way back to the world.
                if (data.LevelType == LevelType.Wanted)
                {
                    AddUIToCacheList(Garvibex.UI.UIPanelType.WantedEndPanel);
                }
                //WeekBattle
                else if (data.LevelType == LevelType.WeekBattle)
                {
                    AddUIToCacheList(Garvibex.UI.UIPanelType.WeekBattleEndPanel);
                }
                else
                {
                    AddUIToCacheList(Garvibex.UI.UIPanelType.GameEndPanel);
                }

                if (data.MaxMoleCount > 0)
                {
                    // The mole appear effect is queued only when the level allows at least one
                    // mole.
                    AddCache("FX_MoleNormal_Grassappear");
                }
            }

            AddEnvelopsCache();

            LevelPanData pandata = LevelPanDataManager.Instance.GetData(data.LevelPanID);
            if (pandata != null)
            {
                List<List<int>> config = pandata.PanConfig;

                // Width stays at PANWIDTH. Only the height changes for week battles.
                int width = CoreDefine.PANWIDTH;
                int height = CoreDefine.PANHEIGHT;

                bool isWeekBattle = (data.LevelType == LevelType.WeekBattle);
                if (isWeekBattle)
                {
                    // For example, if PANHEIGHT is 9 and the config has 14 rows, 14 rows are
                    // scanned; with 20 rows, 18 are scanned.
                    height = Mathf.Min(2*height, config.Count);
                }

                // maxPanCount starts from the standard grid size whatever the week battle height,
                // and loses one per skipped tile. It sizes the block, score and clear-effect pools
                // below, while panCount sizes the background pools.
                int maxPanCount = CoreDefine.PANWIDTH * CoreDefine.PANHEIGHT;
                int panCount = width * height;

                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        //禁用的不加载
                        if (config[i][j] == 160004 || config[i][j] == 160010)
                        {
                            // Each skipped cell also shrinks every pool size derived from
                            // maxPanCount.
                            maxPanCount--;
                            continue;
                        }
                        // Every other cell adds one use of its tile type, and the counts
                        // accumulate in m_Pancache.
                        AddCacheByPanBlockData(config[i][j], 1);
                    }
                }

                // Transporters are gathered only outside week battles. Each grid entry that
                // IsTransporter accepts adds one in-prefab or out-prefab.
                if (data.LevelType != LevelType.WeekBattle)
                {

                    List<List<int>> transporterConfig = pandata.TransporterConfig;
                    if (transporterConfig != null && transporterConfig.Count > 0)
                    {
                        for (int i = 0; i < transporterConfig.Count; i++)
                        {
                            for (int j = 0; j < transporterConfig[i].Count; j++)
                            {
                                if (CoreDefine.IsTransporter((TransporterType)transporterConfig[i][j]))
                                {
                                    AddCacheByTransporterData(transporterConfig[i][j], 1);
                                }
                            }
                        }
                    }
                }
                // Background pools get half the scanned cells, truncated, plus four; a 9 by 9
                // board gives 40 + 4 = 44 of each.
                int maxEffCount = (int)(panCount * 0.5f) + 4;
                AddPanCacheToDic("Pre_PanBlock_BG_0", maxEffCount);
                AddPanCacheToDic("Pre_PanBlock_BG_1", maxEffCount);


                // ------ varable blocks ----------

                int blockCacheCount = (int)(maxPanCount * 0.45f);
                // The six ids from 140001 each get 45% of the usable cells, and ids 140007 to
                // 140030 get a quarter of that. With 78 usable cells that is 35 and 8.
                // AddCacheByBlockData drops a zero count, so boards with fewer than 9 usable cells
                // skip the second range.
                int begIdx = 140001, endIdx = 140006;
                for (int k = begIdx; k <= endIdx; ++k)
                    AddCacheByBlockData(k, blockCacheCount);
                begIdx = endIdx + 1;
                endIdx = 140030;
                for (int k = begIdx; k <= endIdx; ++k)
                    AddCacheByBlockData(k, blockCacheCount / 4);

                // Id 140049 gets a fixed five instances, whatever the board size.
                AddCacheByBlockData(140049, 5);

                // Sized to the usable cells minus five. A result of zero or less is ignored by
                // AddPanCacheToDic.
                AddPanCacheToDic("FX_five_exp", maxPanCount - 5);
                AddPanCacheToDic("FX_5xiaoTrail", maxPanCount - 5);

                //================= special blocks ===============

                List<List<int>> blockConfig = pandata.BlockConfig;
                // Scans placed blocks over the same height as the tile scan. Ids above 140049 add
                // three instances per cell, so a block placed on four cells adds twelve.
                for (int i = 0; i < height; ++i)
                {
                    for (int j = 0; j < CoreDefine.PANWIDTH; ++j)
                    {
                        //图宝石
                        if (blockConfig[i][j] > 140049)
                        {
                            // Id 140092 pulls in the whole crystal group through
                            // AddRandomCrystalCache rather than just itself.
                            if (blockConfig[i][j] == 140092)
                            {
                                AddRandomCrystalCache(1);
                            }
                            else
                            {
                                AddCacheByBlockData(blockConfig[i][j], 3);
                            }
                        }
                    }
                }
           
                List<List<int>> buffConfig = pandata.BuffConfig;
                // Every cell's buff id adds one use. Ids without BlockBuffData add nothing.
                for (int i = 0; i < height; ++i)
                {
                    for (int j = 0; j < CoreDefine.PANWIDTH; ++j)
                    {
                        AddCacheByBlockBuffData(buffConfig[i][j], 1);
                    }
                }

                Dictionary<int, int> specialBlocks = pandata.SpecialBlocks;
                // Each special block entry adds its value to the SpecialBlockWrapper pool, and a
                // positive value also queues the Block_Bear sprite.
                foreach (KeyValuePair<int, int> it in specialBlocks)
	            {
                    AddPanCacheToDic("SpecialBlockWrapper", it.Value);
                    if (it.Value > 0)
                        AddSpriteCache("Block_Bear");
	            }

                // Extra blocks, collect blocks and collect spots apply only outside week battles.
                // Extra blocks are scanned over the standard PANHEIGHT rows.
                if (!isWeekBattle)
                {
                    List<List<int>> extraBlocks = pandata.ExtraBlocks;
                    for (int i = 0; i < CoreDefine.PANHEIGHT; ++i)
                    {
                        for (int j = 0; j < CoreDefine.PANWIDTH; ++j)
                        {
                            // Cells whose id has no BlockExtraData add nothing; the rest add one
                            // instance of their prefab.
                            BlockExtraData extraData = BlockExtraDataManager.Instance.GetData(extraBlocks[i][j]);
                            if (extraData != null)
                            {
                                AddPanCacheToDic(extraData.Prefab);
                            }
                        }
                    }

                    Dictionary<int, List<int>> collects = pandata.CollectBlocks;
                    foreach (KeyValuePair<int, List<int>> it in collects)
                    {
                        // Only entries with exactly two values are used. The second value is the
                        // instance count for the block id given as the key.
                        if (it.Value.Count == 2)
                        {
                            AddCacheByBlockData(it.Key, it.Value[1]);
                        }
                    }

                    // One effect per collect spot. An empty list gives zero, which
                    // AddPanCacheToDic ignores.
                    int count = pandata.CollectSpots.Count;
                    AddPanCacheToDic("FX_Frisbee_Collectspot", count);
                }

                // Only the fly effect matching the limit type is pooled.
                if (data.LimitType == LimitType.time)
                {
                    AddPanCacheToDic("FX_AddTimeFly");
                }
                else if (data.LimitType == LimitType.move)
                {
                    AddPanCacheToDic("FX_AddMoveFly");
                }
                //得分
                AddPanCacheToDic("FX_Score", maxPanCount);
                //特效缓存
                AddPanCacheToDic("FX_FlyToPan", 20);
                AddPanCacheToDic("FX_Switch", 2);
                AddPanCacheToDic("FX_ProperItem_Fly", 2);
                // The elimination count displays for the six basic block ids, four each, go to the
                // sequential queue, not to the pool dictionary.
                for (int i = 140001; i <= 140006; i++)
                { 
                    string name =  string.Format("Battle_EliminateCount_{0}",  i);
                    AddCache(name, 4);
                }
                // AddCache keeps the first count for a name, so these counts hold only if the
                // names were not queued earlier.
                AddCache("Battle_DamageShow", 6);
                AddCache("Battle_HpShow", 5);
            }
        }

        /// <summary>
        /// Queues one of each of the nineteen Image_ prefabs named by side combinations. These are
        /// requested for every battle load.
        /// </summary>
        void AddEnvelopsCache()
        {
            AddCache("Image_CornerLD");
            AddCache("Image_CornerLU");
            AddCache("Image_CornerRD");
            AddCache("Image_CornerRU");
            AddCache("Image_D");
            AddCache("Image_DU");
            AddCache("Image_L");
            AddCache("Image_LD");
            AddCache("Image_LDU");
            AddCache("Image_LR");
            AddCache("Image_LRD");
            AddCache("Image_LRDU");
            AddCache("Image_LRU");
            AddCache("Image_LU");
            AddCache("Image_R");
            AddCache("Image_RD");
            AddCache("Image_RDU");
            AddCache("Image_RU");
            AddCache("Image_U");
        }

        /// <summary>
        /// Caches the crystal block group plus its switch effect, one each. It is called once per
        /// 140092 cell, so the counts add up per cell.
        /// </summary>
        void AddRandomCrystalCache(int count)
        {
            AddCacheByBlockData(140092, count);
            AddCacheByBlockData(140107, count);
            AddCacheByBlockData(140105, count);
            AddCacheByBlockData(140103, count);
            AddCacheByBlockData(140106, count);
            AddCacheByBlockData(140102, count);
            AddCacheByBlockData(140104, count);
            AddPanCacheToDic("FX_Crystal_Switch", 1);
        }

        /// <summary>
        /// List overload that applies the same count to every id.
        /// </summary>
        void AddCacheByBlockData(List<int> id, int count)
        {
            for (int i = 0; i < id.Count; i++)
            {
                AddCacheByBlockData(id[i], count);
            }
        }

        /// <summary>
        /// Expands one block id into its pooled prefabs and sprites. The block prefab gets 1.4
        /// times the count, truncated (5 becomes 7, 3 becomes 4), and the effects get the count
        /// itself. Unknown ids and counts of zero or less add nothing.
        /// </summary>
        void AddCacheByBlockData(int id, int count)
        {
            BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);
            if (data != null)
            {
                if (count > 0)
                {
                    AddPanCacheToDic(data.Prefab,(int)( count*1.4f));
                    // Animation and character fly/hit effects are skipped for ids that
                    // IsSkillAndNotFive accepts.
                    if (!CoreDefine.IsSkillAndNotFive(id))
                    {
                        AddPanCacheToDic(data.AniName, count);

                        AddPanCacheToDic(data.BlockFlyCharEffectData.EliNames, count);
                        AddPanCacheToDic(data.BlockHitCharEffectData.EliNames, count);
                    }

                    // The choose halo adds one instance per call, independent of count.
                    AddPanCacheToDic(data.ChooseHalo);
                    AddPanCacheToDic(data.EffectData.ExplodeName, count);
                    // Clear effects are skipped for ids that IsT accepts, while the explode effect
                    // above is kept for every id.
                    if (!CoreDefine.IsT(id))
                    {
                        AddPanCacheToDic(data.EffectData.EliNames, count);
                    }
                    AddSpriteCache(data.Name);
                    AddSpriteCache(data.FallFx);
                    AddSpriteCache(data.ChooseFX);

                    // An optional extra prefab and sprite from the block cache table, when that
                    // table has the id.
                    BlockCacheData cacheData = BlockCacheDataManager.Instance.GetData(id);
                    if (cacheData != null)
                    {
                        AddPanCacheToDic(cacheData.CachePrefab, count);
                        AddSpriteCache(cacheData.CacheSprite);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as blocks, but for buffs: the prefab and its clear, explode and
        /// fly effects at the given count, plus the buff's sprite.
        /// </summary>
        void AddCacheByBlockBuffData(int id, int count)
        {
            BlockBuffData data = BlockBuffDataManager.Instance.GetData(id);
            if (data != null)
            {
                AddPanCacheToDic(data.Prefab, count);
                AddPanCacheToDic(data.EffectData.EliNames, count);
                AddPanCacheToDic(data.EffectData.ExplodeName, count);
                AddPanCacheToDic(data.FlyEffectData.EliNames, count);
                AddPanCacheToDic(data.FlyEffectData.ExplodeName, count);

                AddSpriteCache(data.Name);
            }
        }


        void AddCacheByPanBlockData(int id, int count)
        {
            // Tile types other than 160001 add a BlockBG instance and their sprite. Type 160011
            // also pulls its roll effects, and FX_PanBlock_Roll_Roll1 is added twice, so it sums
            // to 2 per such cell.
            PanBlockData data = PanBlockDataManager.Instance.GetData(id);
            if (data != null)
            {
                if (data.Id != 160001)
                {
                    AddPanCacheToDic("BlockBG");
                    AddSpriteCache(data.Name);
                }
                if (data.Id == 160011)
                {
                    AddPanCacheToDic("FX_PanBlock_Roll_Tips_Green");
                    AddPanCacheToDic("FX_PanBlock_Roll_Tips_Red");
                    AddPanCacheToDic("FX_PanBlock_Roll_Tips_Yellow");
                    AddPanCacheToDic("FX_PanBlock_Roll_Roll1");
                    AddPanCacheToDic("FX_PanBlock_Roll_Roll1");
                    AddSpriteCache("PanBlock_RollPan");
                }
                AddPanCacheToDic(data.EffectData.EliNames, count);
                AddPanCacheToDic(data.EffectData.ExplodeName, count);
            }
        }

        void AddCacheByTransporterData(int id, int count)
        {
            // In-transporters and out-transporters map to separate prefabs. Ids that are neither
            // add nothing.
            if (CoreDefine.IsTransporterIn((TransporterType)id))
            {
                AddPanCacheToDic("Pre_TransIn", count);
            }
            else if (CoreDefine.IsTransporterOut((TransporterType)id))
            {
                AddPanCacheToDic("Pre_TransOut", count);
            }
        }

        /// <summary>
        /// For each team member this caches the character, its normal and weapon skills, its
        /// CharacterSkill_ prefab and its equipment, then the hero. The demo level uses its own
        /// team and hero.
        /// </summary>
        void AddCacheByMates()
        {
            List<GameCharacterData> mateDatas = new List<GameCharacterData>();
            if (GameManager.Instance.CurrentLevel == GameUtility.DemoLevelID)
            {
                mateDatas = UserDataManager.Instance.UserCharacterData.GetDemoLevelOnBattleCharacter();
            }
            else
            {
                mateDatas = UserDataManager.Instance.UserCharacterData.GetAllOnBattleCharacter();
            }
            for (int i = 0; i < mateDatas.Count; i++)
            {
                AddCacheByOnePlayer((int)mateDatas[i].DataId);
                AddCacheBySkill(mateDatas[i].Data.NormalSkill);
                AddCacheBySkill(mateDatas[i].GetWeaponSkillId());
                AddCacheBySkill(mateDatas[i].GetWeaponAtkSkillId());
                AddCache(string.Format("CharacterSkill_{0}",mateDatas[i].DataId));
                CacheEquip(mateDatas[i]);
            }

            AddHeroCache();
        }

        void AddCacheByEnemies(LevelData data)
        {
            // Wanted levels cache every listed enemy; other levels cache the single Enemy id.
            if (data.LevelType == LevelType.Wanted)
            {
                for (int i = 0; i < data.WantedEnemyList.Count; i++)
                {
                    AddCacheByOnePlayer(data.WantedEnemyList[i].CharacterId);
                }
            }
            else
            {
                AddCacheByOnePlayer(data.Enemy);
            }
            //魔力值显示
            Particle fx1 = ParticleFactory.CreatParticle(40036,transform);
            // Both particles are created through ParticleFactory with this object's transform,
            // outside the sequential queue and the pool dictionary.
            Particle fx2 = ParticleFactory.CreatParticle(40037, transform);
        }

        /// <summary>
        /// A hero with a weapon caches its model name and its CharacterSkill_ prefab. A hero
        /// without one caches the model name with _NW appended. Skills, equipment, active skills
        /// and passive skills follow.
        /// </summary>
        void AddHeroCache()
        {
            HeroData data = null;
            if (GameManager.Instance.CurrentLevel == GameUtility.DemoLevelID)
            {
                data = UserDataManager.Instance.UserCharacterData.GetDemoHero();
            }
            else
            {
                data = UserDataManager.Instance.UserCharacterData.HeroData;
            }
            // Without character data for the hero, nothing is added.
            if (data.Data != null)
            {
                CharModelData model = CharModelDataManager.Instance.GetData(data.Data.ModelId);
                if (model != null)
                {
                    if (data.GetWeaponData() != null)
                    {
                        AddCache(model.ModelName);
                        AddCache(string.Format("CharacterSkill_{0}", data.DataId));
                    }
                    else 
                    {
                        AddCache(model.ModelName + "_NW");
                    }
                }

                AddCacheBySkill(data.Data.NormalSkill);
                AddCacheBySkill(data.GetWeaponSkillId());
                AddCacheBySkill(data.GetWeaponAtkSkillId());
                CacheEquip(data);

                for (int i = 0; i < data.Data.ActiveSkill.Count; i++)
                {
                    AddCacheBySkill(data.Data.ActiveSkill[i]);
                }
                for (int i = 0; i < data.Data.PassiveSkill.Count; i++)
                {
                    AddCacheBySkill(data.Data.PassiveSkill[i]);
                }
            }
        }


        /// <summary>
        /// Caches a character's model and every skill it lists. Unknown ids add nothing.
        /// </summary>
        void AddCacheByOnePlayer(int charid)
        {
            CharacterData charData = CharacterDataManager.Instance.GetData(charid);
            if (charData != null)
            {
                CharModelData model = CharModelDataManager.Instance.GetData(charData.ModelId);
                if (model != null)
                {
                    AddCache(model.ModelName);
                }
                AddCacheBySkill(charData.NormalSkill);
                for (int i = 0; i < charData.ActiveSkill.Count; i++)
                {
                    AddCacheBySkill(charData.ActiveSkill[i]);
                }
                for (int i = 0; i < charData.PassiveSkill.Count; i++)
                {
                    AddCacheBySkill(charData.PassiveSkill[i]);
                }
            }
        }

        /// <summary>
        /// Each skill adds the particles of its action stages and its bullet. Block-type skills
        /// also pull the block and buff they convert to, five each, and a profile pool sized by the
        /// target area.
        /// </summary>
        void AddCacheBySkill(int skillid)
        {
            SkillData skill = SkillDataManager.Instance.GetData(skillid);
            if (skill != null)
            {
                AddCacheByParticle(skill.SkillAction.PreParticle);
                AddCacheByParticle(skill.SkillAction.AtkParticle);
                AddCache(skill.SkillAction.Bullet);
                AddCacheByParticle(skill.SkillAction.BulletParticle);
                AddCacheByParticle(skill.SkillAction.AoeParticle);
                AddCacheByParticle(skill.SkillAction.HiterParticle);

                if (skill.Type == SkillType.Block)
                {
                    BlockSkillData blockSkillData = BlockSkillDataManager.Instance.GetData(skill.TypeArg1);
                    if (blockSkillData != null)
                    {
                        AddCacheByBlockData(blockSkillData.ToType, 5);

                        AddCache(blockSkillData.FlyName, 5);
                        AddCache(blockSkillData.FlyEndEffect, 5);

                        AddCacheByBlockBuffData(blockSkillData.ToBuffType, 5);
                        // A 3 by 2 target area gives 6 instances. An empty area still gets 1
                        // because of Mathf.Max.
                        int count = blockSkillData.ToTargetArg2.width * blockSkillData.ToTargetArg2.height;
                        AddPanCacheToDic(blockSkillData.ProfileName, Mathf.Max(1, count));
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a particle id to its name and queues it once; unknown ids add nothing.
        /// </summary>
        void AddCacheByParticle(int particleid)
        {
            ParticleData particle = ParticleDataManager.Instance.GetData(particleid);
            if (particle != null)
            {
                AddCache(particle.ParticleName);
            }
        }

        /// <summary>
        /// Collects what the world screen shows: team and hero models, skill-type sprites,
        /// equipment, and the panels and icons for the level the player plays next.
        /// </summary>
        void AddOnBattleMatesModel()
        {
            //上阵队伍
            List<GameCharacterData> mateDatas = UserDataManager.Instance.UserCharacterData.GetAllOnBattleCharacter();

            // Before the StartGame tutorial is finished on the first level, character 60003 is
            // added to the team list as well.
            if (UserDataManager.Instance.UserLevelData.CurrentLevelIndex == 0 && !UserDataManager.Instance.UserInfoData.IsTutorialComplete(Garvibex.UI.TutorialType.StartGame))
            {
                mateDatas.Add(new GameCharacterData(60003));
            }
            // One AvatarRender per team member plus one more, counted after the possible tutorial
            // addition.
            AddCache("AvatarRender", mateDatas.Count + 1);
            for (int i = 0; i < mateDatas.Count; i++)
            {
                CharModelData model = CharModelDataManager.Instance.GetData(mateDatas[i].Data.ModelId);
                if (model != null)
                {
                    AddCache(model.ModelName);
                }
                CacheBlockTypeSprite(mateDatas[i].GetWeaponBlockType());
                CacheEquip(mateDatas[i]);
            }
            //主角
            HeroData hero = UserDataManager.Instance.UserCharacterData.HeroData;
            // The hero with a weapon uses the plain model name; without one, the name with _NW
            // appended.
            if (hero.Data != null)
            {
                CharModelData model = CharModelDataManager.Instance.GetData(hero.Data.ModelId);
                if (model != null)
                {
                    if (hero.GetWeaponData() != null)
                    {
                        AddCache(model.ModelName);
                    }
                    else
                    {
                        AddCache(model.ModelName + "_NW");
                    }
                }

                List<BlockType> heroBlockTypes = hero.AllBlockType;
                for (int i = 0; i < heroBlockTypes.Count; i++)
                {
                    CacheBlockTypeSprite(heroBlockTypes[i]);
                }
                CacheEquip(hero);
            }
            LevelData levelData = null;
            // The preview is level 150001 when CurrentLevel is 0, the next level when the player
            // is not at the maximum, and the current level otherwise.
            if (UserDataManager.Instance.UserLevelData.CurrentLevel == 0)
            {
                levelData = LevelDataManager.Instance.GetData(150001);
            }
            else if (!UserDataManager.Instance.UserLevelData.IsCurrentMaxLevel())
            {
                levelData = LevelDataManager.Instance.GetData(
                    (int)UserDataManager.Instance.UserLevelData.CurrentLevel + 1);
            }
            else
            {
                levelData = LevelDataManager.Instance.GetData(
                    (int)UserDataManager.Instance.UserLevelData.CurrentLevel);
            }

            if (levelData != null)
            {
                AddUIToCacheList(Garvibex.UI.UIPanelType.LevelPanel);
                SpriteUtility.GetPortrait(UserDataManager.Instance.UserInfoData.IconIndex);
                // Normal levels need only their icon. High levels also need every level in the
                // same pool: each enemy model, and each reward's icon together with its piece or
                // plain frame sprites.
                if (levelData.LevelType == LevelType.Normal)
                {
                    AddSpriteCache(levelData.LevelIcon);

                }
                else if (levelData.LevelType == LevelType.High)
                {
                    AddUIToCacheList(Garvibex.UI.UIPanelType.HighLevelPanel);

                    List<int> levelsInPool = LevelDataManager.Instance.GetAllHighLevelByPool(levelData.LevelPool);

                    for (int i = 0; i < levelsInPool.Count; i++)
                    {
                        LevelData l = LevelDataManager.Instance.GetData(levelsInPool[i]);
                        if (l != null)
                        {
                            CharacterData charData = CharacterDataManager.Instance.GetData(l.Enemy);
                            if (charData != null)
                            {
                                //缓存变怪形象
                                var model = CharModelDataManager.Instance.GetData(charData.ModelId);
                                if (model != null)
                                {
                                    AddCache(model.ModelName);
                                }
                            }

                            //缓存奖励物品图标
                            List<UserItemData> rewards = HighLevelRewardDataManager.Instance.GetAllRewardByLevel(l.Id);
                            for (int k = 0; k < rewards.Count; k++)
                            {
                                AddSpriteCache(rewards[k].Data.ItemIcon);
                                if (rewards[k].Data.ItemType == ItemType.Piece)
                                {
                                    AddSpriteCache("icon_PieceBg0");
                                    AddSpriteCache("icon_PieceFrame0");
                                }
                                else
                                {
                                    AddSpriteCache("icon_Bg1");
                                    AddSpriteCache("icon_Frame2");
                                }

                            }

                        }
                    }
                }
                // The energy panel is queued only when the current energy is below the preview
                // level's cost.
                if ((int)UserDataManager.Instance.UserCurrencyData.Energy < levelData.LevelCost)
                {
                    AddUIToCacheList(Garvibex.UI.UIPanelType.EnergyPanel);
                }
            }
        }

        /// <summary>
        /// Each equipment id found in AvatarItemData adds its object name to the queue; unknown ids
        /// add nothing.
        /// </summary>
        void CacheEquip(GameCharacterData data)
        {
            List<int> avaters = data.EquipmentInfo();
            for (int i = 0; i < avaters.Count; i++)
            {
                AvatarItemData avater = AvatarItemDataManager.Instance.GetData(avaters[i]);
                if (avater != null)
                {
                    AddCache(avater.ItemObjectName);
                }
            }
        }

        void CacheBlockTypeSprite(BlockType type)
        {
            // BlockType.one has no sprite. Other types map to SkillShow_ plus the enum's integer
            // value, so a value of 3 gives SkillShow_3.
            if (type != BlockType.one)
            {
                string name = string.Format("SkillShow_{0}", (int)type);
                AddSpriteCache(name);
            }
        }

        void AddUICache()
        {
            // Panels are chosen from the new-mark flags when the level index is past 3, and from
            // unfinished tutorials at indices 0, 1, 6 and 10. RefreshAllNewMask runs before this
            // in StartLoadingLevel.
            int cacheIndex = UserDataManager.Instance.UserLevelData.CurrentLevelIndex;

            if (cacheIndex > 3)
            {
                if (Garvibex.UI.GameUIManager.Instance.GetIsNewMask(Garvibex.UI.NewMaskType.Sign) ||
                    Garvibex.UI.GameUIManager.Instance.GetIsNewMask(Garvibex.UI.NewMaskType.SevenDayReward))
                {
                    AddUIToCacheList(Garvibex.UI.UIPanelType.ActivePanel);
                }

                if (Garvibex.UI.GameUIManager.Instance.GetIsNewMask(Garvibex.UI.NewMaskType.WorldTree))
                {
                    AddUIToCacheList(Garvibex.UI.UIPanelType.WorldTreePanel);
                }

                AddUIToCacheList(Garvibex.UI.UIPanelType.CharacterSystemPanel);

                AddUIToCacheList(Garvibex.UI.UIPanelType.LvUpSystemPanel);

                if (Garvibex.UI.GameUIManager.Instance.GetIsNewMask(Garvibex.UI.NewMaskType.FreeCall))
                {
                    AddUIToCacheList(Garvibex.UI.UIPanelType.CallHallPanel);
                    AddUIToCacheList(Garvibex.UI.UIPanelType.CallStorePanel);
                }
                if (Garvibex.UI.GameUIManager.Instance.GetIsNewMask(Garvibex.UI.NewMaskType.StarQuest))
                {
                    AddUIToCacheList(Garvibex.UI.UIPanelType.StarQuestPanel);
                }

                if (Garvibex.UI.GameUIManager.Instance.GetIsNewMask(Garvibex.UI.NewMaskType.WantedCanPlay))
                {
                    // The Wanted panel also pulls the enemies of one randomly chosen wanted level.
                    AddUIToCacheList(Garvibex.UI.UIPanelType.WantedPanel);
                    LevelData lv = LevelDataManager.Instance.GetSafeData(LevelDataManager.Instance.RandomWantedLevel());
                    for (int i = 0; i < lv.WantedEnemyList.Count; i++)
                    {
                        AddCacheByOnePlayer(lv.WantedEnemyList[i].CharacterId);
                    }
                }

                //weekbattle

                if (Garvibex.UI.GameUIManager.Instance.GetIsNewMask(Garvibex.UI.NewMaskType.WeekBattleCanPlay))
                {
                    AddUIToCacheList(Garvibex.UI.UIPanelType.WeekBattlePanel);
                }

                if (Garvibex.UI.GameUIManager.Instance.GetIsNewMask(Garvibex.UI.NewMaskType.DivCanCallCard))
                {
                    AddUIToCacheList(Garvibex.UI.UIPanelType.CallHallPanel);
                    AddUIToCacheList(Garvibex.UI.UIPanelType.DivinationPanel);
                }

                if (Garvibex.UI.GameUIManager.Instance.GetIsNewMask(Garvibex.UI.NewMaskType.CharStore))
                {
                    AddUIToCacheList(Garvibex.UI.UIPanelType.CharStorePanel);
                }

                if (Garvibex.UI.GameUIManager.Instance.GetIsNewMask(Garvibex.UI.NewMaskType.CompoundItem))
                {
                    AddUIToCacheList(Garvibex.UI.UIPanelType.PackagePanel);
                    AddCache("FX_compose");
                }
            }

            // Panels repeated from the block above cost nothing extra, since AddUIToCacheList
            // skips them.
            switch (cacheIndex)
            {
                case 0:
                    if (!UserDataManager.Instance.UserInfoData.IsTutorialComplete(Garvibex.UI.TutorialType.StartGame))
                    {
                        AddUIToCacheList(Garvibex.UI.UIPanelType.CallHallPanel);
                        AddUIToCacheList(Garvibex.UI.UIPanelType.CallStorePanel);
                        AddUIToCacheList(Garvibex.UI.UIPanelType.NewCharPanel);
                        AddUIToCacheList(Garvibex.UI.UIPanelType.BattleSystemPanel);
                        AddCache("CharItem");
                        AddCache("CharShow_0");
                        AddCache("CharShow_0_Effect");
                        AddSpriteCache("icon_huohu1");
                        AddSpriteCache("icon_clothes_qihong_1");
                    }
                    break;
                case 1:
                    if (!UserDataManager.Instance.UserInfoData.IsTutorialComplete(Garvibex.UI.TutorialType.EquipWeapon))
                    {
                        AddUIToCacheList(Garvibex.UI.UIPanelType.CharacterSystemPanel);
                        AddUIToCacheList(Garvibex.UI.UIPanelType.LvUpSystemPanel);
                        AddCache("Char_MoLi_xiulian");
                        AddCache("Char_MoLi_toulan");
                        AddUIToCacheList(Garvibex.UI.UIPanelType.EquipmentSystemPanel);
                        AddSpriteCache("icon_longjing");
                        AddSpriteCache("icon_PieceFrame");
                        AddSpriteCache("icon_PieceBg");
                        AddSpriteCache("Package_SelectImagePiece");
                        AddSpriteCache("icon_xunlianbaodai");
                        AddCache("FX_Charwear");
                        AddSpriteCache("icon_tiptextHadEquip");
                        AddSpriteCache("tutorial_moli_1");
                        AddCache("Avatar_BaiYu_weaponRight_moli");
                    }
                    break;
                case 6:
                    if (!UserDataManager.Instance.UserInfoData.IsTutorialComplete(Garvibex.UI.TutorialType.ChangeName))
                    {
                        AddUIToCacheList(Garvibex.UI.UIPanelType.SettingPanel);
                    }
                    break;
                case 10:
                    if (!UserDataManager.Instance.UserInfoData.IsTutorialComplete(Garvibex.UI.TutorialType.GetHonghunPiece))
                    {
                        AddUIToCacheList(Garvibex.UI.UIPanelType.PackagePanel);
                        AddUIToCacheList(Garvibex.UI.UIPanelType.CharacterSystemPanel);
                        AddUIToCacheList(Garvibex.UI.UIPanelType.EquipmentSystemPanel);

                    }
                    break;

            }
        }

        void AddTutorialCache()
        {

            Level loadingLevel = LevelManager.Instance.LoadingLevel;
            if (loadingLevel == Level.Battle)
            {
                // Looks up a tutorial that can start at the beginning of this battle; with none,
                // nothing is added.
                int levelId = GameManager.Instance.CurrentLevel;

                //缓存教程的对话预制体
                TutorialData data = TutorialDataManager.Instance.GetCanStartTutorialData(levelId, TutorialStartType.StartBattle);
                if (data != null)
                {
                    // The plot prefab is loaded directly so that its dialogue units, inactive ones
                    // included, can be read. It is cached once right away, outside the sequential
                    // queue.
                    GameObject prefab = AssetManager.Instance.Load<GameObject>(data.PlotName);

                    AssetManager.Instance.CacheGameObject(data.PlotName, 1);
                    if (prefab != null)
                    {
                        Garvibex.PlotScene.DialoguePlotUnit[] scripts = prefab.GetComponentsInChildren<Garvibex.PlotScene.DialoguePlotUnit>(true);
                        for (int i = 0; i < scripts.Length; i++)
                        {
                            // Each dialogue unit's ManualName is queued, and blank names are
                            // dropped by AddCache.
                            AddCache(scripts[i].ManualName);
                        }
                        AddCache("_BattlePlotDialogue");
                        AddCache("_PlotMask");
                    }
                }
            }
            else if (loadingLevel == Level.World)
            {

            }
        }

        void AddUIToCacheList(Garvibex.UI.UIPanelType type)
        {
            // Works as an ordered set: a panel is cached once, however many rules ask for it.
            if (!m_UICacheList.Contains(type))
            {
                m_UICacheList.Add(type);
            }
        }

        void AddCache(string filename, int count = 1)
        {
            // Names are trimmed and blank ones are ignored. A name already queued keeps its first
            // count, so AddCache("X", 4) after AddCache("X") still caches one.
            filename= filename.Trim();
            
            if (string.IsNullOrEmpty(filename))
            {
                return;
            }

            if (!m_CacheList.Exists(s => s.Cache == filename))
            {
                CacheData cache = new CacheData();
                cache.Cache = filename;
                cache.Count = count;
                m_CacheList.Add(cache);
            }
        }

        void AddPanCacheToDic(string name, int count = 1)
        {
            // Ignores blank names and counts of zero or less. Otherwise it adds the count to the
            // running total, so adding 3 then 5 gives 8.
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            if (count <= 0)
            {
                return;
            }

          

            if (m_Pancache.ContainsKey(name))
            {
                m_Pancache[name] = m_Pancache[name] + count;
            }
            else
            {
                m_Pancache[name] = count;
            }
        }

        void AddPanCacheToDic(List<string> name, int count = 1)
        {
            // A null list adds nothing; each name goes through the single-name overload with the
            // same count.
            if (name != null)
            {
                for (int i = 0; i < name.Count; i++)
                {
                    AddPanCacheToDic(name[i], count);
                }
            }
        }

        void AddSpriteCache(string name)
        {
            // Trims the name, ignores blank names and skips names already listed, keeping the
            // order of first appearance.
            name = name.Trim();
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            if (!m_SpriteCacheList.Contains(name))
            {
                m_SpriteCacheList.Add(name);
            }
        }

        void AddSpriteCache(List<string> name)
        {
            // A null list adds nothing; each name is trimmed and deduplicated by the single-name
            // overload.
            if (name != null)
            {
                for (int i = 0; i < name.Count; i++)
                {
                    AddSpriteCache(name[i]);
                }
            }
        }

        /// <summary>
        /// 随机提示显示
        /// </summary>
        void InitLoadingTips()
        {
            // Picks m_MaxTipCount random texts and one random image from the full tables, caches
            // that image's sprite, and then starts the rotation.
            m_TipTextList.Clear();
            m_TipImageDataList.Clear();
            m_TipCurrentIndex = 0;
            Dictionary<int, CSVData> allTips = TipTextDataManager.Instance.m_DataList;
            Dictionary<int, CSVData> allImageDatas = TipImageDataManager.Instance.m_DataList;
            List<int> allIds = new List<int>(allTips.Keys);
            List<int> randomIds = Garvibex.ListExtension.RandomSelectList<int>(allIds, m_MaxTipCount);
            for (int i = 0; i < randomIds.Count; i++)
            {
                TipTextData data = allTips[randomIds[i]] as TipTextData;
                m_TipTextList.Add(data.Text);
            }

            allIds = new List<int>(allImageDatas.Keys);
            // Only one image is picked, so the modulo in ShowNextTips keeps the same image every
            // round while the text changes.
            randomIds = Garvibex.ListExtension.RandomSelectList<int>(allIds, 1);
            for(int i = 0; i < randomIds.Count; ++i)
            {
                TipImageData data = allImageDatas[randomIds[i]] as TipImageData;
                m_TipImageDataList.Add(data);
                SpriteUtility.CacheSprite(data.ImageName);
            }

            StartCoroutine(ShowNextTips());
        }

        IEnumerator ShowNextTips()
        {
            // Indices are taken modulo each list size; with 3 texts, the fourth round shows the
            // first text again.
            int index = m_TipCurrentIndex % m_TipTextList.Count;
            m_TipText.text = m_TipTextList[index];

            index = m_TipCurrentIndex % m_TipImageDataList.Count;
            TipImageData imageData = m_TipImageDataList[index];
            m_TipImage.sprite = SpriteUtility.GetSprite(imageData.ImageName);
            m_TipImage.SetNativeSize();
            // The image position comes from the data only when it has exactly two values;
            // otherwise it falls back to (320, 630).
            if(imageData.ImagePos.Count == 2)
            {
                m_TipImage.transform.localPosition = new Vector3(imageData.ImagePos[0], imageData.ImagePos[1]);
            }
            else
            {
                m_TipImage.transform.localPosition = new Vector3(320, 630);
            }

            m_TipCurrentIndex++;
            // Each tip stays for 5 seconds before a fresh coroutine shows the next.
            // StopAllCoroutines in LoadingSceneEnd ends the chain.
            yield return new WaitForSeconds(5);

            StartCoroutine(ShowNextTips());
        }
    }
}
