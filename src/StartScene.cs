/*
 * Title screen. On load it forces a 576x1024 windowed resolution. On login it triggers the icon
 * and fade loading animations, then loads build index 1 after 1.3 seconds so the fade has time to
 * play.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartScene : MonoBehaviour
{
    [SerializeField] private Image fadeImage;
    [SerializeField] private Image icon;

    public void Awake()
    {
        Screen.SetResolution(576, 1024, false);
        Debug.Log(Screen.currentResolution);
    }

    public void OnLoginClicked()
    {
        icon.GetComponent<Animator>().SetTrigger("bLoading");
        fadeImage.GetComponent<Animator>().SetTrigger("bLoading");
        StartCoroutine(LoadSceneAfterDelay());
    }

    private IEnumerator LoadSceneAfterDelay()
    {
        yield return new WaitForSeconds(1.3f);
        SceneManager.LoadScene(1);
    }
}
