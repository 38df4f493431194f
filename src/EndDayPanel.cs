/*
 * Hides the end-of-day panel and asks GameManager to deal the next day.
 */
using UnityEngine;

public class EndDayPanel : MonoBehaviour
{
    public void SetEndDayDisabled()
    {
        gameObject.SetActive(false);
        GameManager.Instance.ChangeToNextDay();
    }
}
