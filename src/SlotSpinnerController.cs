/*
 * Animates a vertical reel of avatar images that spins and then stops on the opponent's avatar.
 * After the gameplay graphics event and a half-second delay, StartSpin loads the sprites, stacks
 * the images one slot apart and accelerates into a constant spin. OpponentFound appends the
 * opponent sprite and waits for acceleration to end. It then decelerates and moves the sprite
 * index so that the next wrap to index zero eases the reel to a stop on that sprite. Only one spin
 * coroutine runs at a time, held in spinCoroutine.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SimpleUI;
using UnityEngine.SceneManagement;

public class SlotSpinnerController : MonoBehaviour
{
    
    [SerializeField]
    private RectTransform slotRect;
    [SerializeField]
    private Image[] images;

    /// <summary>
    /// Sets which way the images move along y. The layout, the wrap test in Spin and the stop test
    /// all multiply by this value.
    /// </summary>
    [SerializeField]
    [Range(-1,1)]
    private int spinDirection = 1;
    /// <summary>
    /// LoadSprites fills this with avatar-1, avatar-2 and so on until the first missing name.
    /// OpponentFound may then append one more sprite at the end.
    /// </summary>
    List<Sprite> sprites = new List<Sprite>();
    /// <summary>
    /// RecalculateSpeed multiplies these speeds by Screen.height. The spin coroutines then multiply
    /// the result by Time.deltaTime to get each frame's position step.
    /// </summary>
    [SerializeField]
    private float spinSpeed = 1;
    [SerializeField]
    private float deceleratedSpinSpeed = 0.1f;
    [SerializeField]
    private float startSpinSpeed;
    [SerializeField]
    private float accelerationTime = 1;
    [SerializeField]
    private float decelerationTime = 1;    
    [SerializeField]
    private AnimationCurve accelerationCurve;
    [SerializeField]
    private AnimationCurve decelerationCurve;
    [SerializeField]
    private AnimationCurve stopCurve;

    private bool isInitialized = false;
    private int nextSpriteID;
    private float currentSpeed;    
    private float recalculatedSpinSpeed;
    private float recalculatedStartSpinSpeed;
    private float recalculatedDeceleratedSpinSpeed;

    /// <summary>
    /// canBreak becomes true when acceleration ends, so deceleration cannot start in the middle of
    /// it. canStop becomes true when deceleration ends, which arms the stop check in Spin.
    /// </summary>
    private bool canStop;
    private bool canBreak;    
    private Coroutine spinCoroutine;

    private float trueSlotHeight;

    void Start()
    {
        NotificationCenter.Instance.GameplayGraphicsLoadedEvent += RunSpin;
        NotificationCenter.Instance.GameplayBundleLoadedEvent += InitCoinDeductionUI;        
    }

    void OnDestroy()
    {
        NotificationCenter.Instance.GameplayGraphicsLoadedEvent -= RunSpin;
        NotificationCenter.Instance.GameplayBundleLoadedEvent -= InitCoinDeductionUI;
    }

    private void Init()
    {
        isInitialized = false;
        canStop = false;
        canBreak = false;
        nextSpriteID = 0;
        RecalculateSpeed();    
        currentSpeed = recalculatedStartSpinSpeed;
        LoadSprites();
        AudioMgr.instance.GentlyStopMusic();

        // Slot height rescaled by reference height over screen height. Example: size 200, scale
        // 0.5, reference height 1920 and screen height 960 give 200*0.5*1920/960 = 200. The layout
        // and wrap distances use this value.
        trueSlotHeight  = slotRect.sizeDelta.y*slotRect.lossyScale.y*GameplayUIReferences.Instance.foregroundCanvasScaler.referenceResolution.y / Screen.height;
        // There must be at least as many sprites as images. If not, isInitialized stays false and
        // StartSpin returns without moving anything.
        if(sprites.Count < images.Length)
        {
            Debug.LogError("sprites are not loaded");
            return;
        }
        // Image i is placed at -spinDirection*i*slotHeight. With direction 1, image 0 sits in the
        // slot and the others stack below it, each taking the next sprite in order.
        for(int i = 0; i < images.Length; i++)
        {            
            //Set size of images to the size of the slot
            images[i].GetComponent<RectTransform>().sizeDelta = slotRect.sizeDelta;
            //Set image position
            images[i].transform.localPosition = new Vector3(0, -spinDirection*i*(trueSlotHeight), 0);
            images[i].sprite = GetNextSprite();
        }
        isInitialized = true;
    }

    private void InitCoinDeductionUI()
    {
        int world =  PreferencesConfig.preferences.world;
        // The selected world's entry fee is passed as both arguments to the coin deduction setup.
        int entryFee = WorldsManager.Instance.GetWorld(world).entryfee;
        GameplayUIReferences.Instance.coinDeductionUI.Init(entryFee, entryFee);
    }

    private void RecalculateSpeed()
    {   
        recalculatedSpinSpeed  = spinSpeed*Screen.height;
        recalculatedStartSpinSpeed  = startSpinSpeed*Screen.height;
        recalculatedDeceleratedSpinSpeed = deceleratedSpinSpeed*Screen.height;   
    }

    public void StartSpin()
    {
        Init();
        if(!isInitialized)
        {
            return;
        }
        StartAccelerationCoroutine();
    }    

    public void OpponentFound(Sprite opponentSprite)
    {
        AudioMgr.instance.GentlyStopMusic();
        AddOpponentSpriteTosprites(opponentSprite);
        StartCoroutine(BreakSpinDelayed());
    }

    IEnumerator BreakSpinDelayed()
    {
        while(!canBreak)
        {
            yield return null;
        }
        BreakSpin(delegate(){            
            // Moves the index so the last sprite, the opponent's, is handed out just before the
            // index wraps to 0: an index of 0 or 1 becomes Count-2, anything else becomes Count-1.
            // Example: 5 avatars plus the opponent give Count 6, so index 3 becomes 5. If the
            // opponent sprite was null, nothing was appended and the reel stops on the last
            // avatar.
            nextSpriteID = sprites.Count - (nextSpriteID > 1 ? 1 : 2);
        });
    }

    private void StartAccelerationCoroutine()
    {        
        StopSpinCoroutine();
        // Any running spin coroutine is stopped first, so a replaced phase never fires its end
        // callback.
        spinCoroutine = StartCoroutine(AccelerationCoroutine(accelerationTime, currentSpeed, recalculatedSpinSpeed, accelerationCurve, delegate(){
            StartConstantSpeedCoroutine();
            canBreak = true;
        }));
    }
    
    private void StartConstantSpeedCoroutine()
    {
        StopSpinCoroutine();
        spinCoroutine = StartCoroutine(ConstantSpeedCoroutine());
    }

    private void StartDecelarionCoroutine(UnityAction onEnd)
    {
        StopSpinCoroutine();
        spinCoroutine = StartCoroutine(AccelerationCoroutine(decelerationTime, currentSpeed, recalculatedDeceleratedSpinSpeed, decelerationCurve, onEnd));
    }

    private void StartToStopCoroutine(int drawnImageID)
    {
        StopSpinCoroutine();
        // Passing the current speed makes the stop ease down from the reel's speed at that moment.
        spinCoroutine = StartCoroutine(ToStopCoroutine(drawnImageID, currentSpeed, null));
    }

    private void StopSpinCoroutine()
    {
        if(spinCoroutine != null)
        {            
            StopCoroutine(spinCoroutine);
            spinCoroutine = null;            
        }
    }

    private void BreakSpin(UnityAction onEnd)
    {
        StopSpinCoroutine();
        StartDecelarionCoroutine(delegate(){
            StartConstantSpeedCoroutine();
            canStop = true;
            if(onEnd != null)
            {
                onEnd.Invoke();
            }
        });
    }

    /// <summary>
    /// Each frame, currentSpeed is interpolated between the two speeds at the curve's value for the
    /// elapsed fraction, and the reel moves by speed times frame time. The last frame can run past
    /// the duration, so the speed is pinned to endSpeed before onEnd runs.
    /// </summary>
    IEnumerator AccelerationCoroutine(float accelerationTime, float startSpeed, float endSpeed, AnimationCurve speedCurve, UnityAction onEnd)
    {
        float timePast = 0;
        while(timePast < accelerationTime)
        {
            timePast += Time.deltaTime;
            currentSpeed = Mathf.Lerp(startSpeed, endSpeed, speedCurve.Evaluate(timePast/accelerationTime));
            Spin(currentSpeed*Time.deltaTime);
            yield return null;                
        }
        currentSpeed = endSpeed;
        if(onEnd != null)
        {                
            onEnd.Invoke();
        }
    }

    IEnumerator ConstantSpeedCoroutine()
    {
        while(true)
        {
            Spin(currentSpeed*Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator ToStopCoroutine(int drawnImageID, float startSpeed, UnityAction onEnd)
    {            
        // Speed is Lerp(startSpeed, 0, stopCurve(distance / slot size)), so the curve sets how the
        // reel slows over the remaining distance. The loop ends once the chosen image is within
        // one unit of the centre on its incoming side.
        float distanceToSlot = Mathf.Abs(images[drawnImageID].transform.localPosition.y);            

        while(images[drawnImageID].transform.localPosition.y * spinDirection < -1)
        {
            currentSpeed = Mathf.Lerp(startSpeed, 0, stopCurve.Evaluate(distanceToSlot/slotRect.sizeDelta.y));
            Spin(currentSpeed*Time.deltaTime);
            distanceToSlot = Mathf.Abs(images[drawnImageID].transform.localPosition.y);
            yield return null;
        }
        currentSpeed = 0;
        // Every image is hidden, then the chosen one is snapped to the centre at full opacity, so
        // only the result shows.
        for(int i = 0; i < images.Length; i++)
        {
            images[i].color = new Color(1, 1, 1, 0);
        }

        images[drawnImageID].transform.localPosition = new Vector3(0, 0, 0);
        images[drawnImageID].color = new Color(1, 1, 1, 1);
        if(onEnd != null)
        {                
            onEnd.Invoke();                
        }

        // Outside the tutorial, the end of the stop opens booster selection, runs the coin
        // deduction, starts the customization timer, shows the start button and hides the cancel
        // button.
        if(SceneManager.GetActiveScene().name != "TutorialScene")
        {         	 
            GameplayUIReferences.Instance.boosterSelectionUI.gameObject.SetActive(true);
            GameplayUIReferences.Instance.coinDeductionUI.RunDeduction();
            GameplayUIReferences.Instance.customizationClock.Timer();
            GameplayUIReferences.Instance.customizationUI.SetStartButtonActive(true);					
            GameplayUIReferences.Instance.customizationUI.SetCancelButtonActive(false);
        }
    }

    private void Spin(float distance)
    {
        for(int i = 0; i < images.Length; i++)
        {
            // Images move in world space, but the wrap test uses local y. An image that passes one
            // slot beyond the centre gets the next sprite and moves to the far end of the stack,
            // keeping its overshoot. Example: direction 1, 3 images and slot height 100 move an
            // image at local y 104 to -200 + 4 = -196.
            images[i].transform.position += new Vector3(0, spinDirection*distance, 0);
            float newDistance = images[i].transform.localPosition.y - spinDirection*trueSlotHeight;
            if(newDistance*spinDirection > 0)
            {
                // The spin sound plays on each wrap only after the booster tutorial is finished.
                if(TutorialBooster.CheckIfTutorialIsFinished())
                {
                    AudioMgr.instance.PlaySlotSpinOnce();
                }
                SetNextImage(images[i]);
                images[i].transform.localPosition = new Vector3(0, -spinDirection*(images.Length - 1)*trueSlotHeight + newDistance, 0);
                // This is checked right after the sprite swap, so the stop targets the image that
                // just received the last sprite before the index wrapped to 0.
                CheckIfCanStopThenStop(i);
            }
        }
    }

    private void SetNextImage(Image image)
    {        
        SimpleUIMethods.SetImageSpriteSecure(image, GetNextSprite());
    }

    private Sprite GetNextSprite()
    {
        // Hands out sprites in turn: it returns the current index and wraps to 0 after the last
        // sprite. An empty list throws.
        Sprite toReturn = sprites[nextSpriteID];
        nextSpriteID++;
        if(nextSpriteID >= sprites.Count)
        {
            nextSpriteID = 0;
        }
        return toReturn;
    }

    private void CheckIfCanStopThenStop(int drawnImageID)
    {
        if(canStop && nextSpriteID == 0)
        {
            StartToStopCoroutine(drawnImageID);
        }
    }

    private void AddOpponentSpriteTosprites(Sprite opponentSprite)
    {
        if(opponentSprite != null)
        {
            sprites.Add(opponentSprite);
        }
    }

    private void LoadSprites()
    {
        // The list is cleared first, so an opponent sprite appended earlier is dropped on each new
        // spin.
        sprites.Clear();
        int i = 1;       
        while(i != -1)
        {
            Sprite sprite = SharedGraphics.shared.GetSprite("avatar-" + i);
           

            if(sprite != null)
            {
                sprites.Add(sprite);
                i++;
            }
            else
            {
                i = -1;
            }
        }
    }

    private void RunSpin()
    {
        StartCoroutine(RunSpinDelayed());
    }

    /// <summary>
    /// Waits half a second, then starts the spinner held in GameplayUIReferences, which need not be
    /// this component.
    /// </summary>
    IEnumerator RunSpinDelayed()
    {
        yield return new WaitForSeconds(0.5f);
        GameplayUIReferences.Instance.slotSpinner.StartSpin();
    }
}
