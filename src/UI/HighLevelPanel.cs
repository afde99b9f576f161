/*
 * Shows a pair of high-level stages side by side and lets the player start or sweep one of them,
 * with the game picking which of the two at random. InitPanel loads both levels and fills the two
 * EnemyObj slots, the reward grid, the remaining-start counter and the sweep-item count, then
 * shows the panel. Starting a battle spends energy, flies an energy icon, highlights the chosen
 * slot and plays its attack before opening the level; the screen stays locked from EnergyFly until
 * RandomAnimEnd. The remaining-start count, energy cost, reward grid and buy-time checks all read
 * the first level, so m_Level1Data must be set before any button handler runs.
 */
using DG.Tweening;
using PelviRio;
using PelviRio.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Garvibex.Battle;

namespace Garvibex.UI
{
    /// <summary>
    /// Serializable so Unity can show and assign its view fields in the Inspector as part of
    /// HighLevelPanel. Each slot holds one candidate level: it renders the enemy avatar, its name
    /// and the level's strategy text, and keeps the level id and the attack duration that the
    /// selection animation uses.
    /// </summary>
    [System.Serializable]
    public class EnemyObj
    {
        public AvatarRenderImage Image;
        public Text EnemyName;
        public Text EnemyInfo;
        private int m_LevelDataId;
        private float m_AtkTime;

        public int LevelDataId { get { return m_LevelDataId; } }
        public float AtkTime { get { return m_AtkTime; } }

        public void Init(LevelData leveldata)
        {
            // The id is stored before the character lookup, so the slot still reports its level
            // when the enemy config is missing and the texts keep their previous values.
            m_LevelDataId = leveldata.Id;
            CharacterData config = CharacterDataManager.Instance.GetData(leveldata.Enemy);
            if (config != null)
            {
                Image.Init(new GameCharacterData(config.Id));
                EnemyName.text = config.Name;
                EnemyInfo.text = leveldata.LevelStrategy;

                CharModelData mconfig = CharModelDataManager.Instance.GetData(config.ModelId);
                if(mconfig != null)
                {
                    // Used as the wait after the attack animation before the level starts; when
                    // the model lookup fails, the previous value is kept (0 on first use).
                    m_AtkTime = mconfig.AttackTime;
                }
            }
        }

        public void Destroy()
        {
            // Called for both slots only after the panel's close animation has ended.
            Image.HideRender(true);
        }
    }

    public class HighLevelPanel : UIPanelBase
    {
        public Image m_PanelBg;
        public Transform m_LevelPanelUI;
        public Text m_LevelTitle;
        public Text m_LevelCost;
        public EnemyObj m_Level1EnemyObj;
        public EnemyObj m_Level2EnemyObj;
        /// <summary>
        /// Seconds the energy icon takes to travel along m_EnergyFlyPos before the selection
        /// animation starts.
        /// </summary>
        public float m_EnergyFlyTime = 0.5f;
        public UGUI_Gird m_DropGird;
        public Text m_HighLevelStartTime;
        public GameObject m_LeftArrow;
        public GameObject m_RightArrow;
        /// <summary>
        /// Anchored X of the start counter while a buy-time button is shown beside it; the next
        /// field is the X used when no buy button is shown.
        /// </summary>
        public float m_BuyTimeTextNormalPosX = 27.1f;
        public float m_BuyTimeTextNoAddButtonPosX = 43.1f;
        public Transform[] m_EnergyFlyPos;
        public Image m_EnergyImage;
        public Transform m_StartButtonEnergyImage;
        public GameObject m_SelectLevel1Anim;
        public GameObject m_SelectLevel2Anim;
        public ButtonAutoSize m_QuickPassButton;
        public RectTransform m_DropPanel;
        public Image m_BuyTimeButton;
        public Image m_BuyTimeButtonGray;
        public Text m_SweepItemCount;
        public Image m_ReplayButton;
        /// <summary>
        /// Starts left for the first level's pool: the configured limit minus the starts already
        /// used; zero or below blocks both starting and sweeping.
        /// </summary>
        private int m_CanStartTime;
        private LevelData m_Level1Data;
        private LevelData m_Level2Data;
        /// <summary>
        /// Id of the level picked by StartBattle; the selection animation reads it and it is passed
        /// to StartLevel.
        /// </summary>
        private int m_RandomLevel;

        /// <summary>
        /// While the reward grid is enabled, each arrow is hidden whenever the grid reports being
        /// at that side through IsLeft or IsRight.
        /// </summary>
        private void Update()
        {
            if (m_DropGird.enabled)
            {
                m_LeftArrow.SetActive(!m_DropGird.IsLeft);
                m_RightArrow.SetActive(!m_DropGird.IsRight);
            }
        }

        public void InitPanel(List<int> levelId)
        {
            // Exactly two level ids are required; any other count leaves the panel untouched and
            // unopened.
            if (levelId.Count == 2)
            {
                LevelData levelData1 = LevelDataManager.Instance.GetData(levelId[0]);
                LevelData levelData2 = LevelDataManager.Instance.GetData(levelId[1]);
                if (levelData1 != null && levelData2 != null)
                {
                    // Kept hidden until EnergyFly shows it for the start animation.
                    m_EnergyImage.enabled = false;
                    // Stored before the refresh calls below, because those methods read these
                    // fields.
                    m_Level1Data = levelData1;
                    m_Level2Data = levelData2;
                    m_LevelTitle.text = string.Format(GameUtility.GetString(StringType.LevelPanel_Title), GameUtility.GetLevelByLevelId(levelData1.Id));
                    m_Level1EnemyObj.Init(levelData1);
                    m_Level2EnemyObj.Init(levelData2);
                    RefershGird();
                    RefreshTime();
                    RefreshSweepItem();

                    m_SelectLevel1Anim.SetActive(false);
                    m_SelectLevel2Anim.SetActive(false);
                    // Sweeping is only offered once the first level of the pair has been passed.
                    if (Singleton<UserDataManager>.Instance.UserLevelData.IsLevelPass(m_Level1Data.Id))
                    {
                        m_QuickPassButton.SetDisable(false);
                    }
                    else
                    {
                        m_QuickPassButton.SetDisable(true);
                    }
                    // The panel opens only when both levels resolved.
                    ShowPanelDirect(UIPanelType.HighLevelPanel, false);
                }
                // Runs whenever the first level resolved, even if the second lookup failed.
                if (levelData1 != null)
                {
                    m_LevelCost.text = levelData1.LevelCost.ToString();
                }
            }
        }

        /// <summary>
        /// Releases the screen lock once the open animation has finished.
        /// </summary>
        protected override void DoSomethingAfterOpenAnim()
        {
            GameUIManager.Instance.LockScreen(false, true);
        }

        private void RefershGird()
        {
            if(m_Level1Data != null && m_Level2Data != null)
            {
                // Rewards come from the first level only; the grid is cleared before refilling,
                // and Validate runs after all items have been added.
                List<UserItemData> reward = HighLevelRewardDataManager.Instance.GetAllRewardByLevel(m_Level1Data.Id);
                m_DropGird.ClearData(true);
                for (int i = 0; i < reward.Count; i++)
                {
                    m_DropGird.AddData(new PackageItemData(reward[i], OnItemClick));
                }
                m_DropGird.Validate();
                // The arrows start out visible only if the grid is enabled; from then on, Update
                // adjusts them every frame.
                m_LeftArrow.SetActive(m_DropGird.enabled);
                m_RightArrow.SetActive(m_DropGird.enabled);
            }
        }

        private void OnItemClick(EquipItemData data)
        {
            GameUIManager.Instance.OpenItemInfo(data);
        }

        private void RefreshTime()
        {
            int totallmt = GameConfigDataManager.Instance.HighLevelCanPlayTime;
            // Example: a limit of 5 with 3 starts used gives 2 and the label "2/5"; with 5 used it
            // gives 0, and the 0 is drawn in red.
            m_CanStartTime = totallmt - Singleton<UserDataManager>.Instance.UserInfoData.GetHighLevelStartTime(m_Level1Data.LevelPool);
            if(m_CanStartTime > 0)
            {
                m_HighLevelStartTime.text = string.Format("{0}/{1}", m_CanStartTime, totallmt);
            }
            else
            {
                m_HighLevelStartTime.text = string.Format("<color=#FF3030>{0}</color>/{1}", m_CanStartTime,totallmt);
            }

            // Out of starts: the active or the grey buy button is shown, depending on whether the
            // pool's buy count is below HighLevelCanBuyTime, and the text stays at the normal X to
            // leave room for it.
            if (m_CanStartTime <= 0)
            {
                int buytimeNow = Singleton < UserDataManager >.Instance.UserInfoData.GetHighLevelBuyTime(m_Level1Data.LevelPool);
                int buytimemax = GameConfigDataManager.Instance.HighLevelCanBuyTime;
                bool canbuy = buytimeNow < buytimemax;
                m_BuyTimeButton.enabled = canbuy;
                m_BuyTimeButtonGray.enabled = !canbuy;

                m_HighLevelStartTime.rectTransform.anchoredPosition = new Vector2(m_BuyTimeTextNormalPosX, 0f);
            }
            else
            {
                // Starts remain: both buy-button images are hidden and the text moves to the
                // no-button X.
                m_BuyTimeButton.enabled = false;
                m_BuyTimeButtonGray.enabled = false;
                m_HighLevelStartTime.rectTransform.anchoredPosition = new Vector2(m_BuyTimeTextNoAddButtonPosX, 0f);
            }
        }

        private void RefreshSweepItem()
        {
            m_SweepItemCount.text = Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(GameUtility.SweepItemId).ToString();
        }

        public void OnAddSweepButtonClick()
        {
            StoreItemData data = StoreItemDataManager.Instance.GetDataByItemId(GameUtility.SweepItemId);
            if (data != null)
            {
                // RefreshSweepItem is passed as the callback so the count label updates after a
                // purchase; nothing opens when the store has no entry for the sweep item.
                GameUIManager.Instance.OpenBuyItemPanel(data, new Callback(RefreshSweepItem));
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ExitPanel();
        }

        public void OnQuickPassLevelClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // All three conditions must hold: starts left, first level passed and at least one
            // sweep item. Otherwise one message is shown, checked in that same order.
            if (m_CanStartTime > 0 && Singleton<UserDataManager>.Instance.UserLevelData.IsLevelPass(m_Level1Data.Id) && Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(GameUtility.SweepItemId) > 0)
            {
                // The item is spent and the package data saved before the level is chosen, so it
                // is consumed even when neither level gets picked.
                Singleton<UserDataManager>.Instance.UserPackageData.UseItem(GameUtility.SweepItemId);
                RefreshSweepItem();
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);

                // 0 picks the first level and 1 the second; any other result leaves tempdata null
                // and records no start.
                int random = MathUtility.GetIntRandom(2, 0);
                LevelData tempdata = null;
                if (random == 0)
                {
                    tempdata = m_Level1Data;
                }
                else if (random == 1)
                {
                    tempdata = m_Level2Data;
                }
                if (tempdata != null)
                {
                    Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.HighLevel, false);
                    // The sweep counts as a start against the chosen level's pool, so the
                    // RefreshTime call that follows lowers the counter.
                    Singleton<UserDataManager>.Instance.UserInfoData.StartHighLevel(tempdata.LevelPool);
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                    RefreshTime();
                }

                // One random reward is drawn from the chosen level; while the double-drop event is
                // active its count is doubled, for example 3 becomes 6.
                UserItemData data = HighLevelRewardDataManager.Instance.GetRandomOne(tempdata.Id);
                bool hadactive = ActiveDataManager.Instance.IsActiveOpen(ActiveType.DoubleDrop, false);
                if (hadactive && data != null)
                {
                    data.Count = (int)data.Count * 2;
                }
                Singleton<UserDataManager>.Instance.AddItem(data);
                Singleton<GameUIManager>.Instance.OpenRandomRewardPanel(data, GameUtility.GetString(StringType.HighLevel_RandomRewardText), hadactive,null);
                Singleton<GameAnalysisManager>.Instance.SendLevelSweepEvent(tempdata.Id);
            }
            else if (m_CanStartTime <= 0)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.HighLevelTimeNotEnough);
            }
            else if (!Singleton<UserDataManager>.Instance.UserLevelData.IsLevelPass(m_Level1Data.Id))
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NeedPassLevel);
            }
            else if (Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(GameUtility.SweepItemId) <= 0)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.HighLevel_NeedSweepItem);
            }
        }

        public void OnStartButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            // Energy counts as enough when it covers the first level's cost, or at any amount
            // during unlimited-energy time. The start limit is checked in both branches, and the
            // energy panel is offered only when starts remain.
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Energy >= m_Level1Data.LevelCost || Singleton<UserDataManager>.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
            {
                if (m_CanStartTime > 0)
                {
                    StartBattle();
                }
                else
                {
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.HighLevelTimeNotEnough);
                }
            }
            else
            {
                if (m_CanStartTime <= 0)
                {
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.HighLevelTimeNotEnough);
                }
                else
                {
                    // BuyEnergyCallBack retries the start once the energy panel is done.
                    Singleton<GameUIManager>.Instance.OnOpenEnergyPanel(BuyEnergyCallBack);
                }
            }
        }

        private void StartBattle()
        {
            // No energy is deducted during unlimited-energy time; otherwise the first level's cost
            // is subtracted before the random pick.
            if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
            {
                Singleton<UserDataManager>.Instance.AddEnergy(-m_Level1Data.LevelCost, true, true);
            }

            // Uses the same 0/1 mapping as the sweep; if neither value matches, no animation or
            // level starts.
            int random = MathUtility.GetIntRandom(2, 0);
            LevelData tempdata = null;
            if (random == 0)
            {
                tempdata = m_Level1Data;
            }
            else if (random == 1)
            {
                tempdata = m_Level2Data;
            }
            if (tempdata != null)
            {
                m_RandomLevel = tempdata.Id;
                EnergyFly();
            }
        }

        private void BuyEnergyCallBack()
        {
            // Rechecks current energy and remaining starts after the energy panel, so if energy is
            // still short nothing happens.
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Energy >= m_Level1Data.LevelCost && m_CanStartTime > 0)
            {
                StartBattle();
            }
        }

        public void OnBuyTimeButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Acts only when no starts are left; the buy panel receives the current and maximum
            // buy counts, the first level's pool and RefreshTime, so the counter and buttons
            // update after buying.
            if (m_CanStartTime <= 0)
            {
                int buytimeNow = Singleton < UserDataManager >.Instance.UserInfoData.GetHighLevelBuyTime(m_Level1Data.LevelPool);
                int buytimemax = GameConfigDataManager.Instance.HighLevelCanBuyTime;
                if (buytimeNow < buytimemax)
                {
                    Singleton<GameUIManager>.Instance.OpenBuyTimePanel(buytimeNow, buytimemax, m_Level1Data.LevelPool,ThisPanel, RefreshTime);
                }
                else
                {
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
                }
            }
        }

        private void EnergyFly()
        {
            // Locks input for the whole start sequence; RandomAnimEnd releases it.
            Singleton<GameUIManager>.Instance.LockScreen(true, true);
            m_EnergyImage.enabled = true;
            // Moves the icon through the m_EnergyFlyPos points over m_EnergyFlyTime seconds;
            // FlyEnd then plays a particle on the start button and begins the selection.
            TweenUtility.DoEaseMove(m_EnergyImage.transform, m_EnergyFlyPos, m_EnergyFlyTime, FlyEnd);
        }

        private void FlyEnd()
        {
            ParticleFactory.CreatParticle(40031, m_StartButtonEnergyImage);
            RandomAnim();
        }

        private void RandomAnim()
        {
            Singleton<AudioManager>.Instance.Play(AudioType.Audio_HighLevelRandom);
            // True when the first slot holds the chosen level; only that slot's highlight is
            // activated.
            bool level1showEnd = (m_Level1EnemyObj.LevelDataId == m_RandomLevel) ? true : false;
            m_SelectLevel1Anim.SetActive(level1showEnd);
            m_SelectLevel2Anim.SetActive(!level1showEnd);
            // After 2 seconds the chosen enemy attacks, and after that slot's AtkTime the panel
            // closes and the level starts.
            Singleton<UnityTimer>.Instance.StartTimer(2f, () =>
            {
                EnemyObj levelbtn = level1showEnd ? m_Level1EnemyObj : m_Level2EnemyObj;
                levelbtn.Image.TriggerAction(CharActionType.Attack);
                Singleton<UnityTimer>.Instance.StartTimer(levelbtn.AtkTime, () =>
                {
                    RandomAnimEnd();
                });
            });
        }

        private void RandomAnimEnd()
        {
            // Unlocks, closes the panel, then starts the level chosen in StartBattle.
            Singleton<GameUIManager>.Instance.LockScreen(false, true);
            ExitPanel();
            Singleton<GameUIManager>.Instance.StartLevel(m_RandomLevel);
        }

        private void ExitPanel()
        {
            ClosePanelDirect(true);
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            // The slots are cleared only after the close animation, so the avatars stay visible
            // while the panel animates out.
            m_Level1EnemyObj.Destroy();
            m_Level2EnemyObj.Destroy();
        }

        public void OnClickReplayButton()
        {
        }
    }
}
