// What Unity's scene files would hold: the root components of each scene ("A+B" share an
// object), and a short table of scene data that code needs and that a plain object of the field's type can't give.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public sealed partial class Stage
    {
        /// <summary>
        /// Maps each scene name to its root entries, where each entry is a '+'-joined list of type
        /// names that Create puts on one GameObject, e.g.
        /// "LoginSceneLoader+CheckInternetConnection" gives one object carrying both scripts. Build
        /// makes the "Persistent" roots once per Stage, on its first scene, and keeps them across
        /// loads. The other scenes' arrays come from properties in the Tables files, read once when
        /// this dictionary is initialized.
        /// </summary>
        static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
        {
            ["Persistent"] = new[] { "CognitoIdManager", "ProfileController", "MainSettingsLoader", "MainConfig",
                "AssetBundleActions", "AudioMgr", "PopupManager", "DeltaDnaController", "StarterPackController", "LocalNotifications+NotificationController",
                "AdMobController", "UnityAdsController", "AdsController", "CorrutineHelper", "WorldsManager", "DontDestroy", "LobbyAPI" },
            ["LoginScene"] = new[] { "LoginSceneLoader+CheckInternetConnection", "PanelControls", "DeviceSettings",
                "PrivacyPolicyChecker", "ErrorNotification+Text", "HideBlur", "BlurUI" },
            ["WelcomeScene"] = WelcomeRoots,
            ["GameplayScene"] = GameplayRoots,
            ["TutorialScene"] = TutorialRoots,
            ["SummaryScene"] = SummaryRoots,
        };

        /// <summary>
        /// The merged lookup behind Table. It stays null until Table is first read, then holds
        /// every part's entries for the rest of the process.
        /// </summary>
        static Dictionary<string, Func<Stage, Component, object>> table;
        // "Type.field" → the value Unity's scene or prefab would give it; one table a scene (host/Tables).
        static Dictionary<string, Func<Stage, Component, object>> Table
        {
            get
            {
                if (table != null) return table;
                table = new Dictionary<string, Func<Stage, Component, object>>();
                // The parts are merged in this order with the indexer, not Add. A key that appears
                // in two parts therefore does not throw: the later part's function wins, e.g. a
                // key in both LoginTable and SummaryTable ends up with SummaryTable's function.
                foreach (var part in new[] { LoginTable, TutorialTable, WelcomeTable, WelcomeShopTable, GameplayTable, SummaryTable })
                    foreach (var pair in part) table[pair.Key] = pair.Value;
                return table;
            }
        }

        /// <summary>
        /// Fill looks keys up as the runtime type name of the object being filled plus the field
        /// name, even for fields declared on a base class. Each function gets the stage and that
        /// object as a Component, which is null when the object is not a Component.
        /// </summary>
        static readonly Dictionary<string, Func<Stage, Component, object>> LoginTable = new Dictionary<string, Func<Stage, Component, object>>
        {
            ["LoginSceneLoader.loader"] = (s, o) => s.Ui(o, "loader", new[] { typeof(Image) }),
            ["BlurUI.TimeOutPopup"] = (s, o) => s.Prefab("TimeOutPopup", "PopupSetup"),
            ["LoginSceneLoader.coinPrefab"] = (s, o) => s.Prefab("coin", "GainReward", "Animator").GetComponent("GainReward"),
            ["LoginSceneLoader.diamondPrefab"] = (s, o) => s.Prefab("diamond", "GainReward", "Animator").GetComponent("GainReward"),
            ["LoginSceneLoader.energyPrefab"] = (s, o) => s.Prefab("energy", "GainReward", "Animator").GetComponent("GainReward"),
            ["LoginSceneLoader.keyPrefab"] = (s, o) => s.Prefab("key", "GainReward", "Animator").GetComponent("GainReward"),
            ["BlurUI.blurPanel"] = (s, o) => s.Ui(o, "blurPanel", new[] { typeof(Image), typeof(Animator) }, s.Ui(null, "loadingIcon", new[] { typeof(Image) })),
        };
    }
}
