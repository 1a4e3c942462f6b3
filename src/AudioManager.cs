using UnityEngine;

/// <summary>
/// Plays short clips from Resources/Audio while sound is on. Lives on a scene object or is
/// created on first use.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;

    public AudioSource audioSource;
    private bool isOn;

    public static AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AudioManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        isOn = PlayerData.GetUserMate("audio").ToLower() != "false";
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    public void SetAudioStatus(bool on)
    {
        isOn = on;
    }

    public void PlayAudioClip(string name)
    {
        if (!isOn)
        {
            return;
        }
        audioSource.PlayOneShot(Resources.Load<AudioClip>("Audio/" + name));
    }
}
