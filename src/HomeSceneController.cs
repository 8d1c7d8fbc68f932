/*
 * Sets up the home page: it sends an enter-game notice, enters the home module with ads off, and
 * starts endless yoyo tweens on the background light, the spotlight and a list of lights. The home
 * UI appears only after the logo's show effect ends; at that point the logo's scale effect and a
 * voice line also start. Escape opens one exit popup at a time. DelayPlay can switch a music track
 * on and off in a coroutine that OnDisable stops.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

public class HomeSceneController : GamePageManager
{
	public GameObject m_logo;
	ExitPopUp m_exitPop;
	public GameObject bglight;
	public GameObject spotlight;
	public List<GameObject> lightList;

	protected override void Start()
	{
        GALVIVEX.MyGlobalManager.Instance.SendEnterGame();
        // Set before base.Start so the value is already in place when the base start-up runs.
        m_showHomeBtn = false;
		base.Start();
        GameData.instance.isShowAd = false;
        ModuleManager.Instance.EnterModule("food1.0_home", false);

        if (bglight)
        {
            bglight.transform.DOMoveX(bglight.transform.position.x- 1.0f, 5.0f).SetLoops(-1, LoopType.Yoyo);
        }
        if (spotlight)
        {
            spotlight.transform.DORotate(new Vector3(0, 0, -40.0f), 3.0f).SetLoops(-1, LoopType.Yoyo);
        }
        if (lightList != null && lightList.Count > 0)
        {
            for (int i = 0; i < lightList.Count; i++)
            {
                lightList[i].SetActive(true);
                // Each light gets its own random peak intensity (1.5 to 3) and cycle time (1 to 2
                // s), so the lights pulse out of step.
                lightList[i].GetComponent<Light>().DOIntensity(Random.Range(1.5f,3.0f), Random.Range(1,2.0f)).SetEase(Ease.InOutCirc).SetLoops(-1, LoopType.Yoyo);
            }
        }

		m_gameUI.GetComponent<GameUIManager>().onClick = OnUIButtonClick;

		m_logo.GetComponent<UIEffect>().OnShowEnd += ()=>
		{
			Debug.Log("======m_logo  show finish");
			m_gameUI.GetComponent<GameUIManager>().ShowUILayer(GameUIManager.GameUIType.HomeUI);
			m_logo.GetComponent<ScaleEffect>().Show();
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_VIP_movie_night_party);
        };
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// A popup is created only while none is held, so repeated presses do not stack popups.
			if(m_exitPop == null)
			{
				m_exitPop = ExitPopUp.CreateAlert();
			}
		}
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	void OnUIButtonClick(GameObject go)
	{
		
	}

	#region 延迟播放，用于控制光效
	public void DelayPlay(float playtime, float pausetime, string path)
	{
		// A pause of 0.01 s or less plays the track once, with no on/off cycle.
		if(pausetime > 0.01)
			StartCoroutine(DoDelayPlay(playtime, pausetime, path));
		else
		{
			PlayMusic(path);
		}
	}

	IEnumerator DoDelayPlay(float playtime, float pausetime, string path)
	{
		// Repeats until the coroutine is stopped; for example, playtime 2 and pausetime 1 give 2 s
		// on and 1 s off.
		while(true)
		{
			PlayMusic(path);
			yield return new WaitForSeconds(playtime);
			StopMusic(path);
			yield return new WaitForSeconds(pausetime);
		}
	}

	void PlayMusic(string path)
	{
		AudioManager.Instance.PlayMusic(path, 1, false,false);
	}
	void StopMusic(string path)
	{
		AudioManager.Instance.StopMusicByPath(path);
	}
	#endregion
}
