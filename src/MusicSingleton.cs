using UnityEngine;

/// <summary>
/// One music player across scenes: the first one is kept on scene loads, a later one destroys itself.
/// </summary>
public class MusicSingleton : MonoBehaviour
{
    private static MusicSingleton instance;

    public AudioSource musicSource;
    public AudioClip[] levelTracks;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ChangeMusic()
    {
        musicSource.clip = levelTracks[Random.Range(0, levelTracks.Length)];
        musicSource.Play();
    }
}
