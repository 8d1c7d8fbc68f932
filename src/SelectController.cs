/*
 * Runs the item-selection screen. It animates the lights, keeps the item buttons disabled while
 * the scroll view initialises or is being dragged, starts the screen's audio when enabled, and
 * routes taps. EnterScene is the path for an item click. It may hand the tap to a RewardManager.
 * Otherwise it locks out further taps, plays the item's press effect and a win particle, and after
 * 0.5 s loads the scene that matches the item's name. Start also shows the rate prompt based on
 * the level completion count that UnlockManager keeps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SelectController : MonoBehaviour
{
	public AudioClip bgMusic;
	public AudioClip bgMusic1;
	public GameObject gameUI;
	public GameObject itemScroll;
	public GameObject bglight;
	public GameObject spotlight;
	private bool m_isLock;
	public List<GameObject> lightList;
	void Start ()
	{
		gameUI.GetComponent<GameUIManager> ().ShowButton ("Btn_Home", true);
		// Buttons stay off during the scroll's intro animation and while dragging, so releasing a
		// drag over an item does not count as a click; the end callbacks turn them back on.
		itemScroll.GetComponent<ScrollRectExtends> ().OnInitBeginCallBack = () => {
			Button[] bts = itemScroll.GetComponentsInChildren<Button> ();
			for (int i = 0; i < bts.Length; i++) {
				bts [i].enabled = false;
			}
		};
		itemScroll.GetComponent<ScrollRectExtends> ().OnInitEndCallBack = () => {
			Button[] bts = itemScroll.GetComponentsInChildren<Button> ();
			for (int i = 0; i < bts.Length; i++) {
				bts [i].enabled = true;
			}
		};
		itemScroll.GetComponent<ScrollRectExtends> ().OnBeginDragCallBack = () => {
			Button[] bts = itemScroll.GetComponentsInChildren<Button> ();
			for (int i = 0; i < bts.Length; i++) {
				bts [i].enabled = false;
			}
		};
		itemScroll.GetComponent<ScrollRectExtends> ().OnEndDragCallBack = () => {
			
			Button[] bts = itemScroll.GetComponentsInChildren<Button> ();
			for (int i = 0; i < bts.Length; i++) {
				bts [i].enabled = true;

			}

		};

		if (bglight) {
			// Slides 1.5 units left of its start over 5 s and back, forever.
			bglight.transform.DOMoveX (bglight.transform.position.x - 1.5f,5f).SetLoops(-1,LoopType.Yoyo);
		}
		if (spotlight) {
			spotlight.transform.DORotate (new Vector3 (0, 0, -40), 3f).SetLoops(-1,LoopType.Yoyo);
		}
		if (lightList != null && lightList.Count > 0) {
			for (int i = 0; i < lightList.Count; i++) {
				lightList [i].SetActive (true);
				// Each light pulses to its own random intensity of 1 to 1.5 over 1 to 2 s, which
				// keeps the lights out of step.
				lightList [i].GetComponent<Light> ().DOIntensity (UnityEngine.Random.Range (1f, 1.5f), UnityEngine.Random.Range (1f, 2f)).SetEase (Ease.InBack).SetLoops (-1, LoopType.Yoyo);
			}

		}

		if(GameData.instance.isShowAd){
			ModuleManager.Instance.EnterModule("food1.0_select",false);
		}else{
			ModuleManager.Instance.EnterModule("food1.0_select",false);
		}
		// The rate prompt below fires when the stored count is a positive multiple of 3: counts 3
		// and 6 pass, 0 and 4 do not. The count goes back to 0 whether or not the prompt is shown.
		// The prompt is skipped once a rating has been recorded.
		Debug.Log ("UnlockManager.instance.GetLvCompleteCount()   "+UnlockManager.instance.GetLvCompleteCount());
		//在此判断是否去调出去评价页面，可以设置间隔多少次提示一次
		if((UnlockManager.instance.GetLvCompleteCount() > 0) && (UnlockManager.instance.GetLvCompleteCount()%3 == 0))
		{

			Debug.Log ("调用了rate该方法！！！！！！==============================================");

			if(!UnlockManager.instance.GetRateused()){

				RateUsPopUp.CreateAlert();
			}
			UnlockManager.instance.ResetLvCompleteCount();
		}

		itemScroll.GetComponent<ScrollRectExtends>().InitAllReverse(-4f);
	}

	void OnEnable ()
	{
		// Clears audio left from the previous screen before this screen's music and voice lines
		// start.
		AudioManager.Instance.StopAll(true);

		if (bgMusic) {
			AudioManager.Instance.PlayBgMusic(bgMusic, true);
		}
		if (bgMusic1) {
		}
		GuideManager.Instance.RemoveAllGuides ();

		AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_lets_have_an_outdoor_movie_night_party,1,0f,true);
		AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_and_make_yummy_dessert,1,3f,true);


		if (gameUI && gameUI.GetComponent<GameUIManager> ()) {
			gameUI.GetComponent<GameUIManager> ().onClick = new Action<GameObject> (GameUINextOnClick);
		}

		if (itemScroll) {
			// Starts the idle jump on every item under ViewPoint/Content; a later BeginEffect on
			// an item kills that item's loops.
			ItemEffect[] items = itemScroll.transform.Find ("ViewPoint").Find ("Content").GetComponentsInChildren<ItemEffect> ();
			foreach (ItemEffect item in items) {
				item.ShakeAndJump ();
			}
		}
	}

	void OnDisable ()
	{
		AudioManager.Instance.StopAll(true);
	}

	/// <summary>
	/// A pause above 0.01 s starts an endless cycle: with playtime 2 and pausetime 1 the track
	/// plays for 2 s, stops for 1 s, and repeats. Otherwise the track plays once.
	/// </summary>
	public void DelayPlay (float playtime, float pausetime, string path)
	{
		if (pausetime > 0.01) {
			StartCoroutine (DoDelayPlay (playtime, pausetime, path));
		} else {
			PlayMusic (path);
		}
	}

	IEnumerator DoDelayPlay (float playtime, float pausetime, string path)
	{
		while (true) {
			PlayMusic (path);
			yield return new WaitForSeconds (playtime);
			StopMusic (path);
			yield return new WaitForSeconds (pausetime);
		}
	}



	private void PlayMusic(string path){
		AudioManager.Instance.PlayMusic(path,1f,false,false,true);
	}

	private void StopMusic(string path){
		AudioManager.Instance.StopMusicByPath(path);
	}
	void GameUINextOnClick(GameObject go){
		if (go.name == "Btn_Next") {
			MySceneManager.Instance.ReplaceScene ("0_3_ChooseScene", 0f, false, false);
		}
		if (go.name == "Btn_Home") {
			Debug.Log ("进入了方法！");
		}
	}
	// Update is called once per frame
	void Update ()
	{

	}
	public void EnterScene(GameObject go)
	{
		Debug.Log ("======OnClickCallback");

		var rewardCon =  itemScroll.GetComponent<RewardManager>();

		if(rewardCon != null)
		{

			// When the RewardManager accepts the request, the tap is consumed and no scene is
			// entered.
			bool request = rewardCon.Requeset(go,0,true);

			Debug.Log("======request==="+request);
			if(request)
			{
				return;
			}
		}

		// m_isLock is only ever set to true in this class, so after one item is chosen, later
		// taps, including a quick double tap, return here.
		if (m_isLock) {
			return;
		}

		m_isLock = true;

		go.GetComponent<ItemEffect> ().BeginEffect ();
		if (itemScroll) {
			// Dragging is turned off so the list cannot move while the transition plays.
			itemScroll.GetComponent<ScrollRectExtends> ().dragEnable = false;
		}
		Sequence seq = DOTween.Sequence ();
		seq.AppendCallback (() => {
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_sparkle_pop_bonus, 1, 0f,true);

			// Loaded from Resources at Product_Name/Prefab/Win, parented to the tapped item, and
			// drawn on the UI sorting layer at order 100, centred and at double size.
			GameObject winParticle = Instantiate (Resources.Load (AppConfigs.Product_Name + "/" + "Prefab" + "/" + "Win")) as GameObject;
			winParticle.transform.SetParent (go.transform);
			winParticle.GetComponent<Particle2DSystem> ().sortingLayerName = "UI";
			winParticle.GetComponent<Particle2DSystem> ().sortingOrder = 100;
			winParticle.GetComponent<Particle2DSystem> ().Play ();
			winParticle.GetComponent<Particle2DSystem> ().transform.localPosition = new Vector3 (0f, 0f, 0f);
			winParticle.GetComponent<Particle2DSystem> ().transform.localScale = Vector3.one * 2f;
		})
		.AppendInterval (0.5f)
		.AppendCallback (() => {

			// The tapped object's name picks both the voice line and the scene to load; any other
			// name does neither.
			switch (go.name) {
			case "popcorn":
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_Rainbow_popcorn,1,0f,true);
				MySceneManager.Instance.ReplaceScene ("1_1_PopCornScene", 1f, false, false);
				break;
			case "waffle":
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_waffle_pops,1,0f,true);
				MySceneManager.Instance.ReplaceScene ("1_2_WaffleScene", 1f, false, false);
				break;
			case "icecream":
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_peanut_butter_ice_cream,1,0f,true);
				MySceneManager.Instance.ReplaceScene ("1_3_IceCreamScene", 1f, false, false);
				break;
			case "hotdog":
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_hot_dogs,1,0f,true);
				MySceneManager.Instance.ReplaceScene ("1_5_HotDogScene", 1f, false, false);
				break;
			case "frappuccino":
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_galaxy_frappuccino,1,0f,true);
				MySceneManager.Instance.ReplaceScene ("1_4_FrappuccinoScene", 1f, false, false);
				break;
			default:
				break;
			}
		});
	}
}
