// Stand-in helper for the native OS popups (no SDK of its own): the popups the native-popup stand-ins show stay on
// this board, with their buttons, until the host chooses one.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NativePopupBoard
{
    public class Entry
    {
        public string title;
        public string message;
        public List<KeyValuePair<string, Action>> buttons = new List<KeyValuePair<string, Action>>();
    }

    public static readonly List<Entry> Open = new List<Entry>();

    public static void Show(Entry e)
    {
        Open.Add(e);
        Debug.Log("[Popup] " + e.title + ": " + e.message + " " + string.Join(" ", e.buttons.Select(b => "[" + b.Key + "]")));
    }

    /// <summary>Presses the button of that label on the newest open popup having it: closes the popup, runs the action.</summary>
    public static bool Choose(string buttonLabel)
    {
        for (int i = Open.Count - 1; i >= 0; i--)
        {
            var button = Open[i].buttons.FirstOrDefault(b => b.Key == buttonLabel);
            if (button.Key == null) continue;
            Open.RemoveAt(i);
            button.Value?.Invoke();
            return true;
        }
        return false;
    }
}
