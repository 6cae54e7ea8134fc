using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WorldUI : MonoBehaviour
{
    Transform[] worldPanels;
    private int currentPos = 0;
    private Transform currentPanel;
    public WorldPanelScroll wps;
    public Transform leftArrow;
    public Transform rightArrow;
    public Transform playButton;
    private bool isMoving = false;

    /// <summary>
    /// Registers every page with wps and makes the first page current. The left arrow is hidden
    /// because the view starts at position 0; the right arrow shows when there is a page beyond it.
    /// </summary>
    public void LoadPanels(Transform[] panels)
    {
        this.wps.Reload();
        foreach (var panel in panels)
        {
            this.wps.AddPanel(panel);
        }
        this.worldPanels = panels;
        this.currentPos = 0;
        this.currentPanel = this.worldPanels[0];
        this.leftArrow.gameObject.SetActive(false);
        this.rightArrow.gameObject.SetActive(panels.Length > 1);
    }

    /// <summary>
    /// dir is the page step added to currentPos. Calls made while a slide is running are ignored.
    /// </summary>
    public void Move(int dir)
    {
        if (isMoving) return; 

        this.currentPos += dir;
        this.currentPanel = this.worldPanels[currentPos];

        if (this.currentPanel.GetComponentInChildren<WorldComponent>().isEnabled == true)
        {
            if (WorldsManager.Instance.ChangeWorldPossible() == true)
            {
                // The stored world is the model index, which is the world id.
                PreferencesConfig.preferences.world = this.worldPanels[currentPos].GetComponentInChildren<WorldComponent>().GetModel().index;
            }

            this.playButton.gameObject.SetActive(true);
        }
        else
        {
            this.playButton.gameObject.SetActive(false);
        }

        // At either end only that end's arrow is hidden; the other arrow is shown.
        if (this.currentPos == 0)
        {
            this.leftArrow.gameObject.SetActive(false);
            this.rightArrow.gameObject.SetActive(true);
        }
        else if (this.currentPos == this.worldPanels.Length - 1)
        {
            this.rightArrow.gameObject.SetActive(false);
            this.leftArrow.gameObject.SetActive(true);
        }
        else
        {
            this.leftArrow.gameObject.SetActive(true);
            this.rightArrow.gameObject.SetActive(true);
        }

        // Every page slides one canvas width opposite to dir, which brings the target page into
        // view.
        foreach (var panel in this.worldPanels)
        {
            StartCoroutine(Move(0.3f, panel, (Vector2)panel.position, -dir));
        }
    }

    /// <summary>
    /// The final assignment snaps to the exact end position, whatever the frame timing. isMoving is
    /// cleared by whichever page's coroutine finishes.
    /// </summary>
    public IEnumerator Move(float duration, Transform t, Vector2 initPos, float direction)
    {
        isMoving = true;
        var time = Time.time;
        while (Time.time - time < duration)
        {
            t.position = Vector2.Lerp(initPos, new Vector2(initPos.x + WelcomeUIReferences.Instance.welcomeUICanvas.pixelRect.width * direction, initPos.y), (Time.time - time) / duration);
            yield return new WaitForFixedUpdate();
        }
        t.position = new Vector2(initPos.x + WelcomeUIReferences.Instance.welcomeUICanvas.pixelRect.width * direction, initPos.y);
        isMoving = false;
    }
}
