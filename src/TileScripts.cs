/*
 * Runs one card tile of a card-matching grid: it applies the front texture and localized tier
 * labels, turns clicks into reveal requests, and drives the tile's Animator through pop-up,
 * reveal, hide and destroy. Each animation method first checks whether the Animator is already in,
 * or moving into, a state with the matching tag, and skips the trigger if so. Reveal and Destroy
 * look up the card's level in the current world's card list to choose tier graphics and the death
 * effect. DestroyCard then spawns pooled reward particles that fly to UI goals. Start subscribes
 * ChangeFront to the bundle-loaded event, and OnDestroy removes it along with the overtime handler
 * that Reveal and SubscribeToOnOverTime manage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TileScripts : MonoBehaviour
{
	/// <summary>
	/// Tiers come from card levels through GetTileType: level 1 is normal, 2 is epic, 3 is
	/// legendary, and any other level falls back to normal.
	/// </summary>
	public enum TileType
	{
		tileNormal,
		tileEpic,
		tileLegendary
	}

	/// <summary>
	/// This material is static, so it is shared by every tile. The first tile to run Start creates
	/// it and sets generatedmatt, and later tiles reuse it.
	/// </summary>
	public static Material matt;
	public static bool generatedmatt;
	public Animator cubeAnimator;
	public ParticleSystem ps;
	public Transform back;
	private MeshRenderer backMeshRenderer;
	public Transform front;
	/// <summary>
	/// When set from outside, this makes MoveCoroutine leave its loop without snapping to the end
	/// or invoking its callback.
	/// </summary>
	public bool isMoving;
	/// <summary>
	/// Recorded in Start. Hide and HideOnSync restore only its z, undoing the z shift made by PopUp
	/// and Reveal.
	/// </summary>
	public Vector3 startPos;
	public Transform badge;
	public GainReward memoKey;
	public GainReward coin;
	public GainReward diamond;
	public GainReward energyParticle;
	/// <summary>
	/// Cleared by both destroy paths and by PopUp in the tutorial scene. CanBeClicked requires it,
	/// and SimpleDestroy does nothing when it is already false.
	/// </summary>
	public bool isActive = true,
			animationDone = true;
	public Texture shadowTexture;
	private CardModel cardModel;
	[SerializeField] private CardAnimationEvents cardAnimationEvents;
	[SerializeField] private ParticleSystem TileTierParticles;
	[SerializeField] private GameObject level2Gfx;
	[SerializeField] private TextMeshPro level2Text;
	[SerializeField] private GameObject level3Gfx;
	[SerializeField] private TextMeshPro level3Text;
	[SerializeField] private GameObject deathAnimationNormal;
	[SerializeField] private GameObject deathAnimationEpic;
	[SerializeField] private GameObject deathAnimationLegendary;
	/// <summary>
	/// Number of energy balls per card level in DestroyCard. A level outside 1 to 3 spawns none.
	/// </summary>
	[SerializeField] private int EnergyBallsCountForLevel1Card = 3;
	[SerializeField] private int EnergyBallsCountForLevel2Card = 4;
	[SerializeField] private int EnergyBallsCountForLevel3Card = 5;


	public Vector3 EnergyBallStartVectorFrom = new Vector3(1f, 0f, 0f);
	public Vector3 EnergyBallStartVectorTo = new Vector3(0f, 1f, 0f);
	
	/// <summary>
	/// Chosen by SetDeathAnimationType and instantiated by SpawnAnimation. It stays null until a
	/// non-instant Destroy selects it.
	/// </summary>
	private GameObject deathAnimation;

	private void Awake()
	{
		cardModel = GetComponent<CardModel>();
		
		// Builds labels such as "level 2" from the localized word followed by the localized
		// number.
		level2Text.text = string.Format("{0} {1}", 
			Localization.GetLocalizedString("Shared/level", "level"), 
			Localization.GetLocalizedNumber(2));
		level3Text.text = string.Format("{0} {1}", 
			Localization.GetLocalizedString("Shared/level", "level"), 
			Localization.GetLocalizedNumber(3));
	}

	private void Start()
	{
		Renderer component = front.gameObject.GetComponent<Renderer>();
		if (!generatedmatt)
		{
			matt = new Material(Shader.Find("Mobile/Unlit (Supports Lightmap)"));
			component.material = matt;
			generatedmatt = true;
		}
		else
		{
			component.material = matt;
		}
		backMeshRenderer = back.GetComponent<MeshRenderer>();
		// The back face stays hidden until PopUp or Reveal activates it.
		back.gameObject.SetActive(false);
		NotificationCenter.Instance.GameplayBundleLoadedEvent += ChangeFront;
		// Any exception from this first ChangeFront is swallowed. The subscription above applies
		// the front again when the gameplay bundle loads.
		try
		{
			ChangeFront();
		}
		catch
		{
		}
		// Hide and ChangeLayer return the tile to layer 8. PopUp and Reveal move it to layer 2,
		// Unity's Ignore Raycast layer, so a raised card stops receiving raycasts.
		gameObject.layer = 8;
		startPos = transform.position;
		SetParticlesVisible(false);
	}

	private void OnDestroy()
	{
		NotificationCenter.Instance.GameplayBundleLoadedEvent -= ChangeFront;
		NotificationCenter.Instance.TurnOvertimeMessageEvent -= HideOnOverTime;
	}

	/// <summary>
	/// Clears pending triggers so a trigger queued earlier cannot fire after this click starts a
	/// reveal.
	/// </summary>
	public void ResetTriggers()
	{
		cubeAnimator.ResetTrigger("Hideandgoback");
		cubeAnimator.ResetTrigger("Popup");
		cubeAnimator.ResetTrigger("Popupandreveal");
		cubeAnimator.ResetTrigger("Reveal");
	}

	public void ThrowParticles()
	{
		if (ps != null)
		{
			float emissionRate = 0f;
			// A streak below 2 emits nothing. For example, a streak of 3 gives 800 particles per
			// second, and 5 or more gives 1500.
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
			ps.gameObject.SetActive(true);
			// EmissionModule is a handle into the particle system, so setting the rate on this
			// local copy changes the live system.
			ParticleSystem.EmissionModule emission = ps.emission;
			emission.rateOverTime = emissionRate;
			ps.Play();
		}
	}

	public void ShowBadge()
	{
		badge.gameObject.SetActive(true);
	}

	public void HideBadge()
	{
		badge.gameObject.SetActive(false);
	}

	public void SetIcon(string texId, Texture tex)
	{
		backMeshRenderer.material.SetTexture(texId, tex);
	}

	public void SetIcon(Material mat)
	{
		backMeshRenderer.material = mat;
	}

	public void SetIcon(int index)
	{
		// A negative index shows the shadow texture. Any other value indexes
		// GameplayGraphicsConfig.textures directly.
		if (index < 0)
		{
			backMeshRenderer.material.mainTexture = shadowTexture;
		}
		else
		{
			backMeshRenderer.material.mainTexture = GameplayGraphicsConfig.textures[index];
		}
	}

	public void ChangeFront()
	{
		front.GetComponent<Renderer>().material.mainTexture = GameplayGraphicsConfig.front;
	}
	
	public void OnMouseDown1()
	{
		Scene activeScene = SceneManager.GetActiveScene();
		// In the tutorial this bad-click notice fires before any check. A valid click therefore
		// also sends OnTutorialCardClicked after the reveal.
		if (activeScene.name == "TutorialScene")
		{
			NotificationCenter.Instance.OnTutorialBadCardClicked();
		}
		if (!CanBeClicked()) return;

		// Frozen cards log an error and ignore the click.
		if (GridController.Instance.IsCardFrozen(cardModel.index))
		{
			Debug.LogError($"Card @ {cardModel.index} is frozen");
			return;
		}

		ResetTriggers();
		GameplayController.Instance.RevealCard(cardModel);
		if (SceneManager.GetActiveScene().name == "TutorialScene")
		{
			NotificationCenter.Instance.OnTutorialCardClicked();
		}
	}

	private bool CanBeClicked()
	{
		// Missing GameplayUIReferences counts as no running grid animation.
		return gameObject.activeSelf
			&& isActive
			&& (GameplayUIReferences.Instance == null || !GameplayUIReferences.Instance.gridUI.ActiveRunningAnimations());
	}

	public void ChangeLayer()
	{
		gameObject.layer = 8;
	}

	public void Bounce()
	{
		cubeAnimator.SetTrigger("Bounce");
		GetComponentInChildren<CardBoosterAnimatorController>().PlayShineAnimation();
	}

	public void PopUp()
	{
		back.gameObject.SetActive(true);
		if (SceneManager.GetActiveScene().name == "TutorialScene")
		{
			isActive = false;
		}
		NotificationCenter.Instance.NewLogMessage($"[Animations] new PopUp animation {cardModel.index}");
		gameObject.layer = 2;
		// Each call pulls the tile one unit toward negative z, even when the trigger below is
		// skipped.
		transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 1f);
		AnimatorStateInfo currentAnimatorStateInfo = cubeAnimator.GetCurrentAnimatorStateInfo(0);
		// This is the guard used by every animation method: if the layer-0 state, or the state
		// being transitioned into, already has the tag, no trigger is set.
		if (currentAnimatorStateInfo.IsTag("PopUp")
		    || cubeAnimator.IsInTransition(0) && cubeAnimator.GetNextAnimatorStateInfo(0).IsTag("PopUp")) return;
		
		cubeAnimator.SetTrigger("Popup");
	}

	public void Hide()
	{
		SetParticlesVisible(false);
		badge.gameObject.SetActive(false);
		NotificationCenter.Instance.NewLogMessage($"[Animations] new Hide animation {cardModel.index}");
		gameObject.layer = 8;
		cardModel.revealed = false;
		transform.position = new Vector3(transform.position.x, transform.position.y, startPos.z);
		AnimatorStateInfo currentAnimatorStateInfo = cubeAnimator.GetCurrentAnimatorStateInfo(0);
		if (currentAnimatorStateInfo.IsTag("HideAndGoBack")
		    || cubeAnimator.IsInTransition(0) && cubeAnimator.GetNextAnimatorStateInfo(0).IsTag("HideAndGoBack")) return;

		cubeAnimator.SetTrigger("Hideandgoback");
		// The back face is hidden half a second later, after the hide animation has begun. This
		// happens only when the trigger is actually set.
		Invoke("HideFront", 0.5f);
	}

	private void HideFront()
	{
		back.gameObject.SetActive(false);
	}

	public void HideOnSync()
	{
		SetParticlesVisible(false);
		AnimatorStateInfo currentAnimatorStateInfo = cubeAnimator.GetCurrentAnimatorStateInfo(0);
		// When the Animator is in, or entering, a state tagged "1", only the particles are stopped
		// and the tile is otherwise left untouched.
		if (currentAnimatorStateInfo.IsTag("1") || (cubeAnimator.IsInTransition(0) && cubeAnimator.GetNextAnimatorStateInfo(0).IsTag("1"))) return;
		
		badge.gameObject.SetActive(false);
		NotificationCenter.Instance.NewLogMessage($"[Animations] new Hide animation {cardModel.index}");
		gameObject.layer = 8;
		cardModel.revealed = false;
		transform.position = new Vector3(transform.position.x, transform.position.y, startPos.z);
		currentAnimatorStateInfo = cubeAnimator.GetCurrentAnimatorStateInfo(0);
		if (currentAnimatorStateInfo.IsTag("HideAndGoBack")
		    || cubeAnimator.IsInTransition(0) && cubeAnimator.GetNextAnimatorStateInfo(0).IsTag("HideAndGoBack")) return;

		cubeAnimator.SetTrigger("Hideandgoback");
	}

	public void SimpleDestroy(CardConfig card)
	{
		// The guard keeps a second call from starting another reward coroutine.
		if (!isActive)
		{
			return;
		}
		
		Debug.Log("TileScripts destroy start");
		badge.gameObject.SetActive(false);
		isActive = false;
		
		NotificationCenter.Instance.NewLogMessage($"[Animations] new Destroy animation {cardModel.index}");
		NotificationCenter.Instance.NewLogMessage("Starting destroy coroutine for card");
		
		// DestroyCard runs synchronously up to its first yield, so rewards are spawned before the
		// next line deactivates the object, which also ends the coroutine.
		StartCoroutine(DestroyCard(card));
		cubeAnimator.ResetTrigger("Hideandgoback");
		gameObject.SetActive(false);
	}

	public void Destroy(CardConfig card, bool instant)
	{
		badge.gameObject.SetActive(false);
		isActive = false;
		NotificationCenter.Instance.NewLogMessage($"[Animations] new Destroy animation {cardModel.index}");
		cubeAnimator.ResetTrigger("Hideandgoback");
		NotificationCenter.Instance.NewLogMessage("Starting destroy coroutine for card");

		SetParticlesVisible(false);
		
		// An instant destroy picks no death effect and sets no trigger. The tile is only marked
		// inactive and keeps its place.
		if (!instant)
		{
			if (SceneManager.GetActiveScene().name != "TutorialScene")
			{
				// card.value indexes the current world's card list to read the card level.
				SetDeathAnimationType(GetTileType(
					WorldsManager.Instance.GetWorldResponse(PreferencesConfig.preferences.world).cards[card.value].level));
			}
			else
			{
				SetDeathAnimationType(TileType.tileNormal);
			}

			AnimatorStateInfo currentAnimatorStateInfo = cubeAnimator.GetCurrentAnimatorStateInfo(0);
			if (currentAnimatorStateInfo.IsTag("Destroy")
			    || (cubeAnimator.IsInTransition(0) && cubeAnimator.GetNextAnimatorStateInfo(0).IsTag("Destroy"))) return;
			cubeAnimator.SetTrigger("Destroy");
		}
	}

	public void SpawnAnimation()
	{
		// This local shadows the component's transform. It refers to the spawned effect, while
		// this.transform refers to the tile.
		Transform transform = Instantiate(deathAnimation, this.transform.position, Quaternion.identity).transform;

		// GetComponentsInChildren includes the tile itself, so the tile and all of its children
		// take the parent's scale.
		foreach (Transform t in this.transform.GetComponentsInChildren(typeof(Transform)))
		{
			t.localScale = this.transform.parent.localScale;
		}
		
		transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
	}

	public void SetDeathAnimationType(TileType type)
	{
		switch (type)
		{
			case TileType.tileNormal:
				deathAnimation = deathAnimationNormal;
				break;
			case TileType.tileEpic:
				deathAnimation = deathAnimationEpic;
				break;
			case TileType.tileLegendary:
				deathAnimation = deathAnimationLegendary;
				break;
			default:
				deathAnimation = deathAnimationNormal;
				break;
		}
	}

	public void Reveal(int index)
	{
		back.gameObject.SetActive(true);
		// A revealed card drops its overtime handler so an overtime message cannot hide it.
		NotificationCenter.Instance.TurnOvertimeMessageEvent -= HideOnOverTime;
		var lastCardResponse = GameplayModel.Instance.lastCardResult;
		if (lastCardResponse != null)
		{
			Debug.Log($"LastCardRes {lastCardResponse.flags.Count()}");
			// The badge is shown when the last card result carries the "puzzle" flag.
			if (lastCardResponse.flags.Contains("puzzle"))
			{
				Debug.Log("LastCardRes puzzle");
				badge.gameObject.SetActive(true);
			}
		}

		NotificationCenter.Instance.NewLogMessage($"[Animations] new Reveal animation {GetComponent<CardModel>().index}");
		gameObject.layer = 2;
		try
		{
			// Exceptions from the level lookup onward are logged instead of thrown, which leaves
			// the reveal partly applied.
			if (SceneManager.GetActiveScene().name != "TutorialScene")
			{
				SetTileTierGFX(GetTileType(
					WorldsManager.Instance.GetWorldResponse(PreferencesConfig.preferences.world).cards[index].level));
			}
			else
			{
				SetTileTierGFX(TileType.tileNormal);
			}

			Debug.Log($"Revealed card {GameplayModel.Instance.canTap}");
			SetIcon(index);
			this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z - 1f);

			cubeAnimator.ResetTrigger("Hideandgoback");
			AnimatorStateInfo currentAnimatorStateInfo = cubeAnimator.GetCurrentAnimatorStateInfo(0);
			if (currentAnimatorStateInfo.IsTag("Reveal")
			    || (cubeAnimator.IsInTransition(0) && cubeAnimator.GetNextAnimatorStateInfo(0).IsTag("Reveal"))) return;

			cubeAnimator.SetTrigger("Reveal");
			// SetTrigger does not change state until the Animator next updates, so this check sees
			// the same current state as the one above.
			currentAnimatorStateInfo = cubeAnimator.GetCurrentAnimatorStateInfo(0);
			if (currentAnimatorStateInfo.IsTag("PopUp")
			    || (cubeAnimator.IsInTransition(0) && cubeAnimator.GetNextAnimatorStateInfo(0).IsTag("PopUp"))) return;
			
			cubeAnimator.SetTrigger("Popup");
		}
		catch (System.Exception ex)
		{
			Debug.Log($"Card reveal exception: {ex.Message}");
			NotificationCenter.Instance.NewLogMessage("Card reveal exception: " + ex.Message);
		}
	}

	public void SubscribeToOnOverTime()
	{
		// Removing the handler before adding it keeps it from being subscribed twice.
		NotificationCenter.Instance.TurnOvertimeMessageEvent -= HideOnOverTime;
		NotificationCenter.Instance.TurnOvertimeMessageEvent += HideOnOverTime;
	}

	private void HideOnOverTime(TurnResult turnResult)
	{
		// This is a one-shot handler: it unsubscribes itself before deciding anything.
		NotificationCenter.Instance.TurnOvertimeMessageEvent -= HideOnOverTime;

		// The tile is not hidden when the turn has both cards, or when this card is one of them.
		// For example, with firstCard index 4, secondCard null and this card at index 7, the tile
		// hides.
		if ((turnResult.cards.firstCard != null && turnResult.cards.secondCard != null)
		    || (turnResult.cards.secondCard != null && turnResult.cards.secondCard.index == cardModel.index)
		    || (turnResult.cards.firstCard != null && turnResult.cards.firstCard.index == cardModel.index))
		{
			return;
		}
		
		Hide();
	}

	public void StartSpawning(CardConfig card)
	{
		StartCoroutine(DestroyCard(card));
	}

	private IEnumerator DestroyCard(CardConfig card)
	{
		badge.gameObject.SetActive(false);

		try
		{
			RewardType rewardType = RewardType.none;

			Debug.Log("Spawning rewards1");
			// The first extra named "world.quest" gives the reward type by parsing its type
			// string. A parse failure jumps to the catch and also skips the energy balls.
			foreach (var extra in LastTurnResult.turnResult.extras)
			{
				Debug.Log("Spawning rewards2");
				if (extra.name == "world.quest")
				{
					rewardType = (RewardType)System.Enum.Parse(typeof(RewardType), extra.type);
					break;
				}
			}

			Debug.Log("Spawning rewards...");
			// Energy balls spawn only during the player's turn and only when the booster panel can
			// be shown.
			if (MainConfig.Instance.gameplayConf.gameplayState == GameplayState.PlayerTurn
			    && GameplayUIReferences.Instance != null
			    && GameplayUIReferences.Instance.boosterPanelUI.CanShowPanel)
			{
				var cardLevel = WorldsManager.Instance.GetWorldResponse(PreferencesConfig.preferences.world)
					.cards[card.value].level;
				
				var numberOfEnergyBallsToSpawn = 0;
				switch (cardLevel)
				{
					case 1:
						numberOfEnergyBallsToSpawn = EnergyBallsCountForLevel1Card;
						break;
					case 2:
						numberOfEnergyBallsToSpawn = EnergyBallsCountForLevel2Card;
						break;
					case 3:
						numberOfEnergyBallsToSpawn = EnergyBallsCountForLevel3Card;
						break;
				}

				for (var i = 0; i < numberOfEnergyBallsToSpawn; i++)
				{
					// Each ball refreshes the player's energy bar when it lands.
					SpawnReward(card, RewardType.energyParticle, GameplayUIReferences.Instance.EnergyBallGoal, () =>
					{
						GameplayUIReferences.Instance.boosterPanelUI.boosterEnergyBarPlayer.UpdateEnergyBarDynamic();
					});
				}
			}

			if (rewardType != RewardType.none)
			{
				// A quest reward flies to MovementGoal in addition to any energy balls.
				SpawnReward(card, rewardType, GameplayUIReferences.Instance.MovementGoal);
			}
		}
		catch (System.Exception ex)
		{
			Debug.Log("Spawning rewards failed: " + ex.Message);
		}

		yield return new WaitForSecondsRealtime(1f);
	}

	private void SpawnReward(CardConfig card, RewardType rewardName, Transform goal, UnityEngine.Events.UnityAction onEnd = null)
	{
		var minParticleMoveTime = 1.0f;
		GainReward rewardToSpawn = null;
		var particleType = ParticleType.coin;
		// Any type outside these four keeps the coin particle type and the one-second travel time.
		switch (rewardName)
		{
			case RewardType.coins:
				rewardToSpawn = coin;
				particleType = ParticleType.coin;
				break;
			case RewardType.diamonds:
				rewardToSpawn = diamond;
				particleType = ParticleType.diamond;
				break;
			case RewardType.puzzle:
				rewardToSpawn = memoKey;
				particleType = ParticleType.key;
				break;
			case RewardType.energyParticle:
				rewardToSpawn = energyParticle;
				particleType = ParticleType.energy;
				minParticleMoveTime = UnityEngine.Random.Range(0.5f, 1.0f); //to make energy balls land not all at the same time. for coins, diamonds and other stuff it should be the same
				break;
		}

		Debug.Log($"SpawnReward {rewardName}");

		// The tile's screen position, with 10 subtracted from its depth component, is where the
		// pooled particle appears on the foreground canvas.
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
		screenPoint += new Vector3(0f, 0f, -10f);
		
		GainReward rewardGO = ParticelPollingSystem.Insatnce.Spawn(particleType, GameplayUIReferences.Instance.ForegroudCanvas, screenPoint);
		rewardGO.StartMove(rewardGO.transform.position, goal.position, minParticleMoveTime, onEnd);
	}

	public void RunMoveCoroutine(Vector3 endPosition, AnimationCurve curve, float time, UnityEngine.Events.UnityAction onEnd = null)
	{
		// Any running move is stopped first, so a tile has at most one move in progress. An
		// inactive object starts no move.
		StopMoveCoroutine();
		if (gameObject.activeSelf)
		{
			moveCoroutine = StartCoroutine(MoveCoroutine(endPosition, curve, time, onEnd));
		}
	}

	private IEnumerator MoveCoroutine(Vector3 endPosition, AnimationCurve curve, float time, UnityEngine.Events.UnityAction onEnd)
	{
		Vector3 startPosition = transform.position;
		Vector3 directionVector = endPosition - startPosition;
		Vector3 directionVectorNormalized = (endPosition - startPosition).normalized;

		float value = 0;
		float starttime = Time.time;

		while (Time.time - starttime <= time && !isMoving)
		{
			value = curve.Evaluate((Time.time - starttime) / time);
			// A curve value of 0 places the tile at endPosition and 1 at the start. Values above 1
			// push it past the start, away from endPosition, by value−1 units. Example: start
			// (0,0,0), end (10,0,0), value 0.25 gives (7.5,0,0) and value 1.5 gives (−0.5,0,0).
			transform.position = endPosition - directionVector * Mathf.Min(value, 1) - directionVectorNormalized * Mathf.Max(value - 1, 0);
			yield return null;
		}

		// Unless aborted through isMoving, the tile ends exactly at endPosition and onEnd runs
		// once.
		if (!isMoving)
		{
			transform.position = endPosition;
			onEnd?.Invoke();
		}
		else
		{
			StopMoveCoroutine();
		}
	}

	public void StopMoveCoroutine()
	{
		if (moveCoroutine != null)
		{
			StopCoroutine(moveCoroutine);
			moveCoroutine = null;
		}
	}

	private Coroutine moveCoroutine;

	/// <summary>
	/// Epic shows the level-2 graphics and legendary shows the level-3 graphics. Normal and unknown
	/// tiers show neither.
	/// </summary>
	private void SetTileTierGFX(TileType type)
	{
		switch (type)
		{
			case TileType.tileNormal:
				level2Gfx.SetActive(false);
				level3Gfx.SetActive(false);
				break;
			case TileType.tileEpic:
				level2Gfx.SetActive(true);
				level3Gfx.SetActive(false);
				break;
			case TileType.tileLegendary:
				level2Gfx.SetActive(false);
				level3Gfx.SetActive(true);
				break;
			default:
				level2Gfx.SetActive(false);
				level3Gfx.SetActive(false);
				break;
		}
	}

	private void SetParticlesVisible(bool setVisible)
	{
		if (setVisible)
		{
			PlayTierParticles();
		}
		else
		{
			StopTierParticles();
		}
	}


	public void PlayTierParticles()
	{
		TileTierParticles.Play();
	}

	public void StopTierParticles()
	{
		TileTierParticles.Stop();
		// Clear removes particles already emitted, so they vanish at once instead of fading out.
		TileTierParticles.Clear();
	}


	private TileType GetTileType(int cardLevel)
	{
		switch (cardLevel)
		{
			case 1:
				return TileType.tileNormal;
			case 2:
				return TileType.tileEpic;
			case 3:
				return TileType.tileLegendary;
			default:
				return TileType.tileNormal;
		}
	}
}
