// Scene data of SummaryScene that code needs (see Stage.Table).
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public sealed partial class Stage
    {
        static string[] SummaryRoots => new[] { "SummaryUIReferences", "SummaryInit", "ScoreController+Image", "SummaryUI", "SummaryScreenLoad",
                "SummaryScreenSound", "SummarySceneCanvasFixer", "LoserCheer", "EnlargeRewardPopupController", "GoToWelcomeButtonController+Button", "BlurUI", "FloatingText" };

        // A reward shown on the summary: a prefab with its panel component, held by SummaryUI as a Transform.
        Transform Reward(string name, Type component) { return Prefab(name, component).transform; }

        // The xp bar's level text, made once.
        TextMeshProUGUI LevelText()
        {
            Component bar = Object.FindObjectOfType<ScoreController>();
            Transform t = bar.transform.Find("levelText");
            return t != null ? t.GetComponent<TextMeshProUGUI>() : Text(bar, "levelText");
        }

        static readonly Dictionary<string, Func<Stage, Component, object>> SummaryTable = new Dictionary<string, Func<Stage, Component, object>>
        {
            // The xp bar is the ScoreController's Image; the blur animates.
            ["SummaryInit.progressBar"] = (s, o) => Object.FindObjectOfType<ScoreController>().transform,
            ["SummaryInit.blur"] = (s, o) => s.Ui(o, "blur", new[] { typeof(Animator) }),
            // One level text, on the xp bar: the summary writes the level, the bar counts it up.
            ["SummaryInit.levelText"] = (s, o) => s.LevelText(),
            ["ScoreController.levelText"] = (s, o) => s.LevelText(),
            ["ScoreController.star"] = (s, o) => s.Ui(o, "star", new[] { typeof(Animator) }),
            // Each reward sits in an empty panel (Animator + Image) in a scrolling row.
            ["SummaryUI.content"] = (s, o) => s.Ui(o, "content", new[] { typeof(ScrollRect) }),
            ["SummaryUI.emptyPanelPrefab"] = (s, o) => s.Prefab("RewardPanel", typeof(Animator), typeof(Image)).transform,
            ["SummaryUI.coinsWinnerPrefab"] = (s, o) => s.Reward("CoinsWinner", typeof(CoinGiftBoxComponent)),
            ["SummaryUI.coinsLoserPrefab"] = (s, o) => s.Reward("CoinsLoser", typeof(CoinGiftBoxComponent)),
            ["SummaryUI.diamondsPrefab"] = (s, o) => s.Reward("Diamonds", typeof(GiftBoxComponent)),
            ["SummaryUI.puzzlePrefab"] = (s, o) => s.Reward("Puzzle", typeof(GiftBoxComponent)),
            ["SummaryUI.puzzleTimeoutPrefab"] = (s, o) => s.Reward("PuzzleTimeout", typeof(GiftBoxComponent)),
            ["SummaryUI.puzzleFullPrefab"] = (s, o) => s.Reward("PuzzleFull", typeof(GiftBoxComponent)),
            ["SummaryUI.victoryPrefab"] = (s, o) => s.Reward("VictoryChest", typeof(Image)),
            ["SummaryUI.fullPrefab"] = (s, o) => s.Reward("SlotsFull", typeof(Image)),
            ["SummaryUI.levelupPrefab"] = (s, o) => s.Reward("LevelUpChest", typeof(Image)),
            ["SummaryUI.tutorialPrefab"] = (s, o) => s.Reward("TutorialChest", typeof(Image)),
            // Shown only when the rewards are in: the ad offer to enlarge them, then the OK button back to the welcome scene;
            // a cheer when there are none.
            ["EnlargeRewardPopupController.watchAdButtonText"] = (s, o) =>
            {
                s.Wired(o, "closeButton", "ClosePopup");
                return Hide(o, s.Text(s.Wired(o, "watchAdButton", "OnEnlargeRewardButton"), "watchAdButtonText"));
            },
            ["GoToWelcomeButtonController.buttonText"] = (s, o) => Hide(o, s.Text(s.Wired(o, null, "GoToWelcomeScene"), "buttonText")),
            ["LoserCheer.cheerText"] = (s, o) => Hide(o, s.Text(o, "cheerText")),
            ["LoserCheer.cheerTexts"] = (s, o) => new[] { "So close!", "Next time!" },
        };
    }
}
