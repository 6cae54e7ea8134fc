// Scene data of SummaryScene that code needs (see Stage.Table).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public sealed partial class Stage
    {
        static string[] SummaryRoots => new[] { "SummaryUIReferences", "SummaryInit", "ScoreController", "SummaryUI", "SummaryScreenLoad",
                "SummaryScreenSound", "SummarySceneCanvasFixer", "LoserCheer", "EnlargeRewardPopupController", "GoToWelcomeButtonController", "BlurUI" };

        static readonly Dictionary<string, Func<Stage, Component, object>> SummaryTable = new Dictionary<string, Func<Stage, Component, object>>
        {
        };
    }
}
