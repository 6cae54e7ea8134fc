// Scene data of TutorialScene that code needs (see Stage.Table).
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
        /// <summary>
        /// Shares gameplay scripts with GameplayScene but has no ServerConnection,
        /// MatchmakingSocketConnection or GridController, and GridUI's object carries only
        /// GridGeneratorV2 besides it.
        /// </summary>
        static string[] TutorialRoots => new[] { "TutorialUIReferences", "Tutorial", "TutorialController", "TutorialGameplay", "TutorialBot",
                "TutorialBubble", "TutorialCanvasClickTracker", "GameplayController", "GridUI+GridGeneratorV2",
                "TimerUI", "ScoreUI", "PlayersUI", "YourTurnUI", "GamePlaySceneLoad", "OnTouchDown", "BlurUI", "FloatingText" };

        /// <summary>
        /// The keys are type names, so these entries also apply when the same types are filled in
        /// other scenes, such as GridUI and ScoreUI in GameplayScene. The entries that must differ
        /// there check InTutorial.
        /// </summary>
        static readonly Dictionary<string, Func<Stage, Component, object>> TutorialTable = new Dictionary<string, Func<Stage, Component, object>>
        {
            // No match server in the tutorial: its board is local (TutorialConfig.grid). Other scenes get the scene's one.
            ["GameplayController.serverConnection"] = (s, o) => InTutorial ? null : s.Make(typeof(ServerConnection), "serverConnection", o, 1),
            ["GridUI.serverConnection"] = (s, o) => InTutorial ? null : s.Make(typeof(ServerConnection), "serverConnection", o, 1),
            // The versus panel VsStep shows: both names and the Start button wired to TutorialController.BoosterButtonClicked.
            ["Tutorial.boosters"] = (s, o) =>
            {
                // The button is built with no owner and then becomes a child of the boosters panel
                // through Ui's children argument below.
                Transform start = s.Ui(null, "StartButton", new[] { typeof(Button), typeof(TutorialStartButtonUI) });
                // TutorialController is looked up when the button is clicked, not when the button
                // is built, so whichever instance exists at that moment gets the call.
                start.GetComponent<Button>().onClick.AddListener(() => Object.FindObjectOfType<TutorialController>().BoosterButtonClicked());
                // The panel starts switched off. The p1Name and p2Name entries find it under the
                // name "boosters", so they get its texts only if this field was filled before
                // theirs; otherwise Find returns null.
                return Off(s.Ui(o, "boosters", new Type[0], start)).transform;
            },
            ["Tutorial.p1Name"] = (s, o) => s.Text(o.transform.Find("boosters"), "p1Name"),
            ["Tutorial.p2Name"] = (s, o) => s.Text(o.transform.Find("boosters"), "p2Name"),
            // The tutorial's ui (switched on for the second board) holds the score labels; other scenes show them with the scores.
            ["Tutorial.ui"] = (s, o) => Off(s.Ui(o, "ui", new Type[0])).transform,
            ["ScoreUI.s1Label"] = (s, o) => s.Text(InTutorial ? Object.FindObjectOfType<Tutorial>().ui : o.transform, "s1Label"),
            ["ScoreUI.s2Label"] = (s, o) => s.Text(InTutorial ? Object.FindObjectOfType<Tutorial>().ui : o.transform, "s2Label"),
            ["TutorialBubble.bubble"] = (s, o) => s.Ui(o, "bubble", new[] { typeof(Animator) }).gameObject,
            ["TutorialBubble.bubbleText"] = (s, o) => s.Text(o.transform.Find("bubble"), "bubbleText"),
            // Tile moves run a curve from 1 (start) to 0 (end position).
            ["GridUI.curve"] = (s, o) => new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f)),
            ["GridUI.destroyCurve"] = (s, o) => new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f)),
            ["TimerUI.clockArrow"] = (s, o) => s.Ui(o, "clockArrow", new[] { typeof(Image) }),
            ["TimerUI.clockBackground"] = (s, o) => s.Ui(o, "clockBackground", new[] { typeof(Image) }),
            ["ScoreUI.s1"] = (s, o) => s.Ui(o, "s1", new[] { typeof(TextMeshProUGUI), typeof(Animator) }).GetComponent<TextMeshProUGUI>(),
            ["ScoreUI.s2"] = (s, o) => s.Ui(o, "s2", new[] { typeof(TextMeshProUGUI), typeof(Animator) }).GetComponent<TextMeshProUGUI>(),
            ["YourTurnUI.yourTurnPanel"] = (s, o) => s.Ui(o, "yourTurnPanel", new[] { typeof(YourTurn), typeof(Animator) }).GetComponent<YourTurn>(),
            // The tile: its scripts and Animator on the root, the booster animator on a child, layer 8.
            ["GridGeneratorV2.tilePrefab"] = (s, o) =>
            {
                // Each of these components is filled at depth 1 inside the asset, so entries such
                // as TileScripts.front and CardAnimationEvents.mainObject build the tile's
                // children.
                GameObject tile = s.Prefab("Tile", typeof(CardModel), typeof(CardClicked), typeof(CardAnimationEvents), typeof(TileSound), typeof(Animator), typeof(TileScripts));
                // The booster child is also made inside BuildAsset and parented to the tile, so it
                // becomes part of the prefab asset and not a scene object.
                Engine.BuildAsset(() => s.Ui(tile.transform, "booster", new[] { typeof(CardBoosterAnimatorController), typeof(Animator) }));
                // The layer is set on the root only, after the children are built, so the children
                // keep the layer they were made with.
                tile.layer = 8;
                return tile;
            },
            ["TileScripts.cubeAnimator"] = (s, o) => o.GetComponent<Animator>(),
            ["TileScripts.cardAnimationEvents"] = (s, o) => o.GetComponent<CardAnimationEvents>(),
            ["TileScripts.front"] = (s, o) => s.Ui(o, "front", new[] { typeof(MeshRenderer) }),
            ["TileScripts.back"] = (s, o) => s.Ui(o, "back", new[] { typeof(MeshRenderer) }),
            ["TileScripts.level2Gfx"] = (s, o) => Off(s.Ui(o, "level2Gfx", new Type[0])),
            ["TileScripts.level3Gfx"] = (s, o) => Off(s.Ui(o, "level3Gfx", new Type[0])),
            ["TileScripts.level2Text"] = (s, o) => s.Ui(o.transform.Find("level2Gfx"), "level2Text", new[] { typeof(TextMeshPro) }).GetComponent<TextMeshPro>(),
            ["TileScripts.level3Text"] = (s, o) => s.Ui(o.transform.Find("level3Gfx"), "level3Text", new[] { typeof(TextMeshPro) }).GetComponent<TextMeshPro>(),
            // The "opponent left" panel shows only in single-player mode.
            ["PlayersUI.opponentLeft"] = (s, o) => Off(s.Ui(o, "opponentLeft", new Type[0])).transform,
            ["PlayersUI.opponentLeftText"] = (s, o) => s.Text(o.transform.Find("opponentLeft"), "opponentLeftText"),
            ["CardAnimationEvents.mainObject"] = (s, o) => o.gameObject,
        };

        /// <summary>
        /// Read each time an entry runs, so the same entry gives a different result in each scene.
        /// It is true only while the active scene's name is exactly "TutorialScene".
        /// </summary>
        static bool InTutorial => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "TutorialScene";
    }
}
