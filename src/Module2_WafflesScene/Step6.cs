/*
 * Runs the butter step of the waffle scene, where the player drags either a solid butter block or
 * a liquid butter tool onto the waffle maker. Start sets the maker sprite from SelectMakerNum,
 * subscribes to the maker's hover event and to the drag events of both tools, and slides the tools
 * and plate in. Hover events are routed by object name to MoveButter or PourLiquidButter, each
 * guarded by its own flag. Each routine animates the butter onto the maker, moves other tools out,
 * spawns win particles and calls StepEnd. The next button hands SelectMakerNum on to Step7.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Module2_WafflesScene
{
	public class Step6 : StepBase
	{
		public CanvasScaler referenceCanvas;

		public GameObject maker;
		public GameObject solidButter;
		public GameObject liquidButter;
		public GameObject plate;

		//index
		private bool m_isButterMove;
		private bool m_isButterMoveFinish;
		private bool m_isPourLiquidButter;
		private bool m_isPourLiquidButterFinish;

		/// <summary>
		/// Landing point for the first jump of the solid butter, set in Start above the maker. The
		/// vertical offset is scaled by the canvas rect height over the reference height: a
		/// 1536-high canvas with a reference of 768 gives 1.5 * 2 = 3 units.
		/// </summary>
		private Vector3 m_crackButterPos =Vector3.zero;
		private GameObject m_liquidButterShadow;
		
		/// <summary>
		/// Picks the maker sprite and the butter sprite by number in the asset paths; maker 4 also
		/// gets small position offsets.
		/// </summary>
		public int SelectMakerNum;
		void Start ()
		{
			if(maker) 
			{
				maker.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/7-9/"+SelectMakerNum.ToString()+".png";
				maker.GetComponent<PourLogic>().OnHoverEvent+=OnMakerHover;
				m_crackButterPos = maker.transform.position+new Vector3(0, 1.5f*referenceCanvas.GetComponent<RectTransform>().rect.height/referenceCanvas.referenceResolution.y, 0);
			}	
			if(liquidButter&&liquidButter.GetComponent<MySpriteDrag>())
			{
				liquidButter.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
				liquidButter.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				liquidButter.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				// The liquid butter needs a child named "shadow", because Find returns null
				// otherwise and .gameObject would throw.
				m_liquidButterShadow = liquidButter.transform.Find("shadow").gameObject;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out,1f,0f,true);
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_butter_the_maker,1f,0f,true);
                Movein(liquidButter, 0.8f, 10);
			}
			if(solidButter&&solidButter.GetComponent<MySpriteDrag>())
			{
				string animationName = "galvivex/2Waffle_Pops/7-9/solidbutter";
				solidButter.GetComponent<AnimationHelp>().SetAnimationList(animationName,1,2);
				solidButter.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
				solidButter.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				solidButter.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				// Only the solid butter block sets this, so the drag guide always points from the
				// solid butter to the maker.
				_moveinEndAction=delegate {
					GuideManager.Instance.ShowGuideMove(solidButter.transform.position,maker.transform.position);
				};
                Movein(solidButter, 0.8f, 10);
			}
			if(plate) 
			{
                Movein(plate, 0.8f, 10);
			}

			_nextButtonClick+=nextButtonClick;
        }

		void Update () {
		}

		protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag)
		{
			base.OnBeginDragActionFood(spriteDrag);
			
			// Matching uses the scene object name, so renaming the GameObject silently disables
			// the shadow fade.
			switch(spriteDrag.gameObject.name)
			{
			case "LiquidButter":
				ShadowFade(m_liquidButterShadow,true);
				break;
			default:
				break;
			}
		}
		
		protected override void OnTweenBackActionFood(MySpriteDrag spriteDrag)
		{
			base.OnTweenBackActionFood(spriteDrag);
			
			switch(spriteDrag.gameObject.name)
			{
			case "LiquidButter":
				ShadowFade(m_liquidButterShadow,false);
				break;
			default:
				break;
			}
			
		}

		void OnMakerHover(GameObject go)
		{
			// The maker's hover event passes the hovered object, and its name decides which butter
			// routine runs.
			switch(go.name)
			{
			case "SolidButter":
				MoveButter();
				break;
			case "LiquidButter":
				PourLiquidButter();
				break;
			default:
				break;
			}
		}

		void MoveButter()
		{
			// Guards against repeated hover events firing while the butter animation is already
			// running.
			if(m_isButterMove) return;
			m_isButterMove = true;
			if(solidButter&&solidButter.GetComponent<MySpriteDrag>()) 
			{
				Vector3 butterTargetOffset;
				// Maker 4 shifts the resting spot right by 0.1 so the butter lines up with that
				// sprite.
				if(SelectMakerNum==4) butterTargetOffset =new Vector3(0.1f, -1f, 0);
				else butterTargetOffset =new Vector3(0f, -1f, 0);

				Moveout(liquidButter, 0.8f,true,10f);
				// Turns off auto return and drag, and kills running tweens, so the player and any
				// tween-back cannot fight the scripted move.
				solidButter.GetComponent<MySpriteDrag>().releaseAutoBack = false;
				solidButter.transform.DOKill();
				solidButter.GetComponent<MySpriteDrag>().SetDefaultRotation();
				solidButter.GetComponent<MySpriteDrag>().SetDefaultScale();
				solidButter.GetComponent<MySpriteDrag>().enabled = false;
				//move
				Sequence s0 = DOTween.Sequence();
				// The butter jumps to m_crackButterPos in 0.5s, then drops 1s onto the maker plus
				// offset, then the melt animation starts.
				s0.Append(solidButter.transform.DOJump(m_crackButterPos, 1f,1,0.5f));
				s0.Append(solidButter.transform.DOMove(maker.transform.position+butterTargetOffset,1f));
				s0.AppendCallback(delegate {
					AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit,1f,0f,true);
					AudioManager.Instance.PlayMusic(SoundConfig.Sound_pouring_sauce,1f,true);
					// The pouring loop started just above is stopped only when the melt animation
					// reports it has finished.
					solidButter.GetComponent<AnimationHelp>().finishCallback=delegate {
						AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_sauce);
					
					};
					solidButter.GetComponent<AnimationHelp>().PlayAnimation();	
				});
				// The 1.5s pause gives the melt animation time to play before the sprite is
				// swapped for the melted butter.
				s0.AppendInterval(1.5f);


				s0.AppendCallback(delegate
				{
					solidButter.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/7-9/butter"+SelectMakerNum+".png";
		
					m_isButterMoveFinish=true;
					AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_yo_ho,1f,0f,true);
					//win
					if(m_isButterMoveFinish)
					{
						AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sparkle_pop_bonus,1f,0f,true);
						// The win prefab is loaded by product name, parented to the maker at its
						// local origin, scaled to 0.02 and drawn on the UI layer at order 100.
						GameObject win = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name+"/Prefab/Win")) as GameObject;
						win.transform.SetParent(maker.transform);
						win.GetComponent<Particle2DSystem>().sortingLayerName ="UI";
						win.GetComponent<Particle2DSystem>().sortingOrder = 100;
						win.GetComponent<Particle2DSystem>().Play();
						win.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;	
						win.GetComponent<Particle2DSystem>().transform.localScale = Vector3.one*0.02f;
						StepEnd();
					}
				});
			}
		}

		void PourLiquidButter()
		{
			// A second hover during the pour is ignored, because PourTool runs one pour per call.
			if(m_isPourLiquidButter)return;
			m_isPourLiquidButter = true;
			
			Moveout(solidButter, 0.8f);
			Moveout(plate, 0.8f);
			
			liquidButter.GetComponent<MySpriteDrag>().releaseAutoBack = false;
			// Order 200 keeps the tool above everything while it moves to pour. onPouring later
			// puts it back on the item layer at 40.
			liquidButter.GetComponent<SpriteRenderer>().sortingOrder=200;
			if(liquidButter.GetComponent<PourTool>())
			{
				// The three PourTool callbacks are all assigned before DoPourIngredient starts the
				// pour. onPouring shows the spray and fades the oil sprite in over 3s,
				// onPourFinish stops the spray, and onPourEnd ends the step.
				liquidButter.GetComponent<PourTool>().onPouring=delegate {
					
					liquidButter.transform.Find("spray").gameObject.SetActive(true);
					AudioManager.Instance.PlayMusic(SoundConfig.Sound_butter_spray,1f,true);

					liquidButter.GetComponent<SpriteRenderer>().sortingLayerName=itemsortingLayerName;
					liquidButter.GetComponent<SpriteRenderer>().sortingOrder=40;
					maker.transform.Find("oil").gameObject.SetActive(true);
					if(SelectMakerNum==4)
					{
						// This adds to the oil's current local position rather than setting it.
						maker.transform.Find("oil").transform.localPosition +=new Vector3(0.1f, 0.05f, 0);
					}
					maker.transform.Find("oil").GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/7-9/butter"+SelectMakerNum+".png";
					maker.transform.Find("oil").GetComponent<SpriteRenderer>().DOFade(1,3);
				};
				liquidButter.GetComponent<PourTool>().onPourFinish=delegate {
					
					liquidButter.transform.Find("spray").gameObject.SetActive(false);
					AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_butter_spray);
					AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_yo_ho,1f,0f,true);
				};
				liquidButter.GetComponent<PourTool>().onPourEnd=delegate {
					
					m_isPourLiquidButterFinish = true;
					//win
					if(m_isPourLiquidButterFinish)
					{
						AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sparkle_pop_bonus,1f,0f,true);
						GameObject win = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name+"/Prefab/Win")) as GameObject;
						win.transform.SetParent(maker.transform);
						win.GetComponent<Particle2DSystem>().sortingLayerName ="UI";
						win.GetComponent<Particle2DSystem>().sortingOrder = 100;
						win.GetComponent<Particle2DSystem>().Play();
						win.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;	
						win.GetComponent<Particle2DSystem>().transform.localScale = Vector3.one*0.02f;
						StepEnd();
					}
					
				};
				
				liquidButter.transform.DOKill();
				liquidButter.GetComponent<MySpriteDrag>().SetDefaultRotation();
				liquidButter.GetComponent<MySpriteDrag>().SetDefaultScale();
				liquidButter.GetComponent<MySpriteDrag>().enabled = false;
				liquidButter.GetComponent<PourTool>().DoPourIngredient();
			}
		}
		
		protected override void StepEnd()
		{
			// The plate is moved out here as well as in PourLiquidButter, so the solid butter path
			// also clears it.
			if(plate) 
			{
				Moveout(plate, 0.8f);
			}
			base.StepEnd();
		}
		
		void nextButtonClick()
		{
			Transform s_7 = transform.parent.Find("Step7");
			// Step7 builds its sprite paths from SelectMakerNum in Start, so the number is copied
			// over before goStep(7).
			s_7.GetComponent<Module2_WafflesScene.Step7>().SelectMakerNum = SelectMakerNum;
			goStep(7);
		}
	}
}
