// Scene data of TutorialScene that code needs (see Stage.Table).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public sealed partial class Stage
    {
        static string[] TutorialRoots => new[] { "TutorialUIReferences", "Tutorial", "TutorialController", "TutorialGameplay", "TutorialBot",
                "TutorialBubble", "TutorialCanvasClickTracker", "TutorialStartButtonUI", "GameplayController", "GridUI+GridGeneratorV2",
                "TimerUI", "ScoreUI", "PlayersUI", "YourTurnUI", "GamePlaySceneLoad", "OnTouchDown", "SlotSpinnerController", "BlurUI" };

        static readonly Dictionary<string, Func<Stage, Component, object>> TutorialTable = new Dictionary<string, Func<Stage, Component, object>>
        {
        };
    }
}
