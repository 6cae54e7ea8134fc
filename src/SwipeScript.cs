/*
 * Turns horizontal touch drags into panel movement on the welcome screen. Each frame it reads
 * every touch. Began decides whether the touch can swipe, Moved drags the panels through
 * WelcomeScreenNavigation.MovePanel, and Ended snaps them with SlideBack. Nothing is done while
 * CustomizationPanel is the current panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipeScript : MonoBehaviour {


    Vector2 fingerStartPos = Vector2.zero;
    Vector2 fingerLastPos = Vector2.zero;
    public float swipeSpeed;
    private float fingerStartTime;
    float minSwipeDist = 50;
    bool isSwipe;
    bool uiTouched;
    float width;
    public EventSystem eventSystem;

    public void OnUiElementTouched()
    {
        Debug.Log("UI touched");
    }

    void Update()
    {

        if (Input.touchCount > 0)
        {

            // All touches share the same fields, so with several fingers each Began overwrites the
            // start state used by the others.
            foreach (Touch touch in Input.touches)
            {
                switch (touch.phase)
                {
                    //On touch
                    case TouchPhase.Began:
                        //Reset variables
                        if (WelcomeScreenNavigation.Instance.GetCurrentPanel().name != "CustomizationPanel")
                        {
                            // If a UI element is selected, the touch is not a swipe. When nothing
                            // is selected, reading .name throws and the catch treats the touch as
                            // a swipe.
                            try
                            {
                                if (EventSystem.current.currentSelectedGameObject.name != null)
                                {
                                    Debug.Log("Cant swipe " + EventSystem.current.currentSelectedGameObject.name);
                                    isSwipe = false;
                                }
                                else
                                {
                                    isSwipe = true;
                                }
                            }
                            catch
                            {
                                isSwipe = true;
                            }

                            // Width is read again at each touch start and is used by the Moved
                            // case as the drag bound.
                            width = WelcomeScreenNavigation.Instance.GetWidth();
                            fingerStartTime = Time.time;
                            fingerStartPos = touch.position;
                            fingerLastPos = touch.position;
                            Debug.Log(isSwipe);
                        }
                        break;

                    //Touch cancelled
                    case TouchPhase.Canceled:
                        if (WelcomeScreenNavigation.Instance.GetCurrentPanel().name != "CustomizationPanel")
                        {
                            isSwipe = false;
                        }
                        break;

                    //On move
                    case TouchPhase.Moved:
                        if (WelcomeScreenNavigation.Instance.GetCurrentPanel().name != "CustomizationPanel" && isSwipe == true)
                        {
                            float gestureTime = Time.time - fingerStartTime;
                            float gestureDist;
                            Vector2 swipeDeltaPixels = touch.position;

                            // Distance is measured on x from where the touch began. Panels do not
                            // move until it exceeds minSwipeDist (50 px).
                            gestureDist = Mathf.Abs(swipeDeltaPixels.x - fingerStartPos.x);
                            float wp = WelcomeScreenNavigation.Instance.GetWelcomePosition();
                            if (gestureDist > minSwipeDist)
                            {
                                // fingerLastPos stays at the start point until the threshold is
                                // passed, so the first move includes all earlier travel. Example:
                                // start x 100, now 160 gives dist 60 > 50, so the panels move by
                                // 60 * swipeSpeed.
                                Vector2 swipeDelta = touch.position - fingerLastPos;
                                // Dragging is allowed only while the welcome offset is within 1.25
                                // widths. Example: width 1000 allows offsets from -1250 to 1250.
                                if (wp <= width * 1.25f && wp >= -width * 1.25f)
                                {
                                    WelcomeScreenNavigation.Instance.MovePanel(swipeDelta.x * swipeSpeed);
                                }
                                fingerLastPos = touch.position;

                            }
                        }
                        break;

                    //Finger held still
                    case TouchPhase.Stationary:
                        break;

                    //Touch end
                    case TouchPhase.Ended:
                        if (WelcomeScreenNavigation.Instance.GetCurrentPanel().name != "CustomizationPanel" && isSwipe == true)
                        {
                            // On release, the current welcome offset decides which panel to snap
                            // to.
                            WelcomeScreenNavigation.Instance.SlideBack(WelcomeScreenNavigation.Instance.GetWelcomePosition());
                        }
                        break;

                }
            }
        }
    }
}
