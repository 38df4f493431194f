/*
 * Animates one profile card after release: it flies off sideways, returns home, or waits to be
 * pressed. SwipeManager drives it through SetSwipeDirection or MoveTowardsOriginalPosition. A card
 * that moves 1000 units past its start is handed once to GameManager's queue. A left swipe is
 * turned back instead when the profile's stats disallow it.
 */
using UnityEngine;

public class SwipeableObject : MonoBehaviour
{
    /// <summary>
    /// Home position captured in Start, used as the return target and as the origin for the
    /// 1000-unit exit distance.
    /// </summary>
    public Vector3 originalPosition;
    public bool isOnTop;
    [SerializeField] private float moveSpeed;
    [SerializeField] private float rotateBackSpeed;
    private SwipeDirection swipeDirection;
    private bool hasSwipeDirection;
    /// <summary>
    /// Set once the card is queued, stopping movement and repeat queuing.
    /// </summary>
    private bool deletePending;
    private bool isMovingBack;

    private Profile profile;

    private void Start()
    {
        originalPosition = transform.position;
        profile = GetComponent<Profile>();
    }

    private void Update()
    {
        if (hasSwipeDirection && !deletePending)
        {
            // The target is always 100 units ahead, so each frame moves moveSpeed times frame
            // time, capped at 100.
            float offset = swipeDirection == SwipeDirection.LEFT ? -100 : 100;
            transform.position = Vector3.MoveTowards(transform.position, transform.position + new Vector3(offset, 0, 0), moveSpeed * Time.deltaTime);

            if (transform.position.x > originalPosition.x + 1000f)
            {
                deletePending = true;
                GameManager.Instance.AddToQueue(this, SwipeDirection.RIGHT);
            }
            else if (transform.position.x < originalPosition.x - 1000f)
            {
                if (profile.stats.bCanBeSentToHell)
                {
                    deletePending = true;
                    GameManager.Instance.AddToQueue(this, SwipeDirection.LEFT);
                }
                else
                {
                    // Refused left swipe: drop the selection so the pointer stops dragging it, and
                    // switch to the return animation.
                    SwipeManager.Instance.selectedProfile = null;
                    isMovingBack = true;
                    hasSwipeDirection = false;
                }
            }
        }
        else if (isMovingBack)
        {
            transform.position = Vector3.MoveTowards(transform.position, originalPosition, moveSpeed * Time.deltaTime);
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.identity, rotateBackSpeed * Time.deltaTime);
            GetComponent<Profile>().flameContainer.transform.localScale = Vector3.MoveTowards(GetComponent<Profile>().flameContainer.transform.localScale, new Vector3(0, 0, 1), rotateBackSpeed * Time.deltaTime);
            GetComponent<Profile>().heavenContainer.transform.localScale = Vector3.MoveTowards(GetComponent<Profile>().heavenContainer.transform.localScale, new Vector3(0, 0, 1), rotateBackSpeed * Time.deltaTime);

            // Within half a unit the card snaps home and stops, since the rotation Slerp only
            // approaches identity.
            if (Vector3.Distance(transform.position, originalPosition) < 0.5f)
            {
                transform.position = originalPosition;
                transform.rotation = Quaternion.identity;
                GetComponent<Profile>().flameContainer.transform.localScale = new Vector3(0, 0, 1);
                GetComponent<Profile>().heavenContainer.transform.localScale = new Vector3(0, 1, 1);
                isMovingBack = false;
            }
        }
        else if (Input.GetMouseButtonDown(0) && isOnTop && GetComponent<BoxCollider2D>().OverlapPoint(Input.mousePosition))
        {
            SwipeManager.Instance.SetSelectedProfile(gameObject);
        }
    }

    public void MoveTowardsOriginalPosition()
    {
        isMovingBack = true;
    }

    public void SetSwipeDirection(SwipeDirection swipeDirection)
    {
        this.swipeDirection = swipeDirection;
        hasSwipeDirection = true;
    }
}
