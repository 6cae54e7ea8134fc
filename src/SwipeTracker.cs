using UnityEngine;

/// <summary>
/// Turns mouse drags and single-finger touches into swipe reports. Mouse swipes go to
/// NotificationCenter as "HORIZONTAL" or "VERTICAL"; touch swipes are only logged.
/// </summary>
public class SwipeTracker : MonoBehaviour 

{
    // private variables for storing internal state data
    private float startTime;
    /// <summary>
    /// Shared by the mouse and touch paths, so a touch that begins while a mouse drag is pending
    /// overwrites the mouse start point.
    /// </summary>
    private Vector2 startPos;
    private bool couldBeSwipe;
    private bool couldBeSwipeTouch;

    // Here are public settings you can tweak in the Inspector. 
    // These are pixel distances - not 'percentages'.
    // These are up here so that you don't have to modify any code below when you're just adjusting how much sensitivity the script has to a player's swipe.


    // comfortZone simply describes how much the player can move their finger (in pixels) before the script decides they're making a swipe.
    // Increasing this will require a longer/faster swipe to register. 
    // Decreasing it will make it easier to perform swipes.
    public float comfortZone;

    // minSwipeDist is how far the player has to swipe BEFORE letting go for the script to register the movement as a swipe.
    // Increasing this will require a longer/more deliberate swipe.
    // Decreasing it makes the swipes easier to perform, though they can be more unwieldy to control and perform accurately.
    private float minSwipeDist;

    // maxSwipeTime is the longest amount of time that can go by before we stop caring
    //     because the player is just ambling their finger from one side of the screen to the other.
    // Increasing this makes it so that players can perform ultra-slow swipes and they'll still recognize it.
    // Decreasing it will mean that for a player to make a swipe, their entire swipe time should be pretty short. Making this too a really low value may make swipes difficult.
    private float maxSwipeTime;

    /// <summary>
    /// Never read or written after initialisation.
    /// </summary>
    private bool clicked = false;



    void Update()
    {

        // LEFT OR RIGHT - editor/desktop swipe


        // if the player has just pressed the left mouse button ...
        if (Input.GetMouseButtonDown(0))
		{

            // ... then this may turn out to be a swipe ...
            couldBeSwipe = true;


            // ... so we need to store the current time and mouse position so that we can compare once they let go.
            startPos = Input.mousePosition;

            // Recorded but never compared on the mouse path; mouse swipes have no time limit.
            startTime = Time.time;
        }

        // if they're still holding the mouse button and this could be a swipe ...
        // this runs for every frame that they're still holding the mouse button down 
        if (couldBeSwipe)
		{

            // ... check to see if they've gone outside the 'comfort zone' for swipes, and if they have ...
            if (Mathf.Abs(startPos.x - Input.mousePosition.x) + Mathf.Abs(startPos.y - Input.mousePosition.y) > comfortZone)
            {

                // ... then flag it as not possibly a swipe anymore (we don't want them doing the same swipe multiple times per second, so we need to reset the touch status);
                couldBeSwipe = false;


                // the horizontal movement is bigger than the vertical one, so this is a horizontal swipe ...
                if (Mathf.Abs(startPos.x - Input.mousePosition.x) > Mathf.Abs(startPos.y - Input.mousePosition.y))
                {
                    // Fires once per press, because couldBeSwipe is cleared first, so holding and
                    // wiggling the mouse cannot send repeated swipes.
                    NotificationCenter.Instance.OnSwipe ("HORIZONTAL");
                }
                else
                {
                    NotificationCenter.Instance.OnSwipe ("VERTICAL");
                }

            }


            // ... if the player lets go of the mouse button ...
            if (Input.GetMouseButtonUp(0))
		{

                // ... then we don't have a swipe ...
                couldBeSwipe = false;
               



            }
        }


  

        // --------

        // TOUCH



        // if they're using touches instead of a keyboard and they've got one touch at least ...
        if (Input.touchCount > 0)
		{

            // get this touch
            Touch touch = Input.touches[0];

            // switch on this touch's phase, which can be: began, moved, stationary, ended or canceled
            switch (touch.phase)
			{

                // BEGAN means that they've just touched the screen, so ...
                case TouchPhase.Began:

                    // absolutely possibly a swipe, since we're starting to detect now
                    couldBeSwipeTouch = true;

                    // touch position is just touch position xy coordinates in pixels
                    startPos = touch.position;

                    // store the time that the touch began so that we can see how long they spent in the threshold area for quick swipes
                    startTime = Time.time;

                    // Only the first touch is read, so a second finger is ignored for swipe
                    // detection.
                    break;

                // MOVED means they're still holding the touch but starting to register a movement ...
                case TouchPhase.Moved:

                    // make sure they don't go into the up/down comfort zone
                    if (Mathf.Abs(touch.position.y - startPos.y) > comfortZone)
				{
                        // Only vertical drift is checked here, unlike the mouse path, which sums
                        // both axes (Manhattan distance).
                        couldBeSwipeTouch = false;
                    }

                    break;

                // ... and if the player stopped moving the touch, cancel the swipe
                case TouchPhase.Stationary:

                    // A finger that pauses even one frame forfeits the swipe, so only continuous
                    // motion counts.
                    couldBeSwipeTouch = false;

                    break;



                // ENDED means they've stopped holding the touch ...
                case TouchPhase.Ended:

                    // calculate the change in time since they touched to the time that they stopped ...
                    float swipeTime = Time.time - startTime;

                    // ... and a few calculations as to how far they swiped ...
                    Vector2 endPos = touch.position;

                    // minSwipeDist and maxSwipeTime are private and never assigned, so both stay
                    // 0. swipeTime < 0 is never true, so this branch never logs.
                    float swipeDist;

                    Vector2 swipeVec = endPos - startPos;

                    swipeDist = swipeVec.magnitude;


                    // ... then, if they could be swiping (not crossed to the up/down comfort zone), if their swipe happened quickly enough (like, not they just ambled their finger across the screen), 
                    // and make sure they've gone a minimum distance before calling it a swipe ...
                    if (couldBeSwipeTouch && (swipeTime < maxSwipeTime) && (swipeDist > minSwipeDist))
				{
                        // phew - we checked all conditions
                        float directionSwipe = Mathf.Sign (touch.position.y - startPos.y);
			            // Sign gives +1 for upward, -1 for downward and +1 for no vertical change,
			            // because Mathf.Sign(0) is 1.
			            Debug.Log("SWIPE: " + directionSwipe);
                    
				}

                    break;

            }

        }



    }



}
