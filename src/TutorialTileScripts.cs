/*
 * Controls one tutorial card cube: its front texture, revealed icon, badge, particles and animator
 * triggers. Clicks through OnMouseDown1 pass the CardModel to GameplayController, and the reveal,
 * hide and destroy calls drive the animator and layer changes. Destroying a card starts a
 * coroutine that spawns a reward from the last turn result and deactivates the card after one
 * real-time second. The two flags differ: isActive gates clicks and is cleared for good by
 * Destroy, while active is toggled by SetActive and does not touch the GameObject.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class TutorialTileScripts : MonoBehaviour
{
	private void Start()
	{
		NotificationCenter.Instance.GameplayBundleLoadedEvent += this.ChangeFront;
		// Applies the front texture now and again on each GameplayBundleLoadedEvent. An exception
		// here is ignored, so Start still records startPos.
		try
		{
			this.ChangeFront();
		}
		catch
		{
		}
		this.startPos = base.transform.position;
	}

	private void OnDestroy()
	{
		NotificationCenter.Instance.GameplayBundleLoadedEvent -= this.ChangeFront;
	}

	public void ResetTriggers()
	{
		this.cubeAnimator.ResetTrigger("Hideandgoback");
		this.cubeAnimator.ResetTrigger("Popup");
		this.cubeAnimator.ResetTrigger("Popupandreveal");
		this.cubeAnimator.ResetTrigger("Reveal");
	}

	public void ThrowParticles()
	{
		float emissionRate = 0f;
		// The rate scales with the success streak. A streak under 2 emits nothing, 2 gives 400, 3
		// gives 800, 4 gives 1000, and 5 or more (7, for example) gives 1500.
		if (MainConfig.Instance.gameplayConf.successInRow < 2)
		{
			return;
		}
		switch (MainConfig.Instance.gameplayConf.successInRow)
		{
		case 2:
			emissionRate = 400f;
			break;
		case 3:
			emissionRate = 800f;
			break;
		case 4:
			emissionRate = 1000f;
			break;
		default:
			emissionRate = 1500f;
			break;
		}
		this.ps.gameObject.SetActive(true);
		ParticleSystem.EmissionModule emission = this.ps.emission;
		emission.rateOverTime = emissionRate;
		this.ps.Play();
	}

	public void ShowBadge()
	{
		this.badge.gameObject.SetActive(true);
	}

	public void HideBadge()
	{
		this.badge.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets only the active field; the GameObject's own active state is unchanged.
	/// </summary>
	public void SetActive(bool a)
	{
		this.active = a;
	}

	public void SetIcon(string texId, Texture tex)
	{
		this.back.GetComponent<MeshRenderer>().material.SetTexture(texId, tex);
	}

	public void SetIcon(Material mat)
	{
		this.back.GetComponent<MeshRenderer>().material = mat;
	}

	public void SetIcon(int index)
	{
		if (index < 0)
		{
			this.back.GetComponent<MeshRenderer>().material.mainTexture = null;
		}
		else
		{
			// Assigns every texture whose name starts with the index's digits, so the last match
			// wins. Index 1 matches names beginning with 1 and with 12 alike.
			foreach (Texture texture in GameplayGraphicsConfig.textures)
			{
				if (texture.name.StartsWith(string.Concat(new object[]
				{
					index,
					string.Empty
				})))
				{
					this.back.GetComponent<MeshRenderer>().material.mainTexture = texture;
				}
			}
		}
	}

	public void ChangeFront()
	{
		this.front.GetComponent<Renderer>().material.mainTexture = GameplayGraphicsConfig.front;
	}

	public void OnMouseDown1()
	{
		// Ignored once Destroy has cleared isActive. Any pending animator triggers are cleared
		// before the reveal request goes to GameplayController.
		if (base.gameObject.activeSelf && this.isActive)
		{
			Debug.Log("CUBE CLICKED " + base.transform.position);
			this.ResetTriggers();
			CardModel cardModel = base.gameObject.GetComponent<CardModel>();
			GameplayController.Instance.RevealCard(cardModel);
		}
	}

	public void SpawnMatchParticles()
	{
		UnityEngine.Object.Instantiate<GameObject>(this.matchParticles, this.cube.transform.position, Quaternion.identity);
	}

	public void ChangeLayer()
	{
		this.mainObject.layer = 8;
	}

	public void Bounce()
	{
		this.cubeAnimator.SetTrigger("Bounce");
	}

	public void PopUp()
	{
		NotificationCenter.Instance.NewLogMessage("[Animations] new PopUp animation " + base.GetComponent<CardModel>().index);
		this.cubeAnimator.ResetTrigger("Hideandgoback");
		// Layer 2 is Unity's built-in Ignore Raycast layer, so physics raycasts skip the card
		// while it is up. Hide moves it to layer 8.
		base.gameObject.layer = 2;
		this.SetActive(true);
		this.cubeAnimator.SetTrigger("Popup");
	}

	public void Hide()
	{
		this.badge.gameObject.SetActive(false);
		NotificationCenter.Instance.NewLogMessage("[Animations] new Hide animation " + base.GetComponent<CardModel>().index);
		base.gameObject.layer = 8;
		this.SetActive(false);
		this.ResetTriggers();
		this.cubeAnimator.SetTrigger("Hideandgoback");
		// Clearing revealed and resetting triggers before Hideandgoback lets the card be revealed
		// again later.
		base.GetComponent<CardModel>().revealed = false;
	}

	public void Destroy(CardConfig card)
	{
		this.badge.gameObject.SetActive(false);
		this.isActive = false;
		NotificationCenter.Instance.NewLogMessage("[Animations] new Destroy animation " + base.GetComponent<CardModel>().index);
		this.cubeAnimator.ResetTrigger("Hideandgoback");
		this.SetActive(false);
		NotificationCenter.Instance.NewLogMessage("Starting destroy coroutine for card");
		// The coroutine begins before the Destroy trigger is set. isActive stays false afterwards,
		// so the card never accepts another click.
		base.StartCoroutine(this.DestroyCard(card));
		this.cubeAnimator.SetTrigger("Destroy");
	}

	public void Reveal(int index)
	{
		// The badge shows only when the last card result carries the puzzle flag. Popup and Reveal
		// are both triggered after Hideandgoback is cleared.
		if (GameplayModel.Instance.lastCardResult.flags.Contains("puzzle"))
		{
			this.badge.gameObject.SetActive(true);
			Debug.Log("Sprite found: " + this.badge.sprite.name);
		}
		NotificationCenter.Instance.NewLogMessage("[Animations] new Reveal animation " + base.GetComponent<CardModel>().index);
		base.gameObject.layer = 2;
		try
		{
			Debug.Log("Revealed card ");
			this.SetActive(true);
			this.SetIcon(index);
			this.cubeAnimator.ResetTrigger("Hideandgoback");
			this.cubeAnimator.SetTrigger("Popup");
			this.cubeAnimator.SetTrigger("Reveal");
		}
		catch (Exception ex)
		{
			Debug.Log("Card reveal exception: " + ex.Message);
			NotificationCenter.Instance.NewLogMessage("Card reveal exception: " + ex.Message);
		}
	}

	public void Reveal(Material mat)
	{
		// Same flow as Reveal(int), but the icon is a whole material.
		if (GameplayModel.Instance.lastCardResult.flags.Contains("puzzle"))
		{
			this.badge.gameObject.SetActive(true);
		}
		NotificationCenter.Instance.NewLogMessage("[Animations] new Reveal animation " + base.GetComponent<CardModel>().index);
		base.gameObject.layer = 2;
		try
		{
			Debug.Log("Revealed card ");
			this.SetActive(true);
			this.SetIcon(mat);
			this.cubeAnimator.ResetTrigger("Hideandgoback");
			this.cubeAnimator.SetTrigger("Popup");
			this.cubeAnimator.SetTrigger("Reveal");
		}
		catch (Exception ex)
		{
			Debug.Log("Card reveal exception: " + ex.Message);
			NotificationCenter.Instance.NewLogMessage("Card reveal exception: " + ex.Message);
		}
	}

	private IEnumerator DestroyCard(CardConfig card)
	{
		this.badge.gameObject.SetActive(false);
		try
		{
			// The reward name is the type of the first extra named world.quest. Any exception in
			// the lookup or spawn is swallowed, so the card is still deactivated after the wait.
			string reward = string.Empty;
			ProgressionItemInterface[] extras = LastTurnResult.turnResult.extras;
			for (int i = 0; i < extras.Length; i++)
			{
				ProgressionItemInterface progressionItemInterface = extras[i];
				if (progressionItemInterface.name == "world.quest")
				{
					reward = progressionItemInterface.type;
					break;
				}
			}
			this.SpawnReward(card, reward);
		}
		catch
		{
		}
		// A realtime wait, so the one-second delay is not affected by Time.timeScale.
		yield return new WaitForSecondsRealtime(1f);
		this.SetActive(false);
		NotificationCenter.Instance.NewLogMessage("Destroyed card " + card.index);
		yield break;
	}

	/// <summary>
	/// Only "coins", "diamonds" and "puzzle" select a prefab; any other name leaves rewardPrefab null
	/// before it is instantiated.
	/// </summary>
	private void SpawnReward(CardConfig card, string rewardName)
	{
		GainReward rewardPrefab = null;
		if (rewardName != null)
		{
			if (!(rewardName == "coins"))
			{
				if (!(rewardName == "diamonds"))
				{
					if (rewardName == "puzzle")
					{
						rewardPrefab = this.memoKey;
					}
				}
				else
				{
					rewardPrefab = this.diamond;
				}
			}
			else
			{
				rewardPrefab = this.coin;
			}
		}
		// The card's world position is converted to screen space because the reward sits on the
		// foreground canvas. From there it moves to MovementGoal over one second.
		Vector3 position = Camera.main.WorldToScreenPoint(base.transform.position);
		GainReward reward = UnityEngine.Object.Instantiate<GainReward>(rewardPrefab, TutorialUIReferences.Instance.ForegroundCanvas);
		reward.transform.position = position;
		reward.StartMove(reward.transform.position, TutorialUIReferences.Instance.MovementGoal.position, 1f, null);
	}

	public Transform cube;

	public Animator cubeAnimator;

	public ParticleSystem ps;

	public GameObject matchParticles;

	public Transform back;

	public Transform front;

	public GameObject mainObject;

	public bool isMoved;

	public Vector3 startPos;

	public SpriteRenderer badge;

	public GainReward memoKey;

	public GainReward coin;

	public GainReward diamond;

	private Vector3 lastNormal;

	private Transform lastCube;

	public bool active;

	/// <summary>
	/// The click gate that OnMouseDown1 checks. Destroy clears it, and nothing in this class sets
	/// it back.
	/// </summary>
	public bool isActive = true;
}
