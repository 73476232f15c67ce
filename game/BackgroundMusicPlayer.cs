using UnityEngine;

/// <summary>
/// Plays the level music and the ambient sound on two looping AudioSources of the game root,
/// with the volumes from the player's system settings.
/// </summary>
public class BackgroundMusicPlayer : MonoBehaviour
{
    private static BackgroundMusicPlayer m_Instance;

    public static BackgroundMusicPlayer Instance { get { return m_Instance; } }

    private AudioSource m_MusicSource;
    private AudioSource m_AmbientSource;

    public float musicVolume
    {
        get { return m_MusicSource.volume; }
        set { m_MusicSource.volume = value; }
    }

    public float ambientVolume
    {
        get { return m_AmbientSource.volume; }
        set { m_AmbientSource.volume = value; }
    }

    void Awake()
    {
        m_Instance = this;
    }

    void OnDestroy()
    {
        if (m_Instance == this)
        {
            m_Instance = null;
        }
    }

    /// <summary>
    /// Creates both sources and applies the saved volumes; the player records must be loaded.
    /// </summary>
    public void Init()
    {
        m_MusicSource = gameObject.AddComponent<AudioSource>();
        m_MusicSource.loop = true;
        m_AmbientSource = gameObject.AddComponent<AudioSource>();
        m_AmbientSource.loop = true;

        SystemSetRecord setRecord = PlayerRecordManager.Instance.SystemSetRecord();
        musicVolume = setRecord.MusicVolume;
        ambientVolume = setRecord.AmbientVolume;
    }

    /// <summary>
    /// Replaces the music clip; it starts with the next Play.
    /// </summary>
    public void ChangeMusic(AudioClip clip)
    {
        m_MusicSource.clip = clip;
    }

    public void Play()
    {
        m_MusicSource.Play();
        if (m_AmbientSource.clip != null)
        {
            m_AmbientSource.Play();
        }
    }

    public void Stop()
    {
        m_MusicSource.Stop();
        m_AmbientSource.Stop();
    }

    public void Unmute()
    {
        m_MusicSource.mute = false;
        m_AmbientSource.mute = false;
    }

    public void UnmuteJustAmbient()
    {
        m_AmbientSource.mute = false;
    }

    public void UnmuteJustMustic()
    {
        m_MusicSource.mute = false;
    }
}
