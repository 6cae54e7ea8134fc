/*
 * Controls a blur overlay that deactivates itself 0.7 seconds after Start. Its public methods swap
 * the overlay sprite during a fade, show and hide a spinner, and start the intro only when the
 * blur animator is in the tagged state.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideBlur : MonoBehaviour
{
	private Image img;

	public Transform spinner;

	[SerializeField]
	private Animator blurAnimator;

	[SerializeField]
	private string UndarkenStateTag = string.Empty;

	private Sprite splashSprite;

	public HideBlur()
	{
	}

	private void Start()
	{
		base.Invoke("Hide", 0.7f);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// The image and its original sprite are cached only the first time this runs. Later calls keep
	/// restoring that first sprite.
	/// </summary>
	public void FadeAnimationStarted()
	{
		Debug.Log("fade ");
		if (!this.img)
		{
			this.img = base.GetComponent<Image>();
		}
		if (!this.splashSprite)
		{
			this.splashSprite = this.img.sprite;
		}
		this.img.sprite = SharedGraphics.shared.GetSprite("bg_homescreen");
	}

	public void FadeAnimationEnded()
	{
		Debug.Log("fad1e ");
		// If FadeAnimationStarted never ran, splashSprite is null and the sprite is left as it is.
		if (this.splashSprite)
		{
			this.img.sprite = this.splashSprite;
		}
	}

	public void LoadingStart()
	{
		this.spinner.gameObject.SetActive(true);
	}

	public void LoadingEnd()
	{
		this.spinner.gameObject.SetActive(false);
	}

	public void RunIntroAnimation()
	{
		if (this.blurAnimator == null)
		{
			return;
		}
		// The intro event is raised only while the current state on layer 0 carries
		// UndarkenStateTag. Calls made in any other state are ignored.
		if (!this.blurAnimator.GetCurrentAnimatorStateInfo(0).IsTag(this.UndarkenStateTag))
		{
			return;
		}
		NotificationCenter.Instance.OnPlayIntroAnimation();
	}
}
