/*
 * Runs a waffle decorating step: a toggle bar switches between syrup, candy, fruit and sprinkle
 * panels, picking an item in a panel records it, and taps on the waffle then place pieces of that
 * item under the deco object. Start loads art into the waffle, the stick and every panel item, and
 * wires each item's click to its Select method. Update drives the toggle lock timer and the three
 * tap-to-place handlers, and each handler is gated by its own m_isCreate flag. Every Switch method
 * calls CloseToggle, which clears those flags and locks the toggles for m_ToggleTotalTime seconds.
 * A reset message clears the placed pieces and the syrup, and the next button hides the panels and
 * copies the chosen values to Step15.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Module2_WafflesScene
{
	/// <summary>
	/// Step14.
	/// </summary>
	public class Step14 : StepBase
	{
		/// <summary>
		/// The waffle.
		/// </summary>
		public GameObject waffle;
		/// <summary>
		/// These are the candidates Start picks from for waffle when SelectMakerNum is 1, 2, 3 or
		/// 4.
		/// </summary>
		public GameObject waffle1;
		public GameObject waffle2;
		public GameObject waffle3;
		public GameObject waffle4;
		public GameObject stick;
		/// <summary>
		/// The sprincle scroll.
		/// </summary>
		public GameObject sprincleScroll, candyScroll, fruitsScroll, syrupScroll;

		/// <summary>
		/// When a waffle is set, Start replaces this with the waffle's "syrup" child. SelectSyrup
		/// sets its url, reset clears it, and nextButtonClick hides it.
		/// </summary>
		public GameObject syrup;
		/// <summary>
		/// The deco.
		/// </summary>
		public GameObject deco;

		/// <summary>
		/// The area.
		/// </summary>
		public GameObject area;
		/// <summary>
		/// The toggle group.
		/// </summary>
		public GameObject toggleGroup;

		/// <summary>
		/// The toggle list.
		/// </summary>
		public List<Toggle> toggleList;

		/// <summary>
		/// The m previous sprincle.
		/// </summary>
		private GameObject m_prevSprincle, m_prevCandy, m_prevFruits, m_prevSyrup;

		/// <summary>
		/// The m toggle timer.
		/// </summary>
		private float m_ToggleTimer;

		/// <summary>
		/// The toggle total time.
		/// </summary>
		private float m_ToggleTotalTime = 1.2f;

		/// <summary>
		/// The m is on toggle wait.
		/// </summary>
		private bool m_isOnToggleWait;

		/// <summary>
		/// Starts true because Start opens the syrup panel first, so a first SwitchSyrup(on) call
		/// is ignored as no change.
		/// </summary>
		private bool m_isOnSyrup = true;

		/// <summary>
		/// The m is on sprincle.
		/// </summary>
		private bool m_isOnSprincle, m_isOnCandy, m_isOnFruits;

		/// <summary>
		/// The m is next ready.
		/// </summary>
		private bool m_isNextReady;

		/// <summary>
		/// The m is select sprincle.
		/// </summary>
		private bool m_isSelectSprincle, m_isSelectCandy, m_isSelectFruits, m_isSelectSyrup;

		/// <summary>
		/// The m is create sprincle.
		/// </summary>
		private bool m_isCreateSprincle, m_isCreateCandy, m_isCreateFruits;

		/// <summary>
		/// The select maker number.
		/// </summary>
		public int SelectMakerNum;

		public int stickType;

		/// <summary>
		/// Used in Start only as part of the chocolate image path, and passed on to Step15
		/// unchanged.
		/// </summary>
		public int chocolateType = -1;

		/// <summary>
		/// The m touch guide.
		/// </summary>
		private bool m_touchGuide;

		/// <summary>
		/// The m is first create sprincle.
		/// </summary>
		private bool m_isFirstCreateSprincle = true, m_isFirstCreateCandy = true, m_isFirstCreateFruits = true, m_isFirstSelectSyrup = true;

		/// <summary>
		/// The food layer mask.
		/// </summary>
		public LayerMask FoodLayerMask = -1;

		/// <summary>
		/// The click count.
		/// </summary>
		private int ClickCount;

		/// <summary>
		/// The m create sprincle time.
		/// </summary>
		private float m_CreateSprincleTime, m_CreateCandyTime, m_CreateFruitsTime;

		/// <summary>
		/// A value of -1 means nothing of that kind is chosen yet. Otherwise it is the chosen
		/// item's name parsed as an int and is used as the image file name, e.g. 4 gives
		/// ".../candy/4.png".
		/// </summary>
		private int m_SelectSprincle = -1, m_SelectCandy = -1, m_SelectFruits = -1, m_SelectSyrup = -1;

		private void Start()
		{
			// Any value other than 1 to 4 leaves waffle as it was assigned in the Inspector.
			switch (SelectMakerNum) {
				case 1:
					waffle = waffle1;
					break;
				case 2:
					waffle = waffle2;
					break;
				case 3:
					waffle = waffle3;
					break;
				case 4:
					waffle = waffle4;
					break;
			}
			if (waffle) {
				// The path ends in the maker number, a folder, then maker and chocolate type
				// joined by "_". For example, SelectMakerNum 2 and chocolateType 3 end the path in
				// "2/2_3.png".
				waffle.transform.Find ("chocolate").GetComponent<DynamicAsset> ().url = "galvivex/2Waffle_Pops/12-14/" + SelectMakerNum + "/" + SelectMakerNum + "_" + chocolateType + ".png";
				syrup = waffle.transform.Find ("syrup").gameObject;
				waffle.SetActive (true);
			}
			if (stick) {
				stick.GetComponent<DynamicAsset> ().url = "galvivex/2Waffle_Pops/11/stick/" + stickType + ".png";
			}
			if (deco) {
				// Pieces are later placed with world positions, so this only moves their parent's
				// origin onto the waffle.
				deco.transform.position = waffle.transform.position;
			}
			// The four panel blocks below do the same thing. Each child of ViewPoint/Content gets
			// an icon chosen by the child's own name, a "right" tick image, and a click on its
			// "item" that calls the matching Select method with that child.
			if (syrupScroll) {
				int length = syrupScroll.transform.Find ("ViewPoint").Find ("Content").childCount;
				for (int i = 0; i < length; i++) {
					syrupScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).Find ("item").GetComponent<DynamicAsset> ().url = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/icon_syrup/" + syrupScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).name + ".png";
					syrupScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).Find ("right").GetComponent<DynamicAsset> ().url = AppConfigs.Product_Name + "/dec/right.png";
					// tmpgo is declared inside the loop, so each lambda captures its own child
					// rather than the last value the loop reached.
					GameObject tmpgo = syrupScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).gameObject;
					syrupScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).Find ("item").GetComponent<SpriteTouch> ().onClick.AddListener (()=> {
						SelectSyrup (tmpgo);
					});
				}
			}
			if (candyScroll) {
				int length = candyScroll.transform.Find ("ViewPoint").Find ("Content").childCount;
				for (int i = 0; i < length; i++) {
					candyScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).Find ("item").GetComponent<DynamicAsset> ().url = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/icon_candy/" + candyScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).name + ".png";
					candyScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).Find ("right").GetComponent<DynamicAsset> ().url = AppConfigs.Product_Name + "/dec/right.png";
					GameObject tmpgo = candyScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).gameObject;
					candyScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).Find ("item").GetComponent<SpriteTouch> ().onClick.AddListener (()=> {
						SelectCandy (tmpgo);
					});
				}
			}
			if (fruitsScroll) {
				int length = fruitsScroll.transform.Find ("ViewPoint").Find ("Content").childCount;
				for (int i = 0; i < length; i++) {
					fruitsScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).Find ("item").GetComponent<DynamicAsset> ().url = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/icon_fruits/" + fruitsScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).name + ".png";
					fruitsScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).Find ("right").GetComponent<DynamicAsset> ().url = AppConfigs.Product_Name + "/dec/right.png";
					GameObject tmpgo = fruitsScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).gameObject;
					fruitsScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).Find ("item").GetComponent<SpriteTouch> ().onClick.AddListener (()=> {
						SelectFruits (tmpgo);
					});
				}
			}
			if (sprincleScroll) {
				int length = sprincleScroll.transform.Find ("ViewPoint").Find ("Content").childCount;
				for (int i = 0; i < length; i++) {
					sprincleScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).Find ("item").GetComponent<DynamicAsset> ().url = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/icon_sprinkles/" + sprincleScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).name + ".png";
					sprincleScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).Find ("right").GetComponent<DynamicAsset> ().url = AppConfigs.Product_Name + "/dec/right.png";
					GameObject tmpgo = sprincleScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).gameObject;
					sprincleScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).Find ("item").GetComponent<SpriteTouch> ().onClick.AddListener (()=> {
						SelectSprincle (tmpgo);
					});
				}
			}
			// Opening the bar locks the toggles at once through CloseToggle and slides in the
			// syrup panel, which matches m_isOnSyrup starting true.
			if (toggleGroup) {
				toggleGroup.SetActive (true);
				CloseToggle ();
				syrupScroll.GetComponent<ScrollRectExtends> ().Init (1f);
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_selection_bar_move_in, 1f, 0, true);
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_time_to_decorate, 1f, 0, true);
			}
			showResetButton ();
			// nextButtonClick is registered once here, in Start, and not in OnEnable.
			_nextButtonClick += nextButtonClick;
		}

		private void Update()
		{
			// The toggle timer runs first. Each Create method then returns at once unless its
			// m_isCreate flag is set.
			WaitToggle ();
			CreateCandy ();
			CreateFruits ();
			CreateSprincle ();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// This is paired with the RemoveListener in OnDisable, so a disable and re-enable does
			// not register onResetButtonClick twice.
			Messenger.AddListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			Messenger.RemoveListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
		}

		private void onResetButtonClick()
		{
			// Unity's Destroy takes effect at the end of the frame, so childCount does not shrink
			// during this loop and every child is reached.
			for (int i = 0; i < deco.transform.childCount; i++) {
				Destroy (deco.transform.GetChild (i).gameObject);
			}
			// Clearing the url removes the syrup image from the waffle. Setting m_SelectSyrup back
			// to -1 means the next step receives "no syrup" unless a new one is picked; its tick
			// goes and the same syrup can be picked again.
			syrup.GetComponent<DynamicAsset> ().url = string.Empty;
			if (m_prevSyrup != null) {
				m_prevSyrup.transform.Find ("right").gameObject.SetActive (false);
				m_prevSyrup = null;
			}
			// The four menu entries are cleared here, and the m_isFirst flags below are set again,
			// so the next placement or syrup pick marks each entry finished again.
			if (menuLayer) {
				menuLayer.ResetFinish (MenuLayer.sprincles20g);
				menuLayer.ResetFinish (MenuLayer.candies50g);
				menuLayer.ResetFinish (MenuLayer.syrup10g);
				menuLayer.ResetFinish (MenuLayer.fruits50g);
			}
			// The chosen candy, fruit and sprinkle and their m_isCreate flags are kept, so tapping
			// after a reset places the same items again.
			m_isFirstCreateCandy = true;
			m_isFirstCreateFruits = true;
			m_isFirstCreateSprincle = true;
			m_isFirstSelectSyrup = true;
			m_SelectSyrup = -1;
		}

		/// <summary>
		/// Creates the sprincle.
		/// </summary>
		private void CreateSprincle()
		{
			// A tap only counts if it falls at least 0.3 seconds of real time after the last
			// accepted sprinkle tap. For example, a tap at 10.2 s after one at 10.0 s is ignored.
			if (!m_isCreateSprincle)
				return;
			if (Time.realtimeSinceStartup - m_CreateSprincleTime < 0.3f)
				return;
			if (Input.GetMouseButtonDown (0)) {
				Collider2D[] colliders = null;
				bool isTouchStart = false;
				colliders = Physics2D.OverlapPointAll (Camera.main.ScreenToWorldPoint (Input.mousePosition), FoodLayerMask);
				if (colliders != null && colliders.Length > 0) {
					// Only the first collider returned on FoodLayerMask is checked. Sprinkles
					// accept the waffle or the area object, while candy and fruits accept only the
					// waffle.
					if (colliders [0].gameObject == waffle || colliders [0].gameObject == area) {
						isTouchStart = true;
					}
				}
				if (!isTouchStart)
					return;
				// m_touchGuide is never set back to false, so every accepted tap after the guide
				// first appears calls RemoveGuideTouch.
				if (m_touchGuide)
					GuideManager.Instance.RemoveGuideTouch (-1);
				// The timestamp is updated only after a hit, so taps that miss do not restart the
				// 0.3 second wait.
				m_CreateSprincleTime = Time.realtimeSinceStartup;
				string itemsource = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/sprinkles/" + m_SelectSprincle + ".png";
				// Each tap spawns seven half-scale pieces, each shifted at random by up to 0.8
				// units on x and y from the touch point.
				for (int i = 0; i < 7; i++) {
					GameObject asset = null;
					asset = GameObject.Instantiate (Resources.Load (AppConfigs.Product_Name + "/Prefab/Deco")) as GameObject;
					asset.transform.SetParent (deco.transform);
					asset.transform.localScale = Vector3.one * 0.5f;
					asset.GetComponent<DecoTool> ().falloffset = 1f;
					asset.GetComponent<DecoTool> ().isAutoFall = true;
					Vector3 touchPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					// z comes from the child count at the moment each piece is added. With 30
					// children under deco, z is -0.003, so each new piece gets a lower z than the
					// ones before it.
					asset.transform.position = new Vector3 (touchPos.x + UnityEngine.Random.Range (-0.8f, 0.8f), touchPos.y + UnityEngine.Random.Range (-0.8f, 0.8f), -deco.transform.childCount / 10000f);
					asset.GetComponent<DynamicAsset> ().url = itemsource;
				}
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_sprinkles, 1f, 0, true);
				// The sprinkle menu entry is marked finished only on the first tap since Start or
				// the last reset.
				if (m_isFirstCreateSprincle) {
					m_isFirstCreateSprincle = false;
					if (menuLayer) {
						menuLayer.MakeFinish (MenuLayer.sprincles20g);
					}
				}
			}
		}

		/// <summary>
		/// Works like CreateSprincle except that only the waffle counts as a hit, and one piece at
		/// 0.66 scale is placed exactly at the touch point.
		/// </summary>
		private void CreateCandy()
		{
			if (!m_isCreateCandy)
				return;
			if (Time.realtimeSinceStartup - m_CreateCandyTime < 0.3f)
				return;
			if (Input.GetMouseButtonDown (0)) {
				Collider2D[] colliders = null;
				bool isTouchStart = false;
				colliders = Physics2D.OverlapPointAll (Camera.main.ScreenToWorldPoint (Input.mousePosition), FoodLayerMask);
				if (colliders != null && colliders.Length > 0) {
					if (colliders [0].gameObject == waffle) {
						isTouchStart = true;
					}
				}
				if (!isTouchStart)
					return;
				if (m_touchGuide)
					GuideManager.Instance.RemoveGuideTouch (-1);
				m_CreateCandyTime = Time.realtimeSinceStartup;
				GameObject asset = null;
				asset = GameObject.Instantiate (Resources.Load (AppConfigs.Product_Name + "/Prefab/Deco")) as GameObject;
				asset.transform.SetParent (deco.transform);
				asset.transform.localScale = Vector3.one * 0.66f;
				Vector3 touchPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				asset.transform.position = new Vector3 (touchPos.x, touchPos.y, -deco.transform.childCount / 10000f);
				string itemsource = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/candy/" + m_SelectCandy + ".png";
				asset.GetComponent<DynamicAsset> ().url = itemsource;
				AudioManager.Instance.PlaySoundEffect (SoundConfig.LoadingSound (), 1f, 0, true);
				if (m_isFirstCreateCandy) {
					m_isFirstCreateCandy = false;
					if (menuLayer) {
						menuLayer.MakeFinish (MenuLayer.candies50g);
					}
				}
			}
		}

		/// <summary>
		/// Same as CreateCandy but uses the fruit image folder, m_SelectFruits and the fruits menu
		/// entry.
		/// </summary>
		private void CreateFruits()
		{
			if (!m_isCreateFruits)
				return;
			if (Time.realtimeSinceStartup - m_CreateFruitsTime < 0.3f)
				return;
			if (Input.GetMouseButtonDown (0)) {
				Collider2D[] colliders = null;
				bool isTouchStart = false;
				colliders = Physics2D.OverlapPointAll (Camera.main.ScreenToWorldPoint (Input.mousePosition), FoodLayerMask);
				if (colliders != null && colliders.Length > 0) {
					if (colliders [0].gameObject == waffle) {
						isTouchStart = true;
					}
				}
				if (!isTouchStart)
					return;
				if (m_touchGuide)
					GuideManager.Instance.RemoveGuideTouch (-1);
				m_CreateFruitsTime = Time.realtimeSinceStartup;
				GameObject asset = null;
				asset = GameObject.Instantiate (Resources.Load (AppConfigs.Product_Name + "/Prefab/Deco")) as GameObject;
				asset.transform.SetParent (deco.transform);
				asset.transform.localScale = Vector3.one * 0.66f;
				Vector3 touchPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				asset.transform.position = new Vector3 (touchPos.x, touchPos.y, -deco.transform.childCount / 10000f);
				string itemsource = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/fruits/" + m_SelectFruits + ".png";
				asset.GetComponent<DynamicAsset> ().url = itemsource;
				AudioManager.Instance.PlaySoundEffect (SoundConfig.LoadingSound (), 1f, 0, true);
				if (m_isFirstCreateFruits) {
					m_isFirstCreateFruits = false;
					if (menuLayer) {
						menuLayer.MakeFinish (MenuLayer.fruits50g);
					}
				}
			}
		}

		/// <summary>
		/// Switchs the syrup.
		/// </summary>
		/// <param name="tog">Tog.</param>
		public void SwitchSyrup(Toggle tog)
		{			
			// Repeated calls with an unchanged state return here. Syrup has no m_isCreate flag
			// because syrup is applied when it is picked, not by tapping.
			if (tog.isOn == m_isOnSyrup)
				return;
			m_isOnSyrup = tog.isOn;
			// CloseToggle runs on both turning on and turning off, so every switch stops placement
			// and locks the bar for the wait time.
			CloseToggle ();
			if (tog.isOn) {
				syrupScroll.GetComponent<ScrollRectExtends> ().Init (1f);
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_selection_bar_move_in, 1f, 0, true);
			} else
				syrupScroll.GetComponent<ScrollRectExtends> ().DisappearFunc ();
		}

		/// <summary>
		/// Switchs the candy.
		/// </summary>
		/// <param name="tog">Tog.</param>
		public void SwitchCandy(Toggle tog)
		{			
			if (tog.isOn == m_isOnCandy)
				return;
			m_isOnCandy = tog.isOn;
			CloseToggle ();
			if (tog.isOn) {
				candyScroll.GetComponent<ScrollRectExtends> ().Init (1f);
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_selection_bar_move_in, 1f, 0, true);
			} else
				candyScroll.GetComponent<ScrollRectExtends> ().DisappearFunc ();
			// Candy placement comes back on whenever a candy has been chosen before, whether this
			// call turned the toggle on or off.
			if (m_prevCandy != null) {				
				m_isCreateCandy = true;
			}
		}

		/// <summary>
		/// Switchs the sprincle.
		/// </summary>
		/// <param name="tog">Tog.</param>
		public void SwitchSprincle(Toggle tog)
		{			
			if (tog.isOn == m_isOnSprincle)
				return;
			m_isOnSprincle = tog.isOn;
			CloseToggle ();
			if (tog.isOn) {
				sprincleScroll.GetComponent<ScrollRectExtends> ().Init (1f);
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_selection_bar_move_in, 1f, 0, true);
			} else
				sprincleScroll.GetComponent<ScrollRectExtends> ().DisappearFunc ();

			if (m_prevSprincle != null) {				
				m_isCreateSprincle = true;
			}
		}

		/// <summary>
		/// Switchs the fruits.
		/// </summary>
		/// <param name="tog">Tog.</param>
		public void SwitchFruits(Toggle tog)
		{			
			if (tog.isOn == m_isOnFruits)
				return;
			m_isOnFruits = tog.isOn;
			CloseToggle ();
			if (tog.isOn) {
				fruitsScroll.GetComponent<ScrollRectExtends> ().Init (1f);
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_selection_bar_move_in, 1f, 0, true);
			} else
				fruitsScroll.GetComponent<ScrollRectExtends> ().DisappearFunc ();
			if (m_prevFruits != null) {				
				m_isCreateFruits = true;
			}
		}

		/// <summary>
		/// Closes the toggle.
		/// </summary>
		private void CloseToggle()
		{
			// StopCreate comes first, so nothing is placed during a panel change until a Switch or
			// Select method sets a flag again.
			StopCreate ();
			if (toggleList.Count > 0) {
				for (int i = 0; i < toggleList.Count; i++) {
					toggleList [i].enabled = false;
				}
				// m_ToggleTimer is not reset here, so a second CloseToggle during a wait does not
				// lengthen it.
				m_isOnToggleWait = true;
			}
		}

		private void OpenToggle()
		{
			if (toggleList.Count > 0) {
				for (int i = 0; i < toggleList.Count; i++) {
					toggleList [i].enabled = true;
				}
			}
		}

		private void WaitToggle()
		{
			if (!m_isOnToggleWait)
				return;
			// The check runs before the add, so the toggles open on the first frame after the
			// total passes 1.2 s. At a steady 60 fps that is about 73 frames.
			if (m_ToggleTimer >= m_ToggleTotalTime) {
				m_isOnToggleWait = false;
				m_ToggleTimer = 0;
				OpenToggle ();				
			} else {
				m_ToggleTimer += Time.deltaTime;
			}
		}

		/// <summary>
		/// Raises the select candy event.
		/// </summary>
		/// <param name="go">Go.</param>
		public void SelectCandy(GameObject go)
		{
			// Picking the item that is already chosen does nothing.
			if (m_prevCandy != null) {
				if (m_prevCandy.name == go.name)
					return;
			}
			Debug.Log ("======OnClickCallback");
			RewardManager _rewardManager = candyScroll.GetComponent<RewardManager> ();
			if (_rewardManager != null) {
				// When Requeset returns true the pick stops here: nothing is recorded, no tick
				// appears and placement is not enabled.
				bool _reward = _rewardManager.Requeset (go, 0, true);
				Debug.Log ("======request===" + _reward);
				if (_reward) {
					return;
				}
			}
			// The flag is set around the body, so a nested SelectCandy call made while the body
			// runs returns here.
			if (m_isSelectCandy)
				return;
			m_isSelectCandy = true;
			// The item's name must parse as an int, or int.Parse throws and the pick stops before
			// any state changes.
			m_SelectCandy = int.Parse (go.name);
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_click_button, 1f, 0, true);
			// ClickCount is shared by all four Select methods. It goes 0 to 1 on one successful
			// pick, and the next pick of any kind resets it to 0 and plays the extra sound, so
			// every second pick plays it.
			if (ClickCount >= 1) {
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Great4_3 (), 1f, 0, true);
			} else
				ClickCount++;
			// Only one tick is shown per panel: the old item's tick is hidden before the new one
			// is shown.
			if (m_prevCandy != null) {
				Transform right = m_prevCandy.transform.Find ("right");
				right.gameObject.SetActive (false);
			}
			Transform nright = go.transform.Find ("right");
			nright.gameObject.SetActive (true);
			m_prevCandy = go;
			m_isCreateCandy = true;
			// The touch guide is shown at the waffle once, on the first candy, fruit or sprinkle
			// pick. Syrup picks do not show it.
			if (!m_touchGuide) {
				m_touchGuide = true;
				GuideManager.Instance.ShowGuideTouch (waffle.transform.position);
			}
			// StepEnd runs once, on the first successful pick of any kind. A reset does not clear
			// m_isNextReady.
			if (!m_isNextReady) {
				m_isNextReady = true;
				StepEnd ();
			}
			m_isSelectCandy = false;
		}

		/// <summary>
		/// Raises the select syrup event.
		/// </summary>
		/// <param name="go">Go.</param>
		public void SelectSyrup(GameObject go)
		{
			if (m_prevSyrup != null) {
				if (m_prevSyrup.name == go.name)
					return;
			}
			Debug.Log ("======OnClickCallback");
			RewardManager _rewardManager = syrupScroll.GetComponent<RewardManager> ();
			if (_rewardManager != null) {
				bool _reward = _rewardManager.Requeset (go, 0, true);
				Debug.Log ("======request===" + _reward);
				if (_reward) {
					return;
				}
			}
			if (m_isSelectSyrup)
				return;
			m_isSelectSyrup = true;
			m_SelectSyrup = int.Parse (go.name);
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_click_button, 1f, 0, true);
			if (ClickCount >= 1) {
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Great4_3 (), 1f, 0, true);
			} else
				ClickCount++;
			if (m_prevSyrup != null) {
				Transform right = m_prevSyrup.transform.Find ("right");
				right.gameObject.SetActive (false);
			}
			Transform nright = go.transform.Find ("right");
			nright.gameObject.SetActive (true);
			m_prevSyrup = go;
			// The syrup is applied at once by setting the waffle's syrup image. For example, item
			// "4" gives ".../dec/syrup/4.png".
			string itemsource = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/syrup/" + m_SelectSyrup + ".png";
			syrup.GetComponent<DynamicAsset> ().url = itemsource;
			// The syrup menu entry is marked finished on the first syrup pick since Start or the
			// last reset.
			if (m_isFirstSelectSyrup) {
				m_isFirstSelectSyrup = false;
				if (menuLayer) {
					menuLayer.MakeFinish (MenuLayer.syrup10g);
				}
			}
			if (!m_isNextReady) {
				m_isNextReady = true;
				StepEnd ();
			}
			m_isSelectSyrup = false;
		}

		/// <summary>
		/// Raises the select fruits event.
		/// </summary>
		/// <param name="go">Go.</param>
		public void SelectFruits(GameObject go)
		{
			// Same flow as SelectCandy, applied to the fruits panel, m_prevFruits and fruit
			// placement.
			if (m_prevFruits != null) {
				if (m_prevFruits.name == go.name)
					return;
			}
			Debug.Log ("======OnClickCallback");
			RewardManager _rewardManager = fruitsScroll.GetComponent<RewardManager> ();
			if (_rewardManager != null) {				
				bool _reward = _rewardManager.Requeset (go, 0, true);
				Debug.Log ("======request===" + _reward);
				if (_reward) {
					return;
				}
			}
			if (m_isSelectFruits)
				return;
			m_isSelectFruits = true;
			m_SelectFruits = int.Parse (go.name);
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_click_button, 1f, 0, true);
			if (ClickCount >= 1) {
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Great4_3 (), 1f, 0, true);
			} else
				ClickCount++;
			if (m_prevFruits != null) {
				Transform right = m_prevFruits.transform.Find ("right");
				right.gameObject.SetActive (false);
			}
			Transform nright = go.transform.Find ("right");
			nright.gameObject.SetActive (true);
			m_prevFruits = go;
			m_isCreateFruits = true;
			if (!m_touchGuide) {
				m_touchGuide = true;
				GuideManager.Instance.ShowGuideTouch (waffle.transform.position);
			}
			if (!m_isNextReady) {
				m_isNextReady = true;
				StepEnd ();
			}
			m_isSelectFruits = false;
		}

		/// <summary>
		/// Raises the select sprincle event.
		/// </summary>
		/// <param name="go">Go.</param>
		public void SelectSprincle(GameObject go)
		{
			// Same flow as SelectCandy, applied to the sprinkles panel, m_prevSprincle and
			// sprinkle placement.
			if (m_prevSprincle != null) {
				if (m_prevSprincle.name == go.name)
					return;
			}
			Debug.Log ("======OnClickCallback");
            RewardManager _rewardManager = sprincleScroll.GetComponent<RewardManager>();
            if (_rewardManager != null)
            {
                bool _reward = _rewardManager.Requeset(go, 0, true);
                Debug.Log("======request===" + _reward);
                if (_reward)
                {
                    return;
                }
            }
			if (m_isSelectSprincle)
				return;
			
			m_isSelectSprincle = true;
			m_SelectSprincle = int.Parse (go.name);
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_click_button, 1f, 0, true);
			if (ClickCount >= 1) {
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Great4_3 (), 1f, 0, true);
			} else
				ClickCount++;
			if (m_prevSprincle != null) {
				Transform right = m_prevSprincle.transform.Find ("right");
				right.gameObject.SetActive (false);
			}
			Transform nright = go.transform.Find ("right");
			nright.gameObject.SetActive (true);
			m_prevSprincle = go;
			m_isCreateSprincle = true;
			if (!m_touchGuide) {
				m_touchGuide = true;
				GuideManager.Instance.ShowGuideTouch (waffle.transform.position);
			}
			if (!m_isNextReady) {
				m_isNextReady = true;
				StepEnd ();
			}
			m_isSelectSprincle = false;
		}

		/// <summary>
		/// Only the three tap-placed kinds have flags to clear. Syrup has none.
		/// </summary>
		private void StopCreate()
		{
			m_isCreateCandy = false;
			m_isCreateFruits = false;
			m_isCreateSprincle = false;
		}

		private void nextButtonClick()
		{
			// CloseToggle stops placement before the panels are hidden, so no pieces are added
			// while the step is leaving.
			hideResetButton ();
			if (toggleGroup) {
				toggleGroup.SetActive (false);
				CloseToggle ();
				// Only panels that are still active are slid out with DisappearFunc(true) and then
				// deactivated.
				if (sprincleScroll.activeSelf) {
					sprincleScroll.GetComponent<ScrollRectExtends> ().DisappearFunc (true);
					sprincleScroll.SetActive (false);
				}
				if (candyScroll.activeSelf) {
					candyScroll.GetComponent<ScrollRectExtends> ().DisappearFunc (true);
					candyScroll.SetActive (false);
				}
				if (fruitsScroll.activeSelf) {
					fruitsScroll.GetComponent<ScrollRectExtends> ().DisappearFunc (true);
					fruitsScroll.SetActive (false);
				}
				if (syrupScroll.activeSelf) {
					// The waffle's syrup object is hidden only in this branch, that is, when the
					// syrup panel was still active.
					syrup.SetActive (false);
					syrupScroll.GetComponent<ScrollRectExtends> ().DisappearFunc (true);
					syrupScroll.SetActive (false);
				}
			}
			// Step15 is looked up as a sibling under this step's parent, and its values are set
			// before goStep(15) is called.
			Transform nextStep = this.transform.parent.Find ("Step15");				
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_clock_claps, 1f, 0, true);
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_voila_cant_wait_to_try, 1f, 0, true);
			nextStep.GetComponent<Step15> ().SelectMakerNum = SelectMakerNum;
			nextStep.GetComponent<Step15> ().stickType = stickType;
			nextStep.GetComponent<Step15> ().chocolateType = chocolateType;
			// m_SelectSyrup is -1 if no syrup was picked or if a reset cleared it.
			nextStep.GetComponent<Step15> ().SelectSyrup = m_SelectSyrup;
			goStep (15);
		}
	}
}
