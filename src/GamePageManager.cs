/*
 * Gives game pages a shared start-up, loading and voice layer. On start it hooks the plugin
 * manager's ad show and remove events and publishes itself as the static gamePageInstance. When
 * preloading completes it removes the loading screen and then calls the OnLoadingRemoved hook that
 * subclasses override. Voice clips are loaded from Resources by path and played through one
 * AudioSource that is added to this object on first use. PlayRandomSound is throttled by a counter
 * that PlayAudio and PlayRandomSoundImmediately also advance.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class GamePageManager : BasePageManager
{

	/// <summary>
	/// Set in Start after the base start-up, so it points to the page that started most recently.
	/// </summary>
	public static GamePageManager gamePageInstance;

	[Header("Particles")]
	public ParticleSystem levelfinishParticle;			//level finish particle
	public ParticleSystem togetherParticle;
	public ParticleSystem quanpingParticle;
	public ParticleSystem quanpingsmallParticle;

	#region 音频部分
	[HideInInspector]
	public bool STEP_1;
	[HideInInspector]
	public bool STEP_2;
	[HideInInspector]
	public bool STEP_3;
	[HideInInspector]
	public bool STEP_4;
	[HideInInspector]
	public bool STEP_5;

	AudioSource m_soundAudio;

	protected string[] sounds = new string[]{ "common 1" , "common 2" , "common 3" , "common 4" , "common 5" , "common 6" , "common 7" , "common 8" ,"common 9"};
	/// <summary>
	/// Index of the last clip played, or -1 before any has played; both random players reroll until
	/// they get a different index.
	/// </summary>
	int m_soundIndex = -1;
	protected int randCount = 3;
	/// <summary>
	/// Starts equal to randCount, so the first PlayRandomSound call (3 → 4, which is ≥ 3) plays at
	/// once; ResetSoundRandCount restores that state.
	/// </summary>
	int m_randCount = 3;
	#endregion

	protected override void Start()
	{
		base.Start ();

		//添加广告事件
		PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
		PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemoveHandler;

		gamePageInstance = this;
	}
    void OnAdsShowHandler(AdType at)
    {
        if (at == AdType.Admob_BigBanner)
        {
            Debug.Log("广告开始加载，TimeScale变成0！！！========================");
        }	
    }	
    void OnAdsRemoveHandler(AdType at)
	{
        if (at == AdType.Admob_BigBanner)
        {
            Debug.Log("广告结束加载，TimeScale变成1！！！========================");
        }	
	}

	protected override void PreLoadComplete()
	{
		base.PreLoadComplete ();
		RemoveLoading();
	}

	protected override void displayPreLoadTextures ()
	{
		base.displayPreLoadTextures ();
	}

	protected void RemoveLoading() {
		// The handler is attached before Remove is called, so OnLoadingRemoved still runs if
		// Remove raises OnRemoved straight away; with no loading screen the hook runs directly.
		if (Loading.current) {
			Loading.current.OnRemoved += (Loading loading) => {
				OnLoadingRemoved();
			};
			Loading.current.Remove();
		} else {
			OnLoadingRemoved();
		}
	}

	protected virtual void OnLoadingRemoved() {
	}

	protected virtual void OnUnlockContents()
	{

	}

	protected virtual void OnUnlockLevels()
	{
	}

    AudioSource soundAudio
    {
        get
        {
            // Created on first use with looping and play-on-awake off, so clips only sound through
            // PlayOneShot.
            if (!m_soundAudio)
            {
                m_soundAudio = gameObject.AddComponent<AudioSource>();
                m_soundAudio.loop = false;
                m_soundAudio.playOnAwake = false;
            }
            return m_soundAudio;
        }
    }

	#region 音效播放

	public void SetSounds(string[] snd)
	{
		sounds = snd;
	}
	public void ResetSoundRandCount()
	{
		m_randCount = randCount;
	}

	/// <summary>
	/// Plays a line only on every randCount-th call. With randCount 3, calls 3, 6, 9 play after a
	/// reset to 0. The clip differs from the one before unless there is only one.
	/// </summary>
	public void PlayRandomSound()
	{
		m_randCount++;
		if(m_randCount >= randCount)
			m_randCount = 0;
		else
			return;

		// A single sound may repeat; an empty list throws.
		while(true)
		{
			int index = Random.Range(0, sounds.Length);
			if(m_soundIndex != index || sounds.Length == 1)
			{
				m_soundIndex = index;
				break;
			}
		}

		AudioClip audioClip = Resources.Load<AudioClip>(sounds[m_soundIndex]);
		soundAudio.PlayOneShot(audioClip, 1F);

	}
	public void PlayRandomSoundImmediately()
	{
		// Skips the throttle but still advances the counter, which can carry it past randCount;
		// the >= test in PlayRandomSound then plays on its next call and resets the counter.
		m_randCount++;
		while(true)
		{
			int index = Random.Range(0, sounds.Length);
			if(m_soundIndex != index || sounds.Length == 1)
			{
				m_soundIndex = index;
				break;
			}
		}

		AudioClip audioClip = Resources.Load<AudioClip>(sounds[m_soundIndex]);
		soundAudio.PlayOneShot(audioClip, 1F);

	}
	public void PlayAudio(string path, bool addRandomCount = true)
	{
		// Counts toward the PlayRandomSound throttle; pass false to leave the counter unchanged.
		if(addRandomCount)
			m_randCount++;

		AudioClip audioClip = Resources.Load<AudioClip>(path);
		soundAudio.PlayOneShot(audioClip, 1F);
	}
	public void StopSound()
	{
		soundAudio.Stop();
	}
	#endregion

	protected override void OnDestroy()
	{
        // Undoes the subscriptions made in Start so the plugin manager keeps no handlers of a
        // destroyed page.
        PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemoveHandler;
		base.OnDestroy();
	}
}
