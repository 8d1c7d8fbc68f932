/*
 * Runs one decoration step of a hotdog scene. Start wires four scroll lists of box, cheese, meat
 * and vegetable items so that tapping an item calls the matching Select method. That method shows
 * a check mark and swaps sprite URLs on the box or on the "1"/"2" children of cheese, meat and
 * other, and the first pick in any list calls StepEnd. Toggle handlers choose which list slides
 * in, and each call to CloseToggle locks every toggle until WaitToggle, run from Update, unlocks
 * them after m_ToggleTotalTime. The reset message clears decorations, picks and sprites, and the
 * next button passes the four picked numbers to the sibling Step6 before goStep(6).
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Module5_HotdogScene
{
	public class Step5 : StepBase
	{
		/// <summary>
		/// Each scroll needs the path ViewPoint/Content, whose children carry integer names, since
		/// the Select methods read an item's number with int.Parse(go.name).
		/// </summary>
		public GameObject sprincleScroll;
		public GameObject candyScroll;
		public GameObject fruitsScroll;
		public GameObject syrupScroll;
		/// <summary>
		/// The tap target that every Create method accepts; Start also moves deco onto its
		/// position.
		/// </summary>
		public GameObject icecream;

		/// <summary>
		/// Show the down and on sprites that SelectSyrup chooses; onResetButtonClick restores the
		/// pair for value 1.
		/// </summary>
		public GameObject box;
		public GameObject boxfront;
		public GameObject deco;
		/// <summary>
		/// A second tap target, accepted only by CreateSprincle.
		/// </summary>
		public GameObject area;

		/// <summary>
		/// Each of these three needs children named "1" and "2"; both get the same picture URL.
		/// </summary>
		public GameObject cheese;
		public GameObject meat;
		public GameObject other;

		public GameObject toggleGroup;
		/// <summary>
		/// CloseToggle disables every entry and OpenToggle re-enables them; when the list is empty,
		/// no wait is started.
		/// </summary>
		public List<Toggle> toggleList;

		/// <summary>
		/// Seconds the toggles stay disabled after a switch, counted up by WaitToggle with scaled
		/// frame time.
		/// </summary>
		float m_ToggleTotalTime = 1.2f;
		
		/// <summary>
		/// The item picked last in each list; used to ignore a repeat tap on the same name, to hide
		/// the old check mark and to arm placement in the Switch methods.
		/// </summary>
		GameObject m_prevSprincle;
		GameObject m_prevCandy;
		GameObject m_prevFruits;
		GameObject m_prevSyrup;

		float m_ToggleTimer;

		/// <summary>
		/// Starts true because Start slides the syrup list in; each Switch method returns early
		/// when the toggle's state equals its stored flag, so an event that repeats the current
		/// state does nothing.
		/// </summary>
		bool m_isOnSyrup = true;
		bool m_isOnToggleWait;
		bool m_isOnSprincle;
		bool m_isOnCandy		;
		bool m_isOnFruits;
		/// <summary>
		/// Shared by all four Select methods, so StepEnd runs once, on the first pick in any list;
		/// onResetButtonClick leaves it set.
		/// </summary>
		bool m_isNextReady;
		
		/// <summary>
		/// Set at the start of a Select call and cleared at its end, so a nested call for the same
		/// list returns early.
		/// </summary>
		bool m_isSelectSprincle;
		bool m_isSelectCandy;
		bool m_isSelectFruits;
		bool m_isSelectSyrup;
		
		/// <summary>
		/// -1 means nothing picked; syrup starts at 1, matching the default box sprites. These
		/// values go to Step6 unchanged.
		/// </summary>
		int m_SelectSprincle = -1;
		int m_SelectCandy = -1;
		int m_SelectFruits = -1;
		int m_SelectSyrup = 1;
		public int SelectMakerNum = 3;	

		/// <summary>
		/// Armed by the Switch methods when an item of that kind was already picked, and cleared by
		/// StopCreate.
		/// </summary>
		bool m_isCreateSprincle;
		bool m_isCreateCandy;
		bool m_isCreateFruits;
		
		/// <summary>
		/// The first placement of each kind calls MakeFinish once; reset does not restore these
		/// flags.
		/// </summary>
		bool m_isFirstCreateSprincle = true;
		bool m_isFirstCreateCandy = true;
		bool m_isFirstCreateFruits = true;
		
		/// <summary>
		/// Reset sets these back to true so the next pick reports MakeFinish again after
		/// ResetFinish.
		/// </summary>
		bool m_isFirstSelectSyrup = true;
		bool m_isFirstSelectCandy = true;
		bool m_isFirstSelectFruits = true;
		bool m_isFirstSelectSprincle = true;
		
		/// <summary>
		/// When true, an accepted tap in a Create method removes the guide touch.
		/// </summary>
		bool m_touchGuide;
		/// <summary>
		/// Shared by all four lists: every second successful pick plays the praise voice. Pick A
		/// sets it to 1, pick B plays the sound and sets it back to 0.
		/// </summary>
		int ClickCount = 0;
		/// <summary>
		/// Times of the last accepted placement, in realtimeSinceStartup seconds, for the 0.3 s
		/// throttle.
		/// </summary>
		float m_CreateSprincleTime = 0;
		float m_CreateCandyTime =0;
		float m_CreateFruitsTime = 0;

		/// <summary>
		/// -1 sets every bit, so by default all layers are hit-tested.
		/// </summary>
		public LayerMask FoodLayerMask = -1;

		// Use this for initialization
		void Start()
		{
			// Placed decorations are parented to deco, so the container is first moved onto the
			// icecream.
			if (deco != null) deco.transform.position = icecream.transform.position;

			if (syrupScroll != null)
			{
				// The icon URL comes from the child's name, e.g. child "3" gets Product_Name +
				// "/5hotdog_cut/decoration/box_icon/3.png". Syrup items hold "item" directly,
				// while the other lists nest it under "mask".
				int count = syrupScroll.transform.Find("ViewPoint").Find("Content").childCount;
				for (int i = 0; i < count; i++)
				{
					syrupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name+"/5hotdog_cut/decoration/box_icon/" + syrupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
					syrupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("right").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name+"/dec/right.png";
					// tmp is declared inside the loop body, so each listener captures its own item
					// rather than a shared variable.
					GameObject tmp = syrupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
					syrupScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("item").GetComponent<SpriteTouch>().onClick.AddListener(() => SelectSyrup(tmp));
				}
			}
			if (candyScroll != null)
			{
				// Same wiring as the syrup list, with icons from cheese_icon and a click handler
				// calling SelectCandy.
				int count = candyScroll.transform.Find("ViewPoint").Find("Content").childCount;
				for (int i = 0; i < count; i++)
				{
					candyScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("mask").Find("item").GetComponent<DynamicAsset>().url =AppConfigs.Product_Name+ "/5hotdog_cut/decoration/cheese_icon/" + candyScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
					candyScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("right").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name+"/dec/right.png";
					GameObject tmp = candyScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
					candyScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("mask").Find("item").GetComponent<SpriteTouch>().onClick.AddListener(() => SelectCandy(tmp));
				}
			}
			if (fruitsScroll != null)
			{
				// Same wiring, with icons from meat_icon and a click handler calling SelectFruits.
				int count = fruitsScroll.transform.Find("ViewPoint").Find("Content").childCount;
				for (int i = 0; i < count; i++)
				{
					fruitsScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("mask").Find("item").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name+"/5hotdog_cut/decoration/meat_icon/" + fruitsScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
					fruitsScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("right").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name+"/dec/right.png";
					GameObject tmp = fruitsScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
					fruitsScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("mask").Find("item").GetComponent<SpriteTouch>().onClick.AddListener(() => SelectFruits(tmp));
				}
			}
			if (sprincleScroll != null)
			{
				// Same wiring, with icons from vegetables_icon and a click handler calling
				// SelectSprincle.
				int count = sprincleScroll.transform.Find("ViewPoint").Find("Content").childCount;
				for (int i = 0; i < count; i++)
				{
					sprincleScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("mask").Find("item").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name+"/5hotdog_cut/decoration/vegetables_icon/" + sprincleScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).name + ".png";
					sprincleScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("right").GetComponent<DynamicAsset>().url = AppConfigs.Product_Name+"/dec/right.png";
					GameObject tmp = sprincleScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).gameObject;
					sprincleScroll.transform.Find("ViewPoint").Find("Content").GetChild(i).Find("mask").Find("item").GetComponent<SpriteTouch>().onClick.AddListener(() => SelectSprincle(tmp));
				}
			}

			// With a toggle group, the toggles are locked for the wait period while the syrup list
			// slides in first, matching m_isOnSyrup.
			if (toggleGroup != null)
			{
				toggleGroup.SetActive(true);
				CloseToggle();
				syrupScroll.GetComponent<ScrollRectExtends>().Init(1f);
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_time_to_decorate);
			}

			showResetButton();
			// Registered in Start, so the handler is added once each time Start runs.
			_nextButtonClick += nextButtonClick;
		}

		// Update is called once per frame
		void Update()
		{
			WaitToggle();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Subscribed on enable and removed on disable, so reset is only handled while this
			// step is active.
			Messenger.AddListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			Messenger.RemoveListener("EVENT_CLICK_RESET_BTN", onResetButtonClick);
		}

		void onResetButtonClick()
		{
			// Destroy takes effect at the end of the frame, so childCount stays fixed during the
			// loop and every child is removed.
			for (int i = 0; i < deco.transform.childCount; ++i)
			{
				Destroy(deco.transform.GetChild(i).gameObject);
			}
			if (menuLayer != null)
			{
				menuLayer.ResetFinish(MenuLayer.veggies50g);
				menuLayer.ResetFinish(MenuLayer.cheese30g);
				menuLayer.ResetFinish(MenuLayer.syrup10g);
				menuLayer.ResetFinish(MenuLayer.meats50g);
			}

			// Restoring the first-select flags lets each list call MakeFinish again after the
			// ResetFinish calls above.
			m_isFirstSelectSyrup = true;
			m_isFirstSelectCandy = true;
			m_isFirstSelectFruits = true;
			m_isFirstSelectSprincle = true;

			// The same defaults as the field initializers, so Step6 receives the values of a fresh
			// step when nothing is picked again.
			m_SelectSyrup = 1;
			m_SelectCandy = -1;
			m_SelectFruits = -1;
			m_SelectSprincle = -1;
			// The chosen items and their check marks are cleared, so any item can be picked again.
			foreach (GameObject prev in new[] { m_prevSyrup, m_prevCandy, m_prevFruits, m_prevSprincle })
			{
				if (prev != null)
				{
					prev.transform.Find("right").gameObject.SetActive(false);
				}
			}
			// With no previous pick, the Switch methods no longer arm placement until a new item
			// is chosen.
			m_prevSyrup = m_prevCandy = m_prevFruits = m_prevSprincle = null;

			// Box sprites return to the pair SelectSyrup gives for value 1; both halves of meat,
			// cheese and other are cleared.
			box.GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/5hotdog_cut/decoration/box/down/1_9.png";
					boxfront.GetComponent<DynamicAsset>().url = AppConfigs.Product_Name + "/5hotdog_cut/decoration/box/on/1.png";
					meat.transform.Find("1").GetComponent<DynamicAsset>().url = string.Empty;
					meat.transform.Find("2").GetComponent<DynamicAsset>().url = string.Empty;
					cheese.transform.Find("1").GetComponent<DynamicAsset>().url = string.Empty;
					cheese.transform.Find("2").GetComponent<DynamicAsset>().url = string.Empty;
					other.transform.Find("1").GetComponent<DynamicAsset>().url = string.Empty;
					other.transform.Find("2").GetComponent<DynamicAsset>().url = string.Empty;
		}

		/// <summary>
		/// On a left press at least 0.3 s after the last placement, it hit-tests the pointer and,
		/// if the first collider is icecream or area, spawns seven Deco prefabs scattered up to 0.8
		/// units around it, all showing the Others picture for m_SelectSprincle.
		/// </summary>
		void CreateSprincle()
		{
			if (!m_isCreateSprincle) return;
			// Example: with the last placement at 10.00 s, a tap at 10.20 is ignored and one at
			// 10.35 is accepted; the time changes only on accepted taps.
			if (Time.realtimeSinceStartup - m_CreateSprincleTime < 0.3f) return;
			if (Input.GetMouseButtonDown(0))
			{
				Collider2D[] Targets = null;
				bool isFindOption = false;
				Targets = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
				if (Targets != null && Targets.Length > 0)
				{
					// Only the first collider returned is compared, so another collider returned
					// ahead of the target causes the tap to be rejected.
					if (Targets[0].gameObject == icecream || Targets[0].gameObject == area) isFindOption = true;
				}
				if (!isFindOption) return;

				if(m_touchGuide)
					GuideManager.Instance.RemoveGuideTouch(-1);

				m_CreateSprincleTime = Time.realtimeSinceStartup;
				string str = AppConfigs.Product_Name+"/5hotdog_cut/decoration/Others/" + m_SelectSprincle + ".png";
				for (int j = 0; j < 7; j++)
				{
					GameObject goSprincle = null;
					goSprincle = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/Deco")) as GameObject;
					goSprincle.transform.SetParent(deco.transform);
					goSprincle.transform.localScale = Vector3.one * 0.5f;
					goSprincle.GetComponent<DecoTool>().isAutoFall = true;
					Vector3 tmpPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					// z = -childCount/10000 moves each new piece slightly toward the camera, so
					// later pieces draw on top; with 25 children z is -0.0025.
					goSprincle.transform.position = new Vector3(tmpPos.x + Random.Range(-0.8f, 0.8f), tmpPos.y + Random.Range(-0.8f, 0.8f), -deco.transform.childCount / 10000f);

					goSprincle.GetComponent<DynamicAsset>().url = str;
				}
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sprinkles);
				// Only the first placement of this kind is reported to the menu.
				if (m_isFirstCreateSprincle)
				{
					m_isFirstCreateSprincle = false;
					if (menuLayer != null)
					{
						menuLayer.MakeFinish(MenuLayer.sprincles20g);
					}
				}
			}
		}

		/// <summary>
		/// Same flow as CreateSprincle, but places one Deco at the exact pointer at scale 0.66,
		/// accepts only icecream, and uses the cheese picture for m_SelectCandy.
		/// </summary>
		void CreateCandy()
		{
			if (!m_isCreateCandy) return;
			if (Time.realtimeSinceStartup - m_CreateCandyTime < 0.3f) return;
			if (Input.GetMouseButtonDown(0))
			{
				Collider2D[] Targets = null;
				bool isFindOption = false;
				Targets = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
				if (Targets != null && Targets.Length > 0)
				{
					if (Targets[0].gameObject == icecream) isFindOption = true;
				}
				if (!isFindOption) return;

				if(m_touchGuide)
					GuideManager.Instance.RemoveGuideTouch(-1);
				
				m_CreateCandyTime = Time.realtimeSinceStartup;
				GameObject goCandy = null;
				goCandy = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/Deco")) as GameObject;
				goCandy.transform.SetParent(deco.transform);
				goCandy.transform.localScale = Vector3.one * 0.66f;
				Vector3 tmpPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				goCandy.transform.position = new Vector3(tmpPos.x, tmpPos.y, -deco.transform.childCount / 10000f);

				string str = AppConfigs.Product_Name + "/5hotdog_cut/decoration/cheese/" + m_SelectCandy + ".png";
				goCandy.GetComponent<DynamicAsset>().url = str;

				AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound());
				if (m_isFirstCreateCandy)
				{
					m_isFirstCreateCandy = false;
					if (menuLayer != null)
					{
						menuLayer.MakeFinish(MenuLayer.candies50g);
					}
				}
			}
		}

		/// <summary>
		/// Same flow as CreateCandy, using the meat picture for m_SelectFruits and reporting
		/// fruits50g on the first placement.
		/// </summary>
		void CreateFruits()
		{
			if (!m_isCreateFruits) return;
			if (Time.realtimeSinceStartup - m_CreateFruitsTime < 0.3f) return;
			if (Input.GetMouseButtonDown(0))
			{
				Collider2D[] Targets = null;
				bool isFindOption = false;
				Targets = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);
				if (Targets != null && Targets.Length > 0)
				{
					if (Targets[0].gameObject == icecream) isFindOption = true;
				}
				if (!isFindOption) return;

				if(m_touchGuide)
					GuideManager.Instance.RemoveGuideTouch(-1);
				
				m_CreateFruitsTime = Time.realtimeSinceStartup;
				GameObject goFruits = null;
				goFruits = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/Deco")) as GameObject;
				goFruits.transform.SetParent(deco.transform);
				goFruits.transform.localScale = Vector3.one * 0.66f;
				Vector3 tmpPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				goFruits.transform.position = new Vector3(tmpPos.x, tmpPos.y, -deco.transform.childCount / 10000f);

				string str = AppConfigs.Product_Name + "/5hotdog_cut/decoration/meat/" + m_SelectFruits + ".png";
				goFruits.GetComponent<DynamicAsset>().url = str;

				AudioManager.Instance.PlaySoundEffect(SoundConfig.LoadingSound());
				if (m_isFirstCreateFruits)
				{
					m_isFirstCreateFruits = false;
					if (menuLayer != null)
					{
						menuLayer.MakeFinish(MenuLayer.fruits50g);
					}
				}
			}
		}

		//酱
		public void SwitchSyrup(Toggle tog)
		{
			// Example: if the toggle reports on while m_isOnSyrup is already true, nothing
			// happens, so a repeated event cannot replay the slide-in.
			if (tog.isOn == m_isOnSyrup) return;

			m_isOnSyrup = tog.isOn;
			// Called before the scroll moves: all toggles lock for the wait period and every
			// placement flag is cleared.
			CloseToggle();
			if (tog.isOn == true)
			{
				syrupScroll.GetComponent<ScrollRectExtends>().Init(1f);
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);
			}
			else
			{
				// Turning the toggle off dismisses the list with DisappearFunc(false) rather than
				// sliding it in.
				syrupScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false);
			}
		}

		//糖果
		public void SwitchCandy(Toggle tog)
		{
			if (tog.isOn == m_isOnCandy) return;
			m_isOnCandy = tog.isOn;
			CloseToggle();
			if (tog.isOn == true)
			{
				candyScroll.GetComponent<ScrollRectExtends>().Init(1f);
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);
			}
			else
			{
				candyScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false);
			}

			// Only m_prevCandy is checked, so placement is armed whether the toggle turned on or
			// off; the next switch's CloseToggle clears it again.
			if (m_prevCandy != null)
			{
				m_isCreateCandy = true;
			}
		}

		//撒
		public void SwitchSprincle(Toggle tog)
		{
			if (tog.isOn == m_isOnSprincle) return;
			m_isOnSprincle = tog.isOn;
			CloseToggle();
			if (tog.isOn == true)
			{
				sprincleScroll.GetComponent<ScrollRectExtends>().Init(1f);
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);
			}
			else
			{
				sprincleScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false);
			}

			if (m_prevSprincle != null)
			{
				m_isCreateSprincle = true;
			}
		}

		//水果
		public void SwitchFruits(Toggle tog)
		{
			if (tog.isOn == m_isOnFruits) return;

			m_isOnFruits = tog.isOn;
			CloseToggle();

			if (tog.isOn == true)
			{
				fruitsScroll.GetComponent<ScrollRectExtends>().Init(1f);
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_selection_bar_move_in);
			}
			else
			{
				fruitsScroll.GetComponent<ScrollRectExtends>().DisappearFunc(false);
			}

			if (m_prevFruits != null)
			{
				m_isCreateFruits = true;
			}
		}

		/// <summary>
		/// StopCreate runs even when toggleList is empty, but the timed wait only starts when there
		/// are toggles to lock.
		/// </summary>
		void CloseToggle()
		{
			StopCreate();
			if (toggleList.Count > 0)
			{
				for (int i = 0; i < toggleList.Count; i++)
				{
					toggleList[i].enabled = false;
				}
				m_isOnToggleWait = true;
			}
		}

		void OpenToggle()
		{
			if (toggleList.Count > 0)
			{
				for (int i = 0; i < toggleList.Count; i++)
				{
					toggleList[i].enabled = true;
				}
			}
		}
		
		/// <summary>
		/// Time.deltaTime is added until the timer reaches 1.2 s. At 60 frames per second that
		/// takes about 72 frames, and the next frame unlocks the toggles and resets the timer to 0.
		/// </summary>
		void WaitToggle()
		{
			if (!m_isOnToggleWait) return;
			if (m_ToggleTimer >= m_ToggleTotalTime)
			{
				m_isOnToggleWait = false;
				m_ToggleTimer = 0;
				OpenToggle();
			}
			else
			{
				m_ToggleTimer += Time.deltaTime;
			}
		}

		/// <summary>
		/// Order of checks: a repeat of the current item, then the reward request, then the
		/// re-entry guard. Only after these do the number, check mark, sprites and menu report
		/// change.
		/// </summary>
		public void SelectCandy(GameObject go)
		{
			if (m_prevCandy != null && m_prevCandy.name == go.name) return;
			Debug.Log("======OnClickCallback");
			var mRewardManager = candyScroll.GetComponent<RewardManager>();
			if (mRewardManager != null)
			{
				// A true result ends the call here, with nothing selected.
				var bAdd = mRewardManager.Requeset(go, 0, true);
				Debug.Log("======request==="+bAdd);
				if (bAdd)
					return;
			}

			if (m_isSelectCandy) return;
			m_isSelectCandy = true;

			// A non-numeric item name makes int.Parse throw, after m_isSelectCandy is set; that
			// leaves the flag stuck, so later cheese picks return early.
			m_SelectCandy = int.Parse(go.name);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
			if(ClickCount >= 1){ ClickCount = 0;AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3()); }else{ ClickCount++; }
			
			if (m_prevCandy != null)
			{
				m_prevCandy.transform.Find("right").gameObject.SetActive(false);
			}

			go.transform.Find("right").gameObject.SetActive(true);

			m_prevCandy = go;

			// Example: item "4" sets both cheese halves to Product_Name +
			// "/5hotdog_cut/decoration/cheese/4.png".
			string str = AppConfigs.Product_Name + "/5hotdog_cut/decoration/cheese/" + m_SelectCandy + ".png";
			cheese.transform.Find("1").GetComponent<DynamicAsset>().url = str;
			cheese.transform.Find("2").GetComponent<DynamicAsset>().url = str;

			if (m_isFirstSelectCandy)
			{
				m_isFirstSelectCandy = false;
				if (menuLayer != null)
				{
					menuLayer.MakeFinish(MenuLayer.cheese30g);
				}
			}

			if (!m_isNextReady)
			{
				m_isNextReady = true;
				StepEnd();
			}

			m_isSelectCandy = false;
		}
		//酱
		public void SelectSyrup(GameObject go)
		{
			if (m_prevSyrup != null && m_prevSyrup.name == go.name) return;
			Debug.Log("======OnClickCallback");
			var mRewardManager = syrupScroll.GetComponent<RewardManager>();
			if (mRewardManager != null)
			{
				var bAdd = mRewardManager.Requeset(go, 0, true);
				Debug.Log("======request==="+bAdd);
				if (bAdd)
					return;
			}
			if (m_isSelectSyrup) return;
			m_isSelectSyrup = true;

			m_SelectSyrup = int.Parse(go.name);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
			if(ClickCount >= 1){ ClickCount = 0;AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3()); }else{ ClickCount++; }
			
			if (m_prevSyrup != null)
			{
				m_prevSyrup.transform.Find("right").gameObject.SetActive(false);
			}

			go.transform.Find("right").gameObject.SetActive(true);

			m_prevSyrup = go;
			// Example: 5 gives down 1_9.png and on 5.png; 12 gives down 11_13.png and on 12.png;
			// 10 falls in neither range and keeps down 10.png.
			string tmpDown = AppConfigs.Product_Name + "/5hotdog_cut/decoration/box/down/" + m_SelectSyrup + ".png";
			string tmpUp = AppConfigs.Product_Name + "/5hotdog_cut/decoration/box/on/" + m_SelectSyrup + ".png";
			if (m_SelectSyrup >= 1 && m_SelectSyrup <= 9) {
				tmpDown = AppConfigs.Product_Name +"/5hotdog_cut/decoration/box/down/1_9.png";
			}
			if (m_SelectSyrup >= 11 && m_SelectSyrup <= 13) {
				tmpDown = AppConfigs.Product_Name+"/5hotdog_cut/decoration/box/down/11_13.png";
			}
			box.GetComponent<DynamicAsset>().url = tmpDown;
			boxfront.GetComponent<DynamicAsset>().url = tmpUp;
					
			// Only the flag is cleared; this list reports nothing to menuLayer.
			if (m_isFirstSelectSyrup)
			{
				m_isFirstSelectSyrup = false;

			}

			if (!m_isNextReady)
			{
				m_isNextReady = true;
				StepEnd();
			}

			m_isSelectSyrup = false;
		}
		//水果
		public void SelectFruits(GameObject go)
		{
			// Same order of checks as SelectCandy; the picked number sets the meat picture on both
			// halves of meat.
			if (m_prevFruits != null && m_prevFruits.name == go.name) return;
			Debug.Log("======OnClickCallback");
			var mRewardManager = fruitsScroll.GetComponent<RewardManager>();
			if (mRewardManager != null)
			{
				var bAdd = mRewardManager.Requeset(go, 0, true);
				Debug.Log("======request==="+bAdd);
				if (bAdd)
					return;
			}
			if (m_isSelectFruits) return;
			m_isSelectFruits = true;
			
			m_SelectFruits = int.Parse(go.name);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
			if(ClickCount >= 1){ ClickCount = 0;AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3()); }else{ ClickCount++; }
			
			if (m_prevFruits != null)
			{
				m_prevFruits.transform.Find("right").gameObject.SetActive(false);
			}

			go.transform.Find("right").gameObject.SetActive(true);

			m_prevFruits = go;

			string str = AppConfigs.Product_Name + "/5hotdog_cut/decoration/meat/" + m_SelectFruits + ".png";
			meat.transform.Find("1").GetComponent<DynamicAsset>().url = str;
			meat.transform.Find("2").GetComponent<DynamicAsset>().url = str;

			if (m_isFirstSelectFruits)
			{
				m_isFirstSelectFruits = false;
				if (menuLayer != null)
				{
					menuLayer.MakeFinish(MenuLayer.meats50g);
				}
			}

			if (!m_isNextReady)
			{
				m_isNextReady = true;
				StepEnd();
			}

			m_isSelectFruits = false;
		}
		//撒
		public void SelectSprincle(GameObject go)
		{
			// Same order of checks as SelectCandy; the picture comes from the vegetables folder,
			// while CreateSprincle places pieces from the Others folder.
			if (m_prevSprincle != null && m_prevSprincle.name == go.name) return;
			Debug.Log("======OnClickCallback");
			var mRewardManager = sprincleScroll.GetComponent<RewardManager>();
			if (mRewardManager != null)
			{
				var bAdd = mRewardManager.Requeset(go, 0, true);
				Debug.Log("======request==="+bAdd);
				if (bAdd)
					return;
			}
			if (m_isSelectSprincle) return;
			m_isSelectSprincle = true;

			m_SelectSprincle = int.Parse(go.name);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
			if(ClickCount >= 1){ ClickCount = 0;AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_3()); }else{ ClickCount++; }
			
			if (m_prevSprincle != null)
			{
				m_prevSprincle.transform.Find("right").gameObject.SetActive(false);
			}

			go.transform.Find("right").gameObject.SetActive(true);

			m_prevSprincle = go;

			string str = AppConfigs.Product_Name + "/5hotdog_cut/decoration/vegetables/" + m_SelectSprincle + ".png";

			other.transform.Find("1").GetComponent<DynamicAsset>().url = str;
			other.transform.Find("2").GetComponent<DynamicAsset>().url = str;

			if (m_isFirstSelectSprincle)
			{
				m_isFirstSelectSprincle = false;
				if (menuLayer != null)
				{
					menuLayer.MakeFinish(MenuLayer.veggies50g);
				}
			}

			if (!m_isNextReady)
			{
				m_isNextReady = true;
				StepEnd();
			}

			m_isSelectSprincle = false;
		}
		
		/// <summary>
		/// Clears all three placement flags; syrup has no placement flag.
		/// </summary>
		void StopCreate()
		{
			m_isCreateCandy = false;
			m_isCreateFruits = false;
			m_isCreateSprincle = false;
		}

		/// <summary>
		/// Hides the reset button, locks the toggles and dismisses every visible list with
		/// DisappearFunc(true). It then finds the sibling named Step6, copies the four picks to it
		/// (unpicked lists pass -1 and the box passes 1 by default) and moves to step 6.
		/// </summary>
		void nextButtonClick(){
			hideResetButton();
			if (toggleGroup != null)
			{
				toggleGroup.SetActive(false);
				CloseToggle();
				if (sprincleScroll.activeSelf)
					sprincleScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
				if (candyScroll.activeSelf)
					candyScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
				if (fruitsScroll.activeSelf)
					fruitsScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
				if (syrupScroll.activeSelf)
					syrupScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
			}
			Transform nextStepObj = transform.parent.Find("Step6");
			nextStepObj.GetComponent<Step6>().SelectBoxType = m_SelectSyrup;
			nextStepObj.GetComponent<Step6>().SelectMeatType = m_SelectFruits;
			nextStepObj.GetComponent<Step6>().SelectCheeseType = m_SelectCandy;
			nextStepObj.GetComponent<Step6>().SelectVeggieType = m_SelectSprincle;
			goStep(6);
		}
	}
}
