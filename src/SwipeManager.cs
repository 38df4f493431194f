/*
 * Turns mouse or first-finger input into drag-and-swipe gestures on one selected profile card. A
 * card registers itself through SetSelectedProfile when pressed, and Update then moves it with the
 * pointer, tilts it and grows its flame or heaven overlay by how far it has travelled. On release
 * the pointer x is compared with two screen bounds. Past a bound, the card's SwipeableObject gets
 * a direction; otherwise the card is returned, and the selection is cleared.
 */
using UnityEngine;

public class SwipeManager : MonoBehaviour
{
    public static SwipeManager Instance;

    private bool tap;
    private Vector2 startTouch;
    /// <summary>
    /// Card being dragged, or null; cleared on release and also nulled by SwipeableObject when a
    /// left swipe is refused.
    /// </summary>
    public GameObject selectedProfile;
    private float swipeLeftBound;
    private float swipeRightBound;
    /// <summary>
    /// Pointer position minus card position at grab time, so the grabbed point stays under the
    /// pointer instead of the card's centre jumping there.
    /// </summary>
    private Vector3 selectedProfileOffset = Vector3.zero;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }

        Instance = this;
    }

    private void Start()
    {
        // Integer division on screen width: at 1080 pixels the right bound is 540 + 360 = 900 and
        // the left is 540 - 270 = 270, so a left swipe needs less travel from the centre.
        swipeRightBound = (Screen.width / 2) + (Screen.width / 3);
        swipeLeftBound = (Screen.width / 2) - (Screen.width / 4);
    }

    private void Update()
    {
        ResetTapAndSwipes();

        ProcessMouseInput();
        ProcessInitialTouchInput();

        if (selectedProfile)
        {
            if (Input.touches.Length > 0)
            {
                selectedProfile.transform.position = Input.touches[0].position - (Vector2)selectedProfileOffset;
            }
            else
            {
                selectedProfile.transform.position = Input.mousePosition - selectedProfileOffset;
            }

            RotateSelectedProfile();
        }
    }

    private void RotateSelectedProfile()
    {
        float rotationFactor = 0f;

        // The side is chosen against this object's own x. InverseLerp clamps to 0..1: with this
        // object at 540 and the left bound at 270, a card at x = 405 gives 0.5, scaling the flame
        // overlay to half.
        if (selectedProfile.transform.position.x < transform.position.x)
        {
            rotationFactor = Mathf.InverseLerp(
                transform.position.x, 
                swipeLeftBound, 
                selectedProfile.transform.position.x);

            selectedProfile.GetComponent<Profile>().flameContainer.transform.localScale = new Vector3(
                rotationFactor,
                rotationFactor,
                1);

            // Negated so the tilt goes the other way on the left: 0.5 becomes -0.5, a target of
            // +15 degrees.
            rotationFactor *= -1;
        }
        else if (selectedProfile.transform.position.x >= transform.position.x)
        {
            rotationFactor = Mathf.InverseLerp(
                transform.position.x, 
                swipeRightBound, 
                selectedProfile.transform.position.x);

            selectedProfile.GetComponent<Profile>().heavenContainer.transform.localScale = new Vector3(
                rotationFactor, 
                1,
                1);
        }

        // Eases toward at most 30 degrees of tilt instead of setting it, at a rate scaled by frame
        // time.
        selectedProfile.transform.rotation = Quaternion.Slerp(
            selectedProfile.transform.rotation, 
            Quaternion.Euler(0, 0, -30 * rotationFactor),
            10f * Time.deltaTime);
    }

    private void ProcessMouseInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            tap = true;
            startTouch = Input.mousePosition;
        }

        else if (Input.GetMouseButtonUp(0))
        {
            if (selectedProfile)
            {
                if (Input.mousePosition.x >= swipeRightBound)
                {
                    selectedProfile.GetComponent<SwipeableObject>().SetSwipeDirection(SwipeDirection.RIGHT);
                }
                else if (Input.mousePosition.x <= swipeLeftBound)
                {
                    selectedProfile.GetComponent<SwipeableObject>().SetSwipeDirection(SwipeDirection.LEFT);
                }
                else
                {
                    selectedProfile.GetComponent<SwipeableObject>().MoveTowardsOriginalPosition();
                }
            }

            // Runs after the direction is handed over, so the card's SwipeableObject finishes the
            // motion alone.
            Reset();
        }
    }

    private void ProcessInitialTouchInput()
    {
        if (Input.touches.Length > 0)
        {
            Touch currentTouch = Input.touches[0];
            if (currentTouch.phase == TouchPhase.Began)
            {
                AudioManager.Instance.PlayHmmSound(1f);
                tap = true;
                startTouch = Input.touches[0].position;
            }
            else if (currentTouch.phase == TouchPhase.Ended || currentTouch.phase == TouchPhase.Canceled)
            {
                if (selectedProfile)
                {
                    if (Input.touches[0].position.x >= swipeRightBound)
                    {
                        selectedProfile.GetComponent<SwipeableObject>().SetSwipeDirection(SwipeDirection.RIGHT);
                    }
                    else if (Input.touches[0].position.x <= swipeLeftBound)
                    {
                        selectedProfile.GetComponent<SwipeableObject>().SetSwipeDirection(SwipeDirection.LEFT);
                    }
                    else
                    {
                        selectedProfile.transform.position = selectedProfile.GetComponent<SwipeableObject>().originalPosition;
                    }
                }

                Reset();
            }
        }
    }

    public void SetSelectedProfile(GameObject profile)
    {
        selectedProfile = profile;
        selectedProfileOffset = Input.mousePosition - profile.transform.position;
    }

    private void Reset()
    {
        startTouch = Vector2.zero;
        selectedProfile = null;
    }

    private void ResetTapAndSwipes()
    {
        tap = false;
    }
}
