// Scene data of GameplayScene that code needs (see Stage.Table).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public sealed partial class Stage
    {
        static string[] GameplayRoots => new[] { "GameplayUIReferences", "GameplayController", "MatchmakingSocketConnection", "ServerConnection",
                "GridUI+GridGeneratorV2+GridController", "TimerUI", "TimerController", "ScoreUI", "PlayersUI", "YourTurnUI", "EndTurnCounter",
                "AfkWarningUI", "OpponentLeftInfo", "GameFinishedInfo", "StartButtonController", "CancelSearchButonController", "ChatUI",
                "GameplaySound", "WowEffectsUI", "NotificationUI", "FloatingText", "LoadingScreenScript", "IntroScript", "ServerTimeout",
                "GamePlaySceneLoad", "OnTouchDown", "BoosterSelectionController", "BoosterUsageController", "BoostersManager",
                "SlotSpinnerController", "CustomizationUI", "CustomizationClock", "CoinDeductionUI", "BoostersSelectionUI", "BoosterPanelUI",
                "TutorialBoosterUI", "GameOverScreen", "BgController", "InternetController", "AI", "BlurUI" };

        static readonly Dictionary<string, Func<Stage, Component, object>> GameplayTable = new Dictionary<string, Func<Stage, Component, object>>
        {
        };
    }
}
