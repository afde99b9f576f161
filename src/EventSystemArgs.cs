using System;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;
using Garvibex.UI;
using Garvibex.Core;

namespace Garvibex
{
    public class BattleAddScoreArg : EventArgs
    {
        public int Score;
    }

    public class BattleLimitArg : EventArgs
    {
        public int LimitValue;
    }

    public class BattleTurnEndArg : EventArgs
    {
        public bool IsThisTurnSwitch;
    }

    public class CollectProperArg : EventArgs
    {
        public int Id;
        public int Count;
    }

    public class EndLastBonusArg : EventArgs
    {
    }

    public class EnterEnemyMoveArg : EventArgs
    {
    }

    public class EnterLastBonusArg : EventArgs
    {
    }

    public class PlayerSkillStateArg : EventArgs
    {
        public bool IsEnd;
    }

    public class ResetGamePuzzleArg : EventArgs
    {
        public bool IsFirstReset;
    }

    public class HideWorldCameraArg : EventArgs
    {
        public bool isHide;
    }

    public class ShowMainUIArg : EventArgs
    {
        public bool isShow;
    }

    public class HideBattleCameraArg : EventArgs
    {
        public bool isshow;
    }

    public class ShowMainUIAnimArg : EventArgs
    {
        public bool IsShow;
    }

    public class BuySomethingSuccessArg : EventArgs
    {
        public string ProductId;
    }

    /// <summary>
    /// Raised by LevelManager as it leaves the level From for the level To.
    /// </summary>
    public class ChangeSceneArg : EventArgs
    {
        public Level From;
        public Level To;
    }

    public class PanelShowedArg : EventArgs
    {
        public UIPanelType type;
        public bool isShow;
    }

    public class RefreshCurrentLevelArg : EventArgs
    {
        public int Levelid;
    }

    public class RefreshGameUICameraArg : EventArgs
    {
        public Camera mainCamera;
    }

    public class TutorialEndArg : EventArgs
    {
        public int ID;
    }

    public class WantedChangeIndexArg : EventArgs
    {
        public int index;
        public bool complete;
    }

    /// <summary>
    /// The server's answer to a CDKEY check; code is a CheckCDKEYCode.
    /// </summary>
    public class CheckCDKEYArg : EventArgs
    {
        public int code;
    }

    /// <summary>
    /// The server's check of a social login's token.
    /// </summary>
    public class CheckLoginTokenArg : EventArgs
    {
        public bool checkok;
        public SocialType type;
        public string SocialUDID;
    }

    public class BlockClickArg : EventArgs
    {
        public Coordinate coord;
    }

    public class BlockSwitchArg : EventArgs
    {
        public Coordinate fromCoord;
        public Coordinate toCoord;
    }

    public class DamageToEnemyEventArg : EventArgs
    {
        public int Damage;
    }

    /// <summary>
    /// Adds count moves or seconds (type) to the level's limit; BuyAddMove when they were bought.
    /// </summary>
    public class RefreshLimitArg : EventArgs
    {
        public AddType type;
        public int count;
        public bool BuyAddMove;
    }

    /// <summary>
    /// Cleared elements by id, of one elimination.
    /// </summary>
    public class EliminateArg : EventArgs
    {
        public Dictionary<int, int> Counter;
    }

    public class EliminateCollectArg : EventArgs
    {
        public List<CoreCommand> Commands = new List<CoreCommand>();
    }

    /// <summary>
    /// A round's eliminations are over: what they add up to, whether the round was a swap and
    /// whether MoLi may use her skill.
    /// </summary>
    public class EliminateEndArg : EventArgs
    {
        public CoreEliminateInfoCommand Command;
        public bool IsSwtich;
        public bool IsMoLiCanUseSkill;
    }

    public class BattleInitArg : EventArgs
    {
        public LevelData LevelData;
        public bool IsTutorial;
        public int TutorialId;
    }
}
