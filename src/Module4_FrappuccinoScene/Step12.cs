using UnityEngine;
using DG.Tweening;

namespace Module4_FrappuccinoScene
{
	/// <summary>
	/// Powder step in two rounds. Powders 1–3 slide in first; once all three are poured, powders 4
	/// and 5 slide in; finishing 4 and 5 ends the step.
	/// </summary>
	public class Step12 : StepBase {

		/// <summary>
		/// æ²¹
		/// </summary>
		public GameObject salt;

		/// <summary>
		/// æ¯å­
		/// </summary>
		public GameObject cup;

		/// <summary>
		/// å©æ¼ç²æ¦ï¼ç´«
		/// </summary>
		public GameObject powder1;
		/// <summary>
		/// å©æ¼ç²æ¦ï¼ç´ 
		/// </summary>
		public GameObject powder2;
		/// <summary>
		/// å©æ¼ç²æ¦ï¼èçç§
		/// </summary>
		public GameObject powder3;
		/// <summary>
		/// å©æ¼ç²æ¦ï¼éå§çç§
		/// </summary>
		public GameObject powder4;
		/// <summary>
		/// å©æ¼ç²æ¦ï¼ç¤æ±ç
		/// </summary>
		public GameObject powder5;

		/// <summary>
		/// æ¯å­éçç²æ¦ï¼ç´«
		/// </summary>
		public GameObject powderincup1;
		/// <summary>
		/// æ¯å­éçç²æ¦ï¼ç´ 
		/// </summary>
		public GameObject powderincup2;
		/// <summary>
		/// æ¯å­éçç²æ¦ï¼èçç§
		/// </summary>
		public GameObject powderincup3;
		/// <summary>
		/// æ¯å­éçç²æ¦ï¼éå§çç§
		/// </summary>
		public GameObject powderincup4;
		/// <summary>
		/// æ¯å­éçç²æ¦ï¼ç¤æ±ç
		/// </summary>
		public GameObject powderincup5;

		/// <summary>
		/// æ¯å­
		/// </summary>
		bool m_isPourSalt = false;

		/// <summary>
		/// å®æç²æ¦1
		/// </summary>
		bool m_isPourPowderFinish1 = false;
		/// <summary>
		/// å®æç²æ¦2
		/// </summary>
		bool m_isPourPowderFinish2 = false;
		/// <summary>
		/// å®æç²æ¦3
		/// </summary>
		bool m_isPourPowderFinish3 = false;
		/// <summary>
		/// å®æç²æ¦4
		/// </summary>
		bool m_isPourPowderFinish4 = false;
		/// <summary>
		/// å®æç²æ¦5
		/// </summary>
		bool m_isPourPowderFinish5 = false;

		public int cupType = -1;


		void Start () {

			if (powder1){
				powder1.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
				powder1.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				powder1.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1,0,true);
				Movein(powder1);
			}
			if (powder2){
				powder2.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
				powder2.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				powder2.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1,0,true);
				Movein(powder2);
			}
			if (powder3){
				powder3.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
				powder3.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				powder3.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1,0,true);
				// Only powder3 sets the slide-in callback, so the move guide points from powder3
				// to the cup.
				_moveinEndAction = () => {

					GuideManager.Instance.ShowGuideMove(powder3.transform.position,cup.transform.position);
				};
				Movein(powder3);
			}

			if (cup){
				cup.GetComponent<PourLogic>().OnHoverEvent += OnCupHover;

				cup.transform.Find("front").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/1/cup" + cupType + ".png";
			}

			_nextButtonClick += nextButtonClick;
		}

		
		void Update () {
	
		}

		/// <summary>
		/// å­ç©ä»¶è­é¡¯æç§»åæäº
		/// </summary>
		/// <param name="go">Go.</param>
		void OnCupHover(GameObject go){
			switch (go.name)
			{
			case "Powder1":
				PourSalt(go);
				break;
			case "Powder2":
				PourSalt(go);
				break;
			case "Powder3":
				PourSalt(go);
				break;
			case "Powder4":
				PourSalt(go);
				break;
			case "Powder5":
				PourSalt(go);
				break;
			}
		}

		/// <summary>
		/// éå§æé¡!
		/// </summary>
		void PourSalt(GameObject typego){
			// Once all five powders are done, any further hover is ignored.
			if (m_isPourPowderFinish1 && m_isPourPowderFinish2 && m_isPourPowderFinish3 && m_isPourPowderFinish4 && m_isPourPowderFinish5)
				return;

			// Only one pour runs at a time. onPourEnd clears this flag, so a second powder
			// hovering mid-pour is ignored until the first one ends.
			if (m_isPourSalt)
				return;

			m_isPourSalt = true;
			// The hovered powder becomes the current tool. The callbacks below read salt when they
			// run, not when they are set.
			salt = typego;
			salt.GetComponent<MySpriteDrag> ().releaseAutoBack = false;
			// The tool is lifted above other items while it tilts. It drops to 40 during the pour
			// and goes to 140 once it finishes.
			salt.GetComponent<SpriteRenderer> ().sortingOrder = 200;

			GameObject go = null;

			salt.transform.DOKill ();
			salt.GetComponent<MySpriteDrag> ().SetDefaultRotation ();
			salt.GetComponent<MySpriteDrag> ().SetDefaultScale ();

			if (salt.GetComponent<PourTool> ()) {

				salt.GetComponent<PourTool> ().onPouring = () => {
					AudioManager.Instance.PlayMusic(SoundConfig.Sound_sprinkles,1,true);
					salt.GetComponent<SpriteRenderer> ().sortingLayerName = itemsortingLayerName;
					salt.GetComponent<SpriteRenderer> ().sortingOrder = 40;

					switch (typego.name)
					{
					case "Powder1":
						// Powders 1–4 share the PourSalt particle prefab, tinted with their own
						// colour. Powder5 uses PourPearl and keeps that prefab's own colour.
						go = Instantiate (Resources.Load (AppConfigs.Product_Name +"/Prefab/PourSalt")) as GameObject;
						go.GetComponent<Particle2DSystem>().color = new Color(200.0f/255.0f,47.0f/255.0f,185.0f/255.0f,1.0f);
						break;
					case "Powder2":
						go = Instantiate (Resources.Load (AppConfigs.Product_Name +"/Prefab/PourSalt")) as GameObject;
						go.GetComponent<Particle2DSystem>().color = new Color(132.0f/255.0f,4.0f/255.0f,219.0f/255.0f,1.0f);
						break;
					case "Powder3":
						go = Instantiate (Resources.Load (AppConfigs.Product_Name +"/Prefab/PourSalt")) as GameObject;
						// 0.73 is already in the 0–1 range, so it is not divided by 255 like the
						// other channels.
						go.GetComponent<Particle2DSystem>().color = new Color(26.0f/255.0f,0.73f,227.0f/255.0f,1.0f);
						break;
					case "Powder4":
						go = Instantiate (Resources.Load (AppConfigs.Product_Name +"/Prefab/PourSalt")) as GameObject;
						go.GetComponent<Particle2DSystem>().color = new Color(205.0f/255.0f,203.0f/255.0f,206.0f/255.0f,1.0f);
						break;
					case "Powder5":
						go = Instantiate (Resources.Load (AppConfigs.Product_Name +"/Prefab/PourPearl")) as GameObject;
						break;
					default:
						go = Instantiate (Resources.Load (AppConfigs.Product_Name +"/Prefab/PourSalt")) as GameObject;
						break;
					}


					go.transform.SetParent (salt.transform);
					go.transform.localPosition = salt.transform.Find ("trigger").transform.localPosition + new Vector3 (0, 0, 0);
					go.GetComponent<Particle2DSystem> ().sortingLayerName = itemsortingLayerName;
					go.GetComponent<Particle2DSystem> ().sortingOrder = 40;

					GameObject powderincup = null;

					if (salt == powder1) {
						powderincup = powderincup1;
					}
					if (salt == powder2) {
						powderincup = powderincup2;
					}
					if (salt == powder3) {
						powderincup = powderincup3;
					}
					if (salt == powder4) {
						powderincup = powderincup4;
					}
					if (salt == powder5) {
						powderincup = powderincup5;
					}

					if (powderincup){
						powderincup.SetActive(true);
						// The powder in the cup fades in over 2.5 seconds while the pour runs.
						powderincup.GetComponent<SpriteRenderer>().DOFade(1,2.5f);
					}

					if (cup){
						// Every pour adds OnCupHover to the hover event again, so later hovers
						// call it several times. The m_isPourSalt guard stops those extra calls
						// from starting a new pour during a running one.
						cup.GetComponent<PourLogic>().OnHoverEvent += OnCupHover;
					}

				};

				salt.GetComponent<PourTool> ().onPourFinish = () => {
					salt.GetComponent<SpriteRenderer> ().sortingLayerName = itemsortingLayerName;
					salt.GetComponent<SpriteRenderer> ().sortingOrder = 140;

					AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_sprinkles);
					AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_1(),1,0,true);

					// The particles are detached from the tool and allowed to stop without
					// clearing, so the falling grains can finish before the object is destroyed 5
					// seconds later.
					go.transform.SetParent (salt.transform.parent);
					go.GetComponent<Particle2DSystem>().Stop(false);
					if (go != null){
						Destroy (go, 5);
					}



				};

				salt.GetComponent<PourTool> ().onPourEnd = () => {

					// The finish flag is set for whichever powder was poured. The checks below
					// then decide whether a round is complete.
					if (salt == powder1) {
						m_isPourPowderFinish1 = true; 
					}
					if (salt == powder2) {
						m_isPourPowderFinish2 = true; 
					}
					if (salt == powder3) {
						m_isPourPowderFinish3 = true; 
					}
					if (salt == powder4) {
						m_isPourPowderFinish4 = true; 
					}
					if (salt == powder5) {
						m_isPourPowderFinish5 = true; 
					}

					// This can be true on every pour after the first round, but PourPowder2 has
					// its own once-only flag.
					if (m_isPourPowderFinish1 && m_isPourPowderFinish2 && m_isPourPowderFinish3){
						PourPowder2();
					}

					if (m_isPourPowderFinish4 && m_isPourPowderFinish5){
						if (menuLayer){
                            menuLayer.MakeFinish(MenuLayer.sprincles30g);
						}

						AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_dont_forget_to_put_the_lid_on,1,0,true);

						StepEnd();

					}

					// The lock is released last, so the next powder can only start once this
					// pour's completion checks have run.
					m_isPourSalt = false;

				};

				// Dragging is turned off so the player cannot pull the tool away while the pour
				// animation plays.
				salt.GetComponent<MySpriteDrag> ().enabled = false;
				salt.GetComponent<PourTool> ().DoPourIngredient ();
			}
		}

		bool m_isPourPowder2Step = false;

		/// <summary>
		/// æé¡å©æ¼ç²æ¦2é¡è²
		/// </summary>
		void PourPowder2(){
			// Guarded so the second round starts only once, even though the check in onPourEnd is
			// true again on later pours.
			if (m_isPourPowder2Step)
				return;
			m_isPourPowder2Step = true;

			if (menuLayer){
				menuLayer.MakeFinish(MenuLayer.powderfoodcoloring30g);
			}

			//å©æ¼ç²æ¦ç§»åºä¾
			_moveinEndAction = () => {};
			Movein(powder4);
			Movein(powder5);
		}






		#region ä¸ä¸
		/// <summary>
		/// ä¸ä¸æ­¥
		/// </summary>
		void nextButtonClick(){
			transform.parent.Find("Step13").GetComponent<Step13>().cupType = cupType;
			goStep(13);
		}
		#endregion
	}
}
