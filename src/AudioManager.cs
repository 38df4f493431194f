/*
 * Plays one voice clip at a time through a single AudioSource and picks randomly within each clip
 * group. Every Play method returns without effect while a clip is still playing, so calls never
 * cut each other off. GameManager reaches it through the static Instance.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static AudioManager Instance;
    private AudioSource audioSource;
    private bool bIncreaseVolume;
    [SerializeField] private float increaseSpeed;

    [SerializeField] private AudioClip ohGoodie;
    [SerializeField] private AudioClip[] intros;
    [SerializeField] private AudioClip no;
    [SerializeField] private AudioClip[] sighs;
    [SerializeField] private AudioClip[] messageReplies;
    [SerializeField] private AudioClip[] hmmSounds;
    
    /// <summary>
    /// Created in Start along with audioSource, and every Play method relies on both.
    /// </summary>
    private System.Random randomGenerator;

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

    void Start()
    {
        randomGenerator = new System.Random();
        audioSource = GetComponent<AudioSource>();
        bIncreaseVolume = true;
    }
    void Update()
    {
    }

    public void PlayIntroSound(float volume = 1.0f)
    {
        if(!audioSource.isPlaying)
        {
            audioSource.volume = volume;
            // Next(Length) returns an index from 0 to Length - 1, so any intro can be chosen.
            audioSource.clip = intros[randomGenerator.Next(intros.Length)];
            audioSource.Play();
        }
    }
    public void PlayNoSound(float volume = 1.0f)
    {
        if (!audioSource.isPlaying)
        {
            audioSource.volume = volume;
            audioSource.clip = no;
            audioSource.Play();
        }
    }
    public void PlayMatchSound(float volume = 1.0f)
    {
        if (!audioSource.isPlaying)
        {
            audioSource.volume = volume;
            audioSource.clip = ohGoodie;
            audioSource.Play();
        }
    }
    public void PlayHmmSound(float volume = 1.0f)
    {
        // Next(0, 5) yields 0 to 4, and the <= 2 test passes for 0, 1 and 2, so about 3 calls in 5
        // even try to play.
        int randInt = randomGenerator.Next(0, 5);
        if (!audioSource.isPlaying && randInt <= 2)
        {
            audioSource.volume = volume;
            audioSource.clip = hmmSounds[randomGenerator.Next(hmmSounds.Length)];
            audioSource.Play();
        }

    }
    public void PlayRandomSigh(float volume = 1.0f)
    {
        if (!audioSource.isPlaying)
        {
            audioSource.volume = volume;
            audioSource.clip = sighs[randomGenerator.Next(sighs.Length)];
            audioSource.Play();
        }
    }
    public void PlayMessageRecievedSound(float volume = 1.0f)
    {
        // Uses the same 3-in-5 gate as PlayHmmSound before choosing a random reply clip.
        int randInt = randomGenerator.Next(0, 5);
        if (!audioSource.isPlaying && randInt <= 2)
        {
            audioSource.volume = volume;
            audioSource.clip = messageReplies[randomGenerator.Next(messageReplies.Length)];
            audioSource.Play();
        }
    }
}
