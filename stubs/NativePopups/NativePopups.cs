// Stand-ins for the native popup plug-ins MNPopup / MNRateUsPopup (Mobile Native Popups), TheNextFlow's
// MobileNativePopups and NativeReviewRequest (OS dialogs not available headless): each puts its dialog on
// NativePopupBoard, where the host chooses a button, which runs that button's action.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MNPopup
{
    public delegate void MNPopupAction();

    readonly NativePopupBoard.Entry entry;

    public MNPopup(string title, string message) { entry = new NativePopupBoard.Entry { title = title, message = message }; }

    public void AddAction(string title, MNPopupAction action) { entry.buttons.Add(new KeyValuePair<string, Action>(title, () => action?.Invoke())); }

    // Native dialogs are dismissed by the back key or a tap outside, which the host does not do.
    public void AddDismissListener(MNPopupAction listener) { }

    public void Show() { NativePopupBoard.Show(entry); }
}

public class MNRateUsPopup
{
    readonly string title, message, rateUs, decline, remind;
    string androidAppUrl;
    Action onRateUs, onDecline, onDismiss;

    public MNRateUsPopup(string title, string message, string rateUs, string decline, string remind)
    {
        this.title = title; this.message = message; this.rateUs = rateUs; this.decline = decline; this.remind = remind;
    }

    public void SetAppleId(string appleId) { }
    public void SetAndroidAppUrl(string url) { androidAppUrl = url; }
    public void AddRateUsListener(Action listener) { onRateUs = listener; }
    public void AddDeclineListener(Action listener) { onDecline = listener; }
    public void AddDismissListener(Action listener) { onDismiss = listener; }

    public void Show()
    {
        var entry = new NativePopupBoard.Entry { title = title, message = message };
        entry.buttons.Add(new KeyValuePair<string, Action>(rateUs, () => { Application.OpenURL(androidAppUrl); onRateUs?.Invoke(); }));
        entry.buttons.Add(new KeyValuePair<string, Action>(decline, () => onDecline?.Invoke()));
        entry.buttons.Add(new KeyValuePair<string, Action>(remind, () => onDismiss?.Invoke()));
        NativePopupBoard.Show(entry);
    }
}

public static class NativeReviewRequest
{
    public static void RequestReview()
    {
        var entry = new NativePopupBoard.Entry { title = "Rate this app", message = "" };
        entry.buttons.Add(new KeyValuePair<string, Action>("Close", null));
        NativePopupBoard.Show(entry);
    }
}

namespace TheNextFlow.UnityPlugins
{
    public static class MobileNativePopups
    {
        public static void OpenAlertDialog(string title, string message, string cancel, Action onCancel)
        {
            var entry = new NativePopupBoard.Entry { title = title, message = message };
            entry.buttons.Add(new KeyValuePair<string, Action>(cancel, onCancel));
            NativePopupBoard.Show(entry);
        }
    }
}
