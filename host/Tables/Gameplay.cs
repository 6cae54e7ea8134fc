// Scene data of GameplayScene that code needs (see Stage.Table).
using System;
using System.Collections.Generic;
using System.Linq;
using SocketIO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public sealed partial class Stage
    {
        static string[] GameplayRoots => new[] { "GameplayUIReferences", "GameplayController", "MatchmakingSocketConnection", "ServerConnection",
                "GridUI+GridGeneratorV2+GridController", "TimerUI", "TimerController", "ScoreUI", "PlayersUI", "YourTurnUI", "EndTurnCounter",
                "AfkWarningUI", "OpponentLeftInfo", "GameFinishedInfo", "StartButtonController", "CancelSearchButonController", "ChatUI",
                "GameplaySound", "WowEffectsUI", "NotificationUI", "FloatingText", "LoadingScreenScript+Animator", "IntroScript", "ServerTimeout",
                "GamePlaySceneLoad", "OnTouchDown", "BoosterSelectionController", "BoosterUsageController", "BoostersManager",
                "SlotSpinnerController", "CustomizationUI", "CustomizationClock", "CoinDeductionUI", "BoostersSelectionUI", "BoosterPanelUI",
                "TutorialBoosterUI", "GameOverScreen", "BgController", "InternetController", "AI", "BlurUI" };

        // The game's sockets speak to the stand-in server's port.
        GameObject Socket(string name)
        {
            GameObject go = Prefab(name, typeof(SocketIOComponent));
            go.GetComponent<SocketIOComponent>().url = "ws://127.0.0.1:" + server.Port + "/socket.io/";
            return go;
        }

        // The chat panel, made once and closed, and the chat button wired in the scene to ChatUI.Show.
        Transform ChatPanel(Component chat)
        {
            Transform panel = chat.transform.Find("chatPanel");
            if (panel != null) return panel;
            Wired(chat, "chatButton", "Show");
            return Off(Ui(chat, "chatPanel", new Type[0])).transform;
        }

        // An Animator whose controller holds the named clips (1 s each), for code that reads clip lengths.
        static Transform Clips(Transform t, params string[] clips)
        {
            t.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
            {
                animationClips = Array.ConvertAll(clips, c => new AnimationClip { name = c, length = 1f })
            };
            return t;
        }

        static AnimationCurve Ramp(float from, float to) { return new AnimationCurve(new Keyframe(0f, from), new Keyframe(1f, to)); }

        static readonly Dictionary<string, Func<Stage, Component, object>> GameplayTable = new Dictionary<string, Func<Stage, Component, object>>
        {
            ["MatchmakingSocketConnection.socketPrefab"] = (s, o) => s.Socket("MatchmakingSocket"),
            ["ServerConnection.socketPrefab"] = (s, o) => s.Socket("GameSocket"),
            // The opponent search: three avatar images spin in the slot; curves run 0 to 1 (the stop keeps its speed).
            ["SlotSpinnerController.images"] = (s, o) => new[] { "avatar0", "avatar1", "avatar2" }.Select(n => s.Ui(o.transform.Find("slotRect") ?? o.transform, n, new[] { typeof(Image) }).GetComponent<Image>()).ToArray(),
            ["SlotSpinnerController.accelerationCurve"] = (s, o) => Ramp(0f, 1f),
            ["SlotSpinnerController.decelerationCurve"] = (s, o) => Ramp(0f, 1f),
            ["SlotSpinnerController.stopCurve"] = (s, o) => Ramp(0f, 0f),
            // Chat options: an emoji (EmojiComponent + Button) and a text line (ChatTextComponent + Button).
            ["ChatUI.emojiPrefab"] = (s, o) => s.Prefab("Emoji", typeof(EmojiComponent), typeof(Button)).transform,
            ["ChatUI.textPrefab"] = (s, o) => s.Prefab("ChatText", typeof(ChatTextComponent), typeof(Button)).transform,
            // The chat panel (its text and emote options) is closed until the chat button opens it.
            ["ChatUI.textPanel"] = (s, o) => s.Part(s.ChatPanel(o), "textPanel"),
            ["ChatUI.emojiPanel"] = (s, o) => s.Part(s.ChatPanel(o), "emojiPanel"),
            ["ChatUI.chatPanel"] = (s, o) => s.ChatPanel(o),
            // Each player's chat bubble (an Animator revealing it, a ChatBubble its clip hides), hidden until a message comes,
            // holds its text and emote.
            ["ChatUI.p1Bubble"] = (s, o) => { Transform t = s.Ui(o, "p1Bubble", new[] { typeof(Animator), typeof(ChatBubble) }); return Hide(t, t); },
            ["ChatUI.p2Bubble"] = (s, o) => { Transform t = s.Ui(o, "p2Bubble", new[] { typeof(Animator), typeof(ChatBubble) }); return Hide(t, t); },
            ["ChatUI.p1Text"] = (s, o) => s.Text(o.transform.Find("p1Bubble"), "p1ChatText"),
            ["ChatUI.p2Text"] = (s, o) => s.Text(o.transform.Find("p2Bubble"), "p2ChatText"),
            ["ChatUI.p1Img"] = (s, o) => s.Ui(o.transform.Find("p1Bubble"), "p1Img", new[] { typeof(Image) }),
            ["ChatUI.p2Img"] = (s, o) => s.Ui(o.transform.Find("p2Bubble"), "p2Img", new[] { typeof(Image) }),
            // Seconds to choose boosters before the match starts by itself.
            ["CustomizationClock.maxTime"] = (s, o) => 10,
            // The Start button (StartButtonController on it), wired in the scene to OnStartButtonClicked.
            ["StartButtonController.buttonText"] = (s, o) => s.Text(s.Wired(o, null, "OnStartButtonClicked"), "buttonText"),
            // A booster option (prefab) is its own button, wired in the prefab to its BoosterOption.OnClick (whose own
            // texts this panel doesn't show).
            ["BoosterSelectionPanelUI.boosterSelectionOptionPrefab"] = (s, o) =>
            {
                GameObject option = s.Prefab("BoosterOption", typeof(Button), typeof(BoosterOption), typeof(BoosterSelectionOptionUI));
                s.Wired(option.GetComponent<BoosterOption>(), null, "OnClick");
                return option.GetComponent<BoosterSelectionOptionUI>();
            },
            // The icon that pops up when the opponent uses a booster.
            ["GameplayUIReferences.opponentsBooster"] = (s, o) => s.Ui(o, "opponentsBooster", new[] { typeof(Animator) }).gameObject,
            ["BoosterSelectionOptionUI.boosterButton"] = (s, o) => o.GetComponent<Button>(),
            ["BoosterOption.textField"] = (s, o) => Off(s.Text(o, "textField").transform).GetComponent<TextMeshProUGUI>(),
            ["BoosterOption.amountField"] = (s, o) => Off(s.Text(o, "amountField").transform).GetComponent<TextMeshProUGUI>(),
            // Three booster slots: in the match panel, and chosen before it for each player.
            ["BoosterPanelUI.boosterButtons"] = (s, o) => s.Many<BoosterButtonUI>(o, "booster", 3),
            ["BoosterButtonUI.boosterButton"] = (s, o) => s.Ui(o, "useB" + o.name.Substring(1), new[] { typeof(Button) }).GetComponent<Button>(),
            ["BoosterButtonUI.anim"] = (s, o) => o.GetComponent<Animator>(),
            ["ChosenBoostersPanelUI.boosterSlots"] = (s, o) => s.Many<ChosenBoosterUI>(o, "boosterSlot", 3).ToList(),
            // The end-of-turn countdown: the clock shrinks, each number shrinks, the counter grows back.
            ["EndTurnCounter.scaleDownAnimation"] = (s, o) => Ramp(1f, 0f),
            ["EndTurnCounter.scaleUpAnimation"] = (s, o) => Ramp(0f, 1f),
            ["EndTurnCounter.scaleDownNumAnim"] = (s, o) => Ramp(1f, 0f),
            ["PlayersUI.avatarDisappearCurve"] = (s, o) => Ramp(1f, 0f),
            // Shown only when called for: the AFK warning, the opponent-left note, the match-finished banner.
            ["AfkWarningUI.closeButton"] = (s, o) => Hide(o, s.Text(s.Wired(o, "okButton", "Close"), "closeButton")),
            ["OpponentLeftInfo.textComponent"] = (s, o) => Hide(o, s.Text(o, "textComponent")),
            ["GameFinishedInfo.container"] = (s, o) => { Transform c = s.Ui(o, "container", new Type[0]); return Hide(c, c.gameObject); },
            ["GameFinishedInfo.text"] = (s, o) => s.Text(o.transform.Find("container"), "text"),
            ["TimerController.yourTurn"] = (s, o) => Clips(s.Ui(o, "yourTurn", new[] { typeof(Animator) }), "PopUpYourTurn"),
        };
    }
}
