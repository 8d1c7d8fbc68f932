using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent audio player, created on first use. Background music has its own source; other
/// music plays in channels keyed by path (several at once, each started at most once); sound
/// effects play once, optionally delayed. Clips are Resources paths.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager m_instance;

    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                new GameObject("[AudioManager]").AddComponent<AudioManager>();
            }
            return m_instance;
        }
    }

    private AudioSource m_bgMusic;
    private List<AudioSource> m_effects = new List<AudioSource>();
    private float m_bgMusicVolume = 1f;
    private Dictionary<string, AudioSource> m_musics = new Dictionary<string, AudioSource>();
    // Delayed music channels not started yet.
    private HashSet<string> m_pending = new HashSet<string>();

    public float bgMusicVolume
    {
        get { return m_bgMusicVolume; }
        set
        {
            m_bgMusicVolume = value;
            m_bgMusic.volume = value;
        }
    }

    private void Awake()
    {
        if (m_instance != null && m_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        m_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bgMusic = gameObject.AddComponent<AudioSource>();
        m_bgMusic.loop = true;
        m_bgMusic.playOnAwake = false;
    }

    /// <summary>
    /// isContinue: the clip goes on if it is already the playing background music.
    /// </summary>
    public void PlayBgMusic(AudioClip clip, bool isContinue)
    {
        if (isContinue && m_bgMusic.clip == clip && m_bgMusic.isPlaying)
        {
            return;
        }
        m_bgMusic.clip = clip;
        m_bgMusic.volume = m_bgMusicVolume;
        m_bgMusic.Play();
    }

    /// <summary>
    /// A looping channel keyed by the clip's name.
    /// </summary>
    public void PlayMusic(AudioClip clip)
    {
        StartMusic(clip.name, clip, 1f, true);
    }

    /// <summary>
    /// delay: start on the next frame. keepIfPlaying: a channel already playing is not restarted.
    /// </summary>
    public void PlayMusic(string path, float volume = 1f, bool loop = true, bool delay = false, bool keepIfPlaying = false)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        AudioSource source;
        if (keepIfPlaying && (m_pending.Contains(path) || m_musics.TryGetValue(path, out source) && source.isPlaying))
        {
            return;
        }
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            return;
        }
        if (delay)
        {
            m_pending.Add(path);
            StartCoroutine(DelayPlayMusic(path, clip, volume, loop));
        }
        else
        {
            StartMusic(path, clip, volume, loop);
        }
    }

    private IEnumerator DelayPlayMusic(string path, AudioClip clip, float volume, bool loop)
    {
        yield return null;
        if (m_pending.Remove(path))
        {
            StartMusic(path, clip, volume, loop);
        }
    }

    private void StartMusic(string key, AudioClip clip, float volume, bool loop)
    {
        AudioSource source;
        if (!m_musics.TryGetValue(key, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            m_musics[key] = source;
        }
        source.Stop();
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        m_pending.Remove(path);
        if (m_musics.TryGetValue(path, out source))
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Stops the music channels, the effects and the delayed ones; stopBgMusic also the
    /// background music.
    /// </summary>
    public void StopAll(bool stopBgMusic = false)
    {
        StopAllCoroutines();
        m_pending.Clear();
        foreach (AudioSource source in m_musics.Values)
        {
            source.Stop();
        }
        foreach (AudioSource source in m_effects)
        {
            source.Stop();
        }
        if (stopBgMusic)
        {
            m_bgMusic.Stop();
        }
    }

    /// <summary>
    /// Plays a clip once after delay seconds. An empty path plays nothing. The last flag is always
    /// true where it is given and changes nothing here.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f, bool flag = false)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        if (delay > 0)
        {
            StartCoroutine(DelayPlaySoundEffect(path, volume, delay));
        }
        else
        {
            PlayEffect(path, volume);
        }
    }

    private IEnumerator DelayPlaySoundEffect(string path, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlayEffect(path, volume);
    }

    // Each effect plays on a free source of the pool, so it can be stopped with the others.
    private void PlayEffect(string path, float volume)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            return;
        }
        AudioSource source = m_effects.Find(s => !s.isPlaying);
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            m_effects.Add(source);
        }
        source.clip = clip;
        source.volume = volume;
        source.Play();
    }
}
