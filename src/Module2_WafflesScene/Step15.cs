/*
 * Runs the final eating step of the waffle scene, in which the player rubs the finished waffle
 * away. Start shows the one waffle variant chosen by SelectMakerNum, sets its chocolate and syrup
 * images, and points the completion checker at that variant's data. Once InitCount has been called
 * enough times, onEatButtonClick snapshots the waffle into finalFood's painter and hides the real
 * objects. From then on, Update drives EatFood, which erases where the player presses inside area
 * until the checker reports 90 percent. StepEnd then offers an eat-again button, which resets the
 * painter and checker and resumes eating.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Module2_WafflesScene
{
	public class Step15 : StepBase
	{
		public GameObject waffle;
		public GameObject waffle1;
		public GameObject waffle2;
		public GameObject waffle3;
		public GameObject waffle4;
		public ScribbleCheckData waffle1Data;
		public ScribbleCheckData waffle2Data;
		public ScribbleCheckData waffle3Data;
		public ScribbleCheckData waffle4Data;
		public GameObject deco;
		public GameObject syrup;
		public GameObject area;
		public GameObject finalFood;//吃的最终的食物预设
		/// <summary>
		/// Chooses which of the four waffle objects and checker data Start uses; a value outside 1
		/// to 4 leaves waffle, syrup and the checker data as set in the inspector.
		/// </summary>
		public int SelectMakerNum;
		public int stickType;
		/// <summary>
		/// A value of 1 or more picks the syrup image by number and adds one more InitCount call
		/// before eating starts; 0 or less hides the syrup.
		/// </summary>
		public int SelectSyrup;

		/// <summary>
		/// -1 sets every bit, so by default the touch test in EatFood looks at colliders on all
		/// layers.
		/// </summary>
		public LayerMask FoodLayerMask = -1;
		

		/// <summary>
		/// EatFood only works while this is true and m_isEatFinish is false.
		/// </summary>
		private bool m_isEat; //是否开始吃
		private bool m_isEatFinish; //是否吃完
		/// <summary>
		/// Set on the first eating frame only, so later eat-again rounds skip the one-time setup.
		/// </summary>
		private bool m_isInitEat; //是否初始化食物展示吃的对象
		public int chocolateType = -1;
		void Start()
		{
			waffle1.SetActive(false);
			waffle2.SetActive(false);
			waffle3.SetActive(false);
			waffle4.SetActive(false);
			// Each branch builds the chocolate path from the maker number and chocolateType; for
			// example, 2 and 3 give ".../12-14/2/2_3.png".
			if(SelectMakerNum == 1)
			{
				waffle1.SetActive(true);
				waffle = waffle1;
				syrup = waffle.transform.Find("syrup").gameObject;
				finalFood.GetComponent<PaintCompleteChecker>().checkData = waffle1Data;
				waffle.transform.Find("chocolate").GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/12-14/"+SelectMakerNum+"/"+SelectMakerNum+"_"+chocolateType+".png";
				waffle.transform.Find("chocolate").gameObject.SetActive(true);

			}
			if(SelectMakerNum == 2)
			{
				waffle2.SetActive(true);
				waffle = waffle2;
				syrup = waffle.transform.Find("syrup").gameObject;
				finalFood.GetComponent<PaintCompleteChecker>().checkData = waffle2Data;
				waffle.transform.Find("chocolate").GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/12-14/"+SelectMakerNum+"/"+SelectMakerNum+"_"+chocolateType+".png";
				waffle.transform.Find("chocolate").gameObject.SetActive(true);
			}
			if(SelectMakerNum == 3)
			{
				waffle3.SetActive(true);
				waffle = waffle3;
				syrup = waffle.transform.Find("syrup").gameObject;
				finalFood.GetComponent<PaintCompleteChecker>().checkData = waffle3Data;
				waffle.transform.Find("chocolate").GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/12-14/"+SelectMakerNum+"/"+SelectMakerNum+"_"+chocolateType+".png";
				waffle.transform.Find("chocolate").gameObject.SetActive(true);
			}
			if(SelectMakerNum == 4)
			{
				waffle4.SetActive(true);
				waffle = waffle4;
				syrup = waffle.transform.Find("syrup").gameObject;
				finalFood.GetComponent<PaintCompleteChecker>().checkData = waffle4Data;
				waffle.transform.Find("chocolate").GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/12-14/"+SelectMakerNum+"/"+SelectMakerNum+"_"+chocolateType+".png";
				waffle.transform.Find("chocolate").gameObject.SetActive(true);
			}
				
			if(syrup)
			{
				if(SelectSyrup>=1)
				{
					syrup.SetActive(true);
					string url = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/syrup/"+SelectSyrup+".png";
					syrup.GetComponent<DynamicAsset>().url = url;
				}
				else
				{
					syrup.SetActive(false);
				}
			}

			// Places the decoration on whichever waffle is now active.
			if(deco)
			{
				deco.transform.position = waffle.transform.position;
			}

			_nextButtonClick += nextButtonClick;
			
			showEatButton();
		}
			
		void Update()
		{

			// Polls input every frame; EatFood returns at once unless an eating round is active.
			EatFood();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			Messenger.AddListener("EVENT_CLICK_EATAGAIN_BTN", onEatAgainButtonClick);
		}
		protected override void OnDisable()
		{
			base.OnDisable();
			Messenger.RemoveListener("EVENT_CLICK_EATAGAIN_BTN", onEatAgainButtonClick);
		}

		private void onEatButtonClick()
		{
			hideNextButton();
			// The eat button stays up for 5 seconds before it is hidden.
			Invoke("hideEatButton",5);
			finalFood.SetActive(true);
			CaptureFood();
			m_isEat = true;
            Debug.Log("到这里了！");
		}
			
		private void onEatAgainButtonClick()
		{
			hideEatAgainButton(); 
			// Clearing both the painted canvas and the checker lets the same snapshot be eaten
			// again from full.
			finalFood.GetComponent<RenderTexturePainter>().ResetCanvas();
			finalFood.GetComponent<PaintCompleteChecker>().Reset();
			m_isEatFinish = false;
			m_isEat = true;
             Debug.Log("到这里了！");
		}

		private void CaptureFood()
		{
			// The screen snapshot becomes the painter's source, and the painter is initialised
			// from it before the real waffle, syrup and decoration are hidden, so only the eatable
			// image is left.
			finalFood.GetComponent<RenderTexturePainter>().sourceTexture = finalFood.GetComponent<ScreenCapture>().CaptureTexture2D(false);
			finalFood.GetComponent<RenderTexturePainter>().Init();
            
			waffle.SetActive(false);
			syrup.SetActive(false);
			if(deco)
			{
				deco.SetActive(false);
			}
		}

		private void EatFood()
		{
			if(m_isEatFinish)
			{
				return;
			}
			if(!m_isEat) //设置吃的开始
			{
				return;
			}
			if(!m_isInitEat)
			{
				m_isInitEat = true;
				finalFood.SetActive(true);
				finalFood.GetComponent<PaintCompleteChecker>().Reset();
			}
			if (Input.GetMouseButtonDown(0))//按下鼠标
			{
				Collider2D[] cols = null;
				bool isTouchStart = false;
				// Converts the press to world space and tests it against colliders; only the first
				// collider returned is compared with area.
				cols = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), FoodLayerMask);//2d射线检测
				if (cols != null&&cols.Length>0)
				{
					if(cols[0].gameObject == area)
					{
						isTouchStart = true; 
					}
				}

				if (!isTouchStart)
				{
					return;
				}
				// The painter and the checker get the same point, so the visible bite and the
				// measured progress stay in step.
				finalFood.GetComponent<RenderTexturePainter>().ClickDraw(Input.mousePosition);
				finalFood.GetComponent<PaintCompleteChecker>().ClickDraw(Input.mousePosition);
                
				// Each bite spawns a crumb particle at the press point, drawn on the front sorting
				// layer at order 400.
				GameObject crumb = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/EatCrumb")) as GameObject;
				crumb.transform.SetParent(finalFood.transform.parent);
				crumb.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				crumb.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = frontsortingLayerName;
				crumb.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 400;
				crumb.GetComponent<ParticleSystem>().Play();
                
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_monster_eat, 1, false, false);
			}
			// Once 90 percent of the checked area is eaten, both flags are flipped so EatFood
			// stops at once.
			if(finalFood.GetComponent<PaintCompleteChecker>().Progress >= 0.9f)
			{
				finalFood.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
				Debug.Log("吃完了！");
				m_isEatFinish = true;
				m_isEat = false;
				if(m_isEatFinish)
				{
					// StepEnd runs one second later, so the completed image shows before the burp
					// and the eat-again button.
					Invoke("StepEnd", 1);
				}
			}
		}

		protected override void StepEnd()
		{
			base.StepEnd();
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_burp, 1, 0);
			showEatAgainButton();
		}

		//进入下一步
		private void nextButtonClick()
		{
            ShowAD();
			MySceneManager.Instance.ReplaceScene("0_3_ChooseScene", 0);
		}

		/// <summary>
		/// Called once per finished setup piece; eating starts at the third call when syrup is
		/// chosen, otherwise at the second.
		/// </summary>
		public void InitCount()
		{
			m_initCount++;
			Debug.Log("m_initCount=========="+m_initCount);
			if(SelectSyrup>0)
			{
				if(m_initCount>=3)
				{	
					onEatButtonClick();
				}
			}
			else
			{
				if(m_initCount>=2)
				{	
					onEatButtonClick();
				}
			}
		}

	}
}
