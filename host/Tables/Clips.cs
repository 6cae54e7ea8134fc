// Animation clips with events, as the objects' Animator controllers hold them (see Animator.AddClipEvents): for an
// object holding the named script, the clip a trigger or state plays, its length, and the methods its events call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public sealed partial class Stage
    {
        static readonly Dictionary<string, Action<Animator>> ClipEvents = new Dictionary<string, Action<Animator>>
        {
            // The tile's destroy clip updates the score texts and puts the tile back on the tap layer.
            ["CardAnimationEvents"] = a => a.AddClipEvents("Destroy", 1f, "UpdatePoints", "ChangeLayer"),
            // The gameplay loading screen's Hide blocks taps while it plays, then allows them and closes the screen.
            ["LoadingScreenScript"] = a => a.AddClipEvents("Hide", 1f, "AnimationStarted", "AnimationEnded"),
            // The "your turn" banner.
            ["YourTurn"] = a => a.AddClipEvents("PopUpYourTurn", 1f, "AnimationStarted", "AnimationEnded"),
            // A used booster's button fades out, leaving its slot empty.
            ["BoosterButtonUI"] = a => a.AddClipEvents("Activated", 1f, "HideButton"),
            // A chat bubble shows its message, then hides.
            ["ChatBubble"] = a => a.AddClipEvents("Reveal", 3f, "Hide"),
            // A world page's unlock (the wrapper's Animator) shows the world's unlock note, then frees the worlds' scroll and
            // the bottom bar.
            ["WrapperController"] = a => { a.AddClipEvents("Unlock", 1f, "SetPanelScrollable"); a.AddClipShows("Unlock", "WorldButton/unlockText"); },
        };
    }
}
