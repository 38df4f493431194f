/*
 * Shows scripted chat bubbles from two senders, God and Lucifer, each working through its own
 * message list in load order. Start fills both lists through ResourceLoader. Each send spawns a
 * bubble, puts the sender in its first text and the next message in its second, then removes it
 * after 4.5 seconds. Once a list is used up, further sends for it do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TextManager : MonoBehaviour
{
    public static TextManager Instance;

    private List<string> godMessages;
    private List<string> satanMessages;

    [SerializeField] private GameObject textMessageContainer;
    [SerializeField] private GameObject textMessagePrefab;
    private System.Random randomGenerator;
    private int godMessageIndex;
    private int satanMessageIndex;

    /// <summary>
    /// Duplicate managers destroy themselves, keeping the first as Instance.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        } 
    }

    private void Start()
    {
        randomGenerator = new System.Random();
        godMessages = new List<string>();
        satanMessages = new List<string>();
        ResourceLoader.LoadTextMessages(godMessages, satanMessages);
    }

    public void SendGodMessage()
    {
        if (godMessageIndex < godMessages.Count)
        {
            GameObject textMessage = Instantiate(textMessagePrefab, textMessageContainer.transform);
            textMessage.GetComponentsInChildren<TMPro.TextMeshProUGUI>()[0].text = "God";
            // The index advances only when a message is shown, so each message appears at most
            // once.
            textMessage.GetComponentsInChildren<TMPro.TextMeshProUGUI>()[1].text = godMessages[godMessageIndex];
            godMessageIndex++;
            Destroy(textMessage, 4.5f);
        }
    }

    public void SendLuciferMessage()
    {
        if (satanMessageIndex < satanMessages.Count)
        {
            GameObject textMessage = Instantiate(textMessagePrefab, textMessageContainer.transform);
            textMessage.GetComponentsInChildren<TMPro.TextMeshProUGUI>()[0].text = "Lucifer";
            textMessage.GetComponentsInChildren<TMPro.TextMeshProUGUI>()[1].text = satanMessages[satanMessageIndex];
            satanMessageIndex++;
            Destroy(textMessage, 4.5f);
        }
    }
}
