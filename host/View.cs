// What a person would see and do: active texts by object name, native popups with their buttons, taps.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public sealed partial class Stage
    {
        /// <summary>Active texts on screen: the text component and what it shows.</summary>
        public List<KeyValuePair<Component, string>> TextObjects()
        {
            var texts = new List<KeyValuePair<Component, string>>();
            foreach (TMPro.TMP_Text t in Object.FindObjectsOfType<TMPro.TMP_Text>())
                if (!string.IsNullOrEmpty(t.text) && InView(t)) texts.Add(new KeyValuePair<Component, string>(t, t.text));
            foreach (Text t in Object.FindObjectsOfType<Text>())
                if (!string.IsNullOrEmpty(t.text) && InView(t)) texts.Add(new KeyValuePair<Component, string>(t, t.text));
            return texts;
        }

        // A PagedRect's pages sit side by side: only its current page is in view. The worlds sit on the matchmaking
        // panel, in view once PLAY has slid it in.
        static bool InView(Component c)
        {
            WelcomeScreenNavigation nav = WelcomeScreenNavigation.Instance;
            if (nav != null && c.GetComponentInParent<WorldLoader>() != null && nav.GetCurrentPanel() != nav.MatchmakingPanel) return false;
            UI.Pagination.Page page = c.GetComponentInParent<UI.Pagination.Page>();
            UI.Pagination.PagedRect rect = page == null ? null : page.GetComponentInParent<UI.Pagination.PagedRect>();
            return rect == null || rect.Pages.IndexOf(page) + 1 == rect.CurrentPage;
        }

        /// <summary>Active texts on screen, by object name.</summary>
        public List<KeyValuePair<string, string>> Texts()
        {
            return TextObjects().Select(p => new KeyValuePair<string, string>(p.Key.name, p.Value)).ToList();
        }

        void Report()
        {
            List<KeyValuePair<Component, string>> texts = TextObjects();
            // A text out of view is forgotten: it prints again when it comes back.
            foreach (Component gone in shownTexts.Keys.Except(texts.Select(p => p.Key)).ToList()) shownTexts.Remove(gone);
            foreach (var pair in texts)
                if (!shownTexts.TryGetValue(pair.Key, out string old) || old != pair.Value)
                {
                    shownTexts[pair.Key] = pair.Value;
                    output.WriteLine("  " + pair.Key.name + ": " + pair.Value);
                }
            foreach (NativePopupBoard.Entry popup in NativePopupBoard.Open.ToList())
                if (shownPopups.Add(popup)) output.WriteLine("  [popup] " + Describe(popup));
            ReportTiles();
        }

        readonly Dictionary<GameObject, string> shownTiles = new Dictionary<GameObject, string>();
        readonly Dictionary<Animator, int> seenTriggers = new Dictionary<Animator, int>();

        // The triggers an Animator was given since the last look.
        List<string> NewTriggers(Animator animator)
        {
            if (animator == null) return new List<string>();
            seenTriggers.TryGetValue(animator, out int seen);
            seenTriggers[animator] = animator.triggerLog.Count;
            return animator.triggerLog.Skip(seen).ToList();
        }

        // The board as a person sees it: a tile that turns over shows the card the game set on it (its texture, named by
        // the card), and a tile whose destroy clip plays or that is put away leaves the board. Boosters: a tile a tip
        // bounces, a tile that freezes or thaws, and the booster the opponent uses (its icon). A chat bubble that shows an
        // emote (its image).
        void ReportTiles()
        {
            ChatUI chat = Object.FindObjectOfType<ChatUI>();
            if (chat != null)
                foreach (Transform[] bubble in new[] { new[] { chat.p1Bubble, chat.p1Img }, new[] { chat.p2Bubble, chat.p2Img } })
                    if (NewTriggers(bubble[0].GetComponent<Animator>()).Contains("Reveal") && bubble[1].gameObject.activeSelf)
                        output.WriteLine("  " + bubble[0].name + " shows emote " + bubble[1].GetComponent<Image>().sprite?.name);
            if (GameplayUIReferences.Instance != null && NewTriggers(GameplayUIReferences.Instance.opponentsBooster?.GetComponent<Animator>()).Contains("Feedback"))
                output.WriteLine("  the opponent uses " + GameplayUIReferences.Instance.opponentsBoosterImage.sprite?.name);
            foreach (GameObject tile in Object.FindObjectOfType<GridUI>()?.GetGrid() ?? new GameObject[0])
            {
                if (Object.ReferenceEquals(tile, null)) continue;
                if (tile != null && NewTriggers(tile.GetComponent<Animator>()).Contains("Bounce")) output.WriteLine("  " + tile.name + " bounces");
                foreach (string t in NewTriggers(tile != null ? tile.GetComponentInChildren<CardBoosterAnimatorController>()?.GetComponent<Animator>() : null))
                    if (t == "Frozen" || t == "Unfrozen") output.WriteLine("  " + tile.name + (t == "Frozen" ? " freezes" : " thaws"));
                string clip = tile.GetComponent<Animator>()?.triggerLog.LastOrDefault(t => t == "Reveal" || t == "Hideandgoback" || t == "Destroy");
                string seen = tile == null || !tile.activeInHierarchy || clip == "Destroy" ? "leaves the board"
                    : clip == "Reveal" ? "shows card " + tile.GetComponent<TileScripts>()?.back.GetComponent<MeshRenderer>()?.material.mainTexture?.name : null;
                if (shownTiles.TryGetValue(tile, out string old) ? old == seen : seen == null) continue;
                shownTiles[tile] = seen;
                if (seen != null) output.WriteLine("  " + tile.name + " " + seen);
            }
        }

        static string Describe(NativePopupBoard.Entry popup)
        {
            return popup.title + ": " + popup.message + " [" + string.Join("] [", popup.buttons.Select(b => b.Key)) + "]";
        }

        public void Show()
        {
            output.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            foreach (var pair in Texts()) output.WriteLine("  " + pair.Key + ": " + pair.Value);
            foreach (NativePopupBoard.Entry popup in NativePopupBoard.Open) output.WriteLine("  [popup] " + Describe(popup));
        }

        /// <summary>A tap on a tile (a world object on layer 8) of the board on screen, by name, through the game's own
        /// input path: Input and Physics.Raycast report a press at it.</summary>
        public static bool TapTile(string name)
        {
            GameObject[] tiles = Object.FindObjectOfType<GridUI>()?.GetGrid();
            GameObject tile = tiles == null ? null : System.Array.Find(tiles, t => t != null && t.name == name);
            if (tile == null) return false;
            Input.SimulatePress(tile);
            return true;
        }

        /// <summary>A tap on the named object: a native popup's button, a Button, a pointer handler.</summary>
        public bool Click(string name)
        {
            if (NativePopupBoard.Choose(name) || TapTile(name)) return true;
            GameObject go = GameObject.Find(name);
            if (go != null && !InView(go.transform)) go = null;
            // No object of that name: the tap lands on the text a person reads, and goes up to its button.
            if (go == null) go = TextObjects().Where(p => p.Value == name).Select(p => p.Key.GetComponentInParent<Button>()).FirstOrDefault(b => b != null)?.gameObject;
            if (go == null) return false;
            Button button = go.GetComponent<Button>();
            if (button != null && button.interactable) { button.onClick.Invoke(); return true; }
            var data = new PointerEventData(EventSystem.current);
            bool handled = false;
            foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>()) { h.OnPointerClick(data); handled = true; }
            return handled;
        }
    }
}
