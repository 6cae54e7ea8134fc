/*
 * Drives the two player slots of the match screen. It shows names and avatars from
 * ServerConnectionConfig and AvatarController, toggles shadow booster particles, and swaps to an
 * "opponent left" notice in single player mode. Start subscribes five handlers to
 * NotificationCenter and OnDestroy removes the same five, so each new event needs both lines.
 * Avatars fall back to a default sprite from the shared atlas. The single player transition runs
 * as two chained scale coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PlayersUI : MonoBehaviour
{
    public TextMeshProUGUI p1;
    public TextMeshProUGUI p2;
    public GameObject p1Particles;
    public GameObject p2Particles;
    public UnityEngine.UI.Image p1Avatar;
    public UnityEngine.UI.Image p2Avatar;

    [SerializeField] Image p1AvatarOnMatchmakingPanel;
    [SerializeField] RectTransform p2panel;
    [SerializeField] RectTransform opponentLeft;
    [SerializeField] TextMeshProUGUI opponentLeftText;
    /// <summary>
    /// Sprite name in the shared atlas, used when AvatarController holds no avatar for a player.
    /// </summary>
    [SerializeField] string defaultPlayerAvatar;

    [Header("Single player mode transitions")]
    [SerializeField] private AnimationCurve avatarDisappearCurve;
    /// <summary>
    /// Used for both the shrink and the grow step, so the whole transition takes about twice this
    /// long.
    /// </summary>
    [SerializeField] private float avatarDissapearDuration = 1.0f;


    private void Start()
    {
        NotificationCenter.Instance.StartBoosterEffect += BoosterStartReceived;
        NotificationCenter.Instance.StopBoosterEffect += BoosterEndReceived;
        NotificationCenter.Instance.StartMessageEvent += SetPlayers;
        NotificationCenter.Instance.TutorialSetPlayers += SetPlayers;
        NotificationCenter.Instance.SinglePlayerModeEvent += OnSinglePlayerMode;

        if(p1AvatarOnMatchmakingPanel!=null && AvatarController.P1avatar!=null)
        {
            p1AvatarOnMatchmakingPanel.sprite = AvatarController.P1avatar;
        }

        string longMessage = Localization.GetLocalizedString("Gameplay/opponent_left", "OPPONENT LEFT");
        // The newline goes before the last space: "OPPONENT LEFT" has its space at index 8 and
        // becomes "OPPONENT\n LEFT". A result of -1 (no space) or 0 leaves the text on one line.
        int indexToWrite = longMessage.LastIndexOf(" ");
        if (indexToWrite > 0 && indexToWrite < longMessage.Length) // spacja mozliwa do dopisania nowej linii
        {
            opponentLeftText.text = longMessage.Insert(indexToWrite, "\n");
        } else
        {
            opponentLeftText.text = longMessage;
        }
    }

    /// <summary>
    /// Shared handler for the match start and tutorial events; it reads whatever names and avatars
    /// are stored at that moment.
    /// </summary>
    public void SetPlayers()
    {
        SetP1(ServerConnectionConfig.p1username);
        SetP2(ServerConnectionConfig.p2username);
        SetP1Avatar(GetP1Avatar());
        SetP2Avatar(GetP2Avatar());
    }

    public void BoosterStartReceived(string type, string id)
    {
        // The effect shows on the other player's slot: a booster from player one lights
        // p2Particles, and any other id lights p1Particles.
        GameObject gameObjectParticle = id == ServerConnectionConfig.p1ID ? p2Particles : p1Particles;
        // Only "shadow" has a visual; other types are ignored.
        switch (type)
        {
            case "shadow":
                gameObjectParticle.SetActive(true);
                break;

        }
    }
    public void BoosterEndReceived(string type, string id)
    {
        // Mirrors the start handler, so the same particle object is switched off.
        GameObject gameObjectParticle = id == ServerConnectionConfig.p1ID ? p2Particles : p1Particles;
        switch (type)
        {
            case "shadow":
                gameObjectParticle.SetActive(false);
                break;

        }
    }

    public void SetP1(string player)
    {
        p1.text = player;
    }

    public void SetP2(string player)
    {
        p2.text = player;
    }

    public void SetP1Avatar(Sprite avatar)
    {
        p1Avatar.sprite = avatar;
    }

    public void SetP2Avatar(Sprite avatar)
    {
        p2Avatar.sprite = avatar;
    }

    public Sprite GetP1Avatar()
    {
        if (AvatarController.P1avatar != null)
        {
            return AvatarController.P1avatar;
        }
        else
        {
            return GetSpriteFromShearedAlas(defaultPlayerAvatar);
        }
    }

    public Sprite GetP2Avatar()
    {
        if (AvatarController.P2avatar != null)
        {
            return AvatarController.P2avatar;
        }
        else
        {
            return GetSpriteFromShearedAlas(defaultPlayerAvatar);
        }
    }

    /// <summary>
    /// Returns null if the atlas lookup throws, leaving the image with no sprite.
    /// </summary>
    private Sprite GetSpriteFromShearedAlas(string spriteName)
    {
        Sprite avatar = null;
        try
        {
            avatar = SharedGraphics.shared.GetSprite(spriteName);
        }
        catch (System.Exception e)
        {
            Debug.LogError("couldn't load sprite for avatar: " + e.Message);
        }
        return avatar;
    }

    private void OnSinglePlayerMode()
    {
        StartCoroutine(ChangeAvatarToMessage());
    }

    IEnumerator ChangeAvatarToMessage(){
    
        yield return RescaleCoroutine(p2panel.localScale, Vector3.zero, avatarDisappearCurve, avatarDissapearDuration, p2panel);
        p2panel.gameObject.SetActive(false);
        // Saved before zeroing, so the notice grows back to its authored scale.
        Vector3 opponentLeftLocalScale = opponentLeft.localScale;
        opponentLeft.transform.localScale = Vector3.zero;
        opponentLeft.gameObject.SetActive(true);
        yield return RescaleCoroutine(Vector3.zero, opponentLeftLocalScale,avatarDisappearCurve, avatarDissapearDuration, opponentLeft );
    
    }

    /// <summary>
    /// Waits for the end of each frame, then maps elapsed time into 0–1 and runs it through the
    /// curve. With a 1 s duration and 0.25 s elapsed, the curve is sampled at 0.25. A zero or
    /// negative duration skips the loop entirely.
    /// </summary>
    IEnumerator RescaleCoroutine(Vector3 startScale, Vector3 endScale, AnimationCurve animationCurve, float rescaleDuration, Transform rescaledObject)
    {
        float timeLeft = rescaleDuration;
        while (timeLeft > 0)
        {
            yield return new WaitForEndOfFrame();
            timeLeft -= Time.deltaTime;
            float progress = Mathf.Clamp01((rescaleDuration - timeLeft) / rescaleDuration);
            progress = animationCurve.Evaluate(progress);
            rescaledObject.localScale = Vector3.Lerp(startScale, endScale, progress);
        }
        // Snaps to the exact end scale, since the last curve sample need not be 1.
        rescaledObject.localScale = endScale;
    }

    /// <summary>
    /// Uses the same timing scheme as RescaleCoroutine, applied to localPosition.
    /// </summary>
    IEnumerator MoveCoroutine(Vector3 startPosition, Vector3 endPosition, AnimationCurve animationCurve, float movementDuration, Transform movedObject)
    {
        float timeLeft = movementDuration;
        while (timeLeft > 0)
        {
            yield return new WaitForEndOfFrame();
            timeLeft -= Time.deltaTime;
            float progress = Mathf.Clamp01((movementDuration - timeLeft) / movementDuration);
            progress = animationCurve.Evaluate(progress);
            movedObject.localPosition = Vector3.Lerp(startPosition, endPosition, progress);
        }
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.StartBoosterEffect -= BoosterStartReceived;
        NotificationCenter.Instance.StopBoosterEffect -= BoosterEndReceived;
        NotificationCenter.Instance.StartMessageEvent -= SetPlayers;
        NotificationCenter.Instance.TutorialSetPlayers -= SetPlayers;
        NotificationCenter.Instance.SinglePlayerModeEvent -= OnSinglePlayerMode;
    }
}
