/*
 * Runs the egg-and-sugar step of a waffle scene, where two eggs and a sugar spoon slide in and the
 * player drags each onto a bowl. The bowl's PourLogic hover event routes by object name: an egg
 * jumps to a spot above the bowl and waits for CrackEgg1 or CrackEgg2, while the spoon starts a
 * pour driven by PourTool callbacks. Each cracked egg and the sugar are added as images to this
 * bowl's Container and also appended to the Step2 bowl's Container lists, so the next step shows
 * the same contents. Shared flags keep one egg at the rim at a time, and once both eggs and the
 * sugar are done, StepEnd moves to step 2.
 */
using UnityEngine;
using DG.Tweening;

namespace Module2_WafflesScene
{
	public class Step1 : StepBase
	{
		public GameObject bowl;
		public GameObject egg1;
		public GameObject egg2;
		public GameObject sugar;
		public GameObject spoon;
		public GameObject m_shadow1;
		public GameObject m_shadow2;
		public GameObject spotLight;
		
		/// <summary>
		/// True while an egg is moving to or being cracked at the rim; it blocks the other egg's
		/// hover until the cracked egg has slid away.
		/// </summary>
		bool m_isEggReady = false;
		/// <summary>
		/// Each becomes true when that egg lands at the rim, which lets its crack method accept
		/// input; both being true is also the test for all eggs cracked.
		/// </summary>
		bool m_isCrack1 = false;
		bool m_isCrack2 = false;
		/// <summary>
		/// Guards against a second crack call while an egg's animation is still running.
		/// </summary>
		bool m_isCrack = false;
		bool m_isCrackFinish = false;
		bool m_isPourSugar = false;
		bool m_isPourSugarFinish = false;
		
		/// <summary>
		/// Counts finished egg animations and picks the yolk image offset inside the bowl.
		/// </summary>
		int EggsCount;
		
		/// <summary>
		/// Set in Start to 1.8 units above the bowl and 1 unit nearer on z, so jumped eggs sit over
		/// the bowl.
		/// </summary>
		Vector3 m_crackEggPos = Vector3.zero;
		string m_EggAnimationPath = "galvivex/2Waffle_Pops/2-6/egg";
		// Use this for initialization
		void Start ()
		{
			if(spotLight)
			{
				spotLight.SetActive(true);
			}
			//egg
			if (egg1)
			{
				// Both eggs and the spoon share the same drag handlers, which switch on the
				// GameObject name.
				egg1.GetComponent<MySpriteDrag>().OnBeginDragAction += new System.Action<MySpriteDrag>(OnBeginDragActionFood);
				egg1.GetComponent<MySpriteDrag>().OnEndDragAction += new System.Action<MySpriteDrag>(OnEndDragActionFood);
				egg1.GetComponent<MySpriteDrag>().OnTweenBackAction += new System.Action<MySpriteDrag>(OnTweenBackActionFood);
			}
			
			if (egg2)
			{
				egg2.GetComponent<MySpriteDrag>().OnBeginDragAction += new System.Action<MySpriteDrag>(OnBeginDragActionFood);
				egg2.GetComponent<MySpriteDrag>().OnEndDragAction += new System.Action<MySpriteDrag>(OnEndDragActionFood);
				egg2.GetComponent<MySpriteDrag>().OnTweenBackAction += new System.Action<MySpriteDrag>(OnTweenBackActionFood);
			}
			if (spoon)
			{
				// The spoon is wired and slid in only when it carries a MySpriteDrag.
				if(spoon.GetComponent<MySpriteDrag>())
				{
					spoon.GetComponent<MySpriteDrag>().OnBeginDragAction += new System.Action<MySpriteDrag>(OnBeginDragActionFood);
					spoon.GetComponent<MySpriteDrag>().OnEndDragAction += new System.Action<MySpriteDrag>(OnEndDragActionFood);
					spoon.GetComponent<MySpriteDrag>().OnTweenBackAction += new System.Action<MySpriteDrag>(OnTweenBackActionFood);
					Movein(spoon,0.8f,10f);
				}
			}
			if (sugar)
			{
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_first_of_all_2eggs_10sugar);
				Movein(sugar,0.8f,10f);
			}
			
			// Every drop onto the bowl arrives through this hover event.
			bowl.GetComponent<PourLogic>().OnHoverEvent += new System.Action<GameObject>(OnBowlHover);
			m_crackEggPos = bowl.transform.position + new Vector3(0f,1.8f,-1f);
			
			// When run, this shows a drag hint from just above the first egg to the bowl.
			_moveinEndAction = delegate()
			{
					GuideManager.Instance.ShowGuideMove(egg1.transform.position + new Vector3(0.2f,0.8f,0),bowl.transform.position);
			};
			Movein(egg1,0.8f,10f);
			Movein(egg2,0.8f,10f);
			bowl.SetActive(true);
		}
		
		// Update is called once per frame
		void Update ()
		{
			
		}
		
		protected override void OnBeginDragActionFood( MySpriteDrag spriteDrag )
		{
			base.OnBeginDragActionFood( spriteDrag );
			
			switch(spriteDrag.gameObject.name)
			{
				case "Egg1":
					break;
				case "Egg2":
					break;
				
			}
		}
		
		
		
		//---------------取消 会自动归位
		protected override void OnTweenBackActionFood( MySpriteDrag spriteDrag )
		{
			base.OnTweenBackActionFood (spriteDrag);
			switch(spriteDrag.gameObject.name)
			{
				case "Egg1":
				break;
				case "Egg2":
				break;
				// When the spoon springs back after a drop away from the bowl, it and all its
				// child renderers return to the BackGround sorting layer.
				case "Spoon":
					spriteDrag.GetComponent<SpriteRenderer>().sortingLayerName = "BackGround";
					SpriteRenderer[] srArr = spriteDrag.GetComponentsInChildren<SpriteRenderer>();
					foreach(SpriteRenderer sr in srArr)
					{
						sr.sortingLayerName = "BackGround";
					}
				break;
			}
		}
		
		void OnBowlHover(GameObject go)
		{
			// Routing is by exact object name, so renaming "Egg1", "Egg2" or "Spoon" in the scene
			// breaks the step; other names are ignored.
			switch(go.name)
			{
				case "Egg1":
				MoveEgg1();
				break;
				case "Egg2":
				MoveEgg2();
				break;
				case "Spoon":
				PourSugar();
				break;
				default:
				break;
			}
			
		}
		void MoveEgg1()
		{
			// Ignores this egg while another egg is already at the rim.
			if (m_isEggReady)
			{
				return;
			}
			m_isEggReady = true;
			if (egg1 && egg1.GetComponent<MySpriteDrag>())
			{
				// Turning off auto-return and the drag component keeps the egg at the rim, and
				// DOKill stops any running tween so it cannot fight the jump.
				egg1.GetComponent<MySpriteDrag>().releaseAutoBack = false;
				egg1.transform.DOKill();
				egg1.GetComponent<MySpriteDrag>().SetDefaultRotation();//旋转归位
				egg1.GetComponent<MySpriteDrag>().SetDefaultScale();//缩放归位
				egg1.GetComponent<MySpriteDrag>().enabled = false;//关闭
				egg1.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/2-6/egg.png";
				
				Sequence seq = DOTween.Sequence();
				// One jump of height 1 lasting 0.5 seconds to the crack position.
				seq.Append( egg1.transform.DOJump( m_crackEggPos,1f,1,0.5f) );
				// Only after landing is the egg crackable, and a tap hint appears 1 unit above it.
				seq.AppendCallback(delegate()
				{
					m_isCrack1 = true;
					GuideManager.Instance.ShowGuideTouch(egg1.transform.position + new Vector3(0f,1f,0f));
				});
				
			}
		}
		
		
		
		
		/// <summary>
		/// Same as MoveEgg1 for the second egg, enabling CrackEgg2 on landing.
		/// </summary>
		void MoveEgg2()
		{
			if (m_isEggReady)
			{
				return;
			}
			m_isEggReady = true;
			if (egg2 && egg2.GetComponent<MySpriteDrag>())
			{
				egg2.GetComponent<MySpriteDrag>().releaseAutoBack = false;
				egg2.transform.DOKill();
				egg2.GetComponent<MySpriteDrag>().SetDefaultRotation();//旋转归位
				egg2.GetComponent<MySpriteDrag>().SetDefaultScale();//缩放归位
				egg2.GetComponent<MySpriteDrag>().enabled = false;//关闭
				egg2.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/2-6/egg.png";
				
				Sequence seq = DOTween.Sequence();
				seq.Append( egg2.transform.DOJump( m_crackEggPos,1f,1,0.5f) );
				seq.AppendCallback(delegate()
				{
					m_isCrack2 = true;
					GuideManager.Instance.ShowGuideTouch(egg2.transform.position + new Vector3(0f,1f,0f));
				});
				
			}
		}
		
		//---进行敲蛋
		public void CrackEgg1()
		{
			// Needs this egg at the rim and no crack animation already in progress.
			if (!m_isCrack1)
			{
				return;
			}
			if (m_isCrack)
			{
				return;
			}
			m_isCrack = true;
			
			GuideManager.Instance.RemoveGuideTouch();
			if (egg1.GetComponent<AnimationHelp>())
			{
				AnimationHelp _ah = egg1.GetComponent<AnimationHelp>();
				// Plays frames 1 to 3 from the egg animation path.
				_ah.SetAnimationList(m_EggAnimationPath,1,3);
				_ah.finishCallback = delegate()
				{
					EggsCount ++;
					string img_url = "galvivex/2Waffle_Pops/2-6/bowl_egg.png";
					Vector2 pos = Vector2.zero + new Vector2(0,-0.1f);
					// EggsCount is shared by both eggs, so the first cracked egg lands at (0,
					// -0.1) and the second at (-0.2, -0.1), whichever egg it is.
					if(EggsCount == 2)
					{
						pos += new Vector2(-0.2f,0);
					}
					if(EggsCount == 3)
					{
						pos += new Vector2(0,0.3f);
					}
					
					bowl.GetComponent<Container>().AddFood(img_url,null,false,false,1.2f,pos);
					
					// Step2 must be a sibling of this step's object with a child named "Bowl", or
					// this lookup fails.
					Transform imgBowl = this.transform.parent.Find("Step2").Find("Bowl");
					imgBowl.GetComponent<Container>().m_foodTextureArr.Add(img_url);
					imgBowl.GetComponent<Container>().m_foodTexturePos.Add(pos);

					Sequence mySequence = DOTween.Sequence();
					// Waits 1.5 seconds, then slides the egg 10 units right over 0.8 seconds
					// before destroying it.
					mySequence.AppendInterval(1.5f);
					mySequence.Append(egg1.transform.DOMoveX(egg1.transform.position.x + 10,0.8f).SetEase(Ease.InSine));
					mySequence.AppendCallback(delegate()
					{
						Destroy(egg1);
					});
					mySequence.AppendCallback(delegate()
					{
						// Clearing m_isCrack and m_isEggReady only after the egg is gone lets the
						// other egg be dropped on the bowl.
						m_isCrack1 = true;
						m_isCrack = false;
						m_isEggReady = false;
						// As only one egg can be at the rim at a time, the other egg's flag being
						// true here means it was already cracked.
						if(m_isCrack1 && m_isCrack2)
						{
							m_isCrackFinish = true;
							AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_1());
							if (menuLayer)
							{
								menuLayer.MakeFinish(MenuLayer.eggsx2);
							}
							// If the sugar is not yet poured, onPourEnd ends the step instead.
							if(m_isCrackFinish && m_isPourSugarFinish)
							{
								StepEnd();
							}
						}
						
					});
				};
				AudioManager.Instance.PlaySoundEffect( SoundConfig.Sound_egg_break );
				_ah.PlayAnimation();
				
			}
		}
		
		
		//---进行敲蛋
		public void CrackEgg2()
		{
			// Mirrors CrackEgg1 for the second egg, sharing EggsCount and the finish checks.
			if (!m_isCrack2)
			{
				return;
			}
			if (m_isCrack)
			{
				return;
			}
			m_isCrack = true;
			
			GuideManager.Instance.RemoveGuideTouch();
			if (egg2.GetComponent<AnimationHelp>())
			{
				AnimationHelp _ah = egg2.GetComponent<AnimationHelp>();
				_ah.SetAnimationList(m_EggAnimationPath,1,3);
				_ah.finishCallback = delegate()
				{
					EggsCount ++;
					string img_url = "galvivex/2Waffle_Pops/2-6/bowl_egg.png";
					Vector2 pos = Vector2.zero + new Vector2(0,-0.1f);
					if(EggsCount == 2)
					{
						pos += new Vector2(-0.2f,0);
					}
					if(EggsCount == 3)
					{
						pos += new Vector2(0,0.3f);
					}
					
					bowl.GetComponent<Container>().AddFood(img_url,null,false,false,1.2f,pos);
					
					Transform imgBowl = this.transform.parent.Find("Step2").Find("Bowl");
					imgBowl.GetComponent<Container>().m_foodTextureArr.Add(img_url);
					imgBowl.GetComponent<Container>().m_foodTexturePos.Add(pos);
					
					Sequence mySequence = DOTween.Sequence();
					mySequence.AppendInterval(1.5f);
					mySequence.Append(egg2.transform.DOMoveX(egg2.transform.position.x + 10,0.8f).SetEase(Ease.InSine));
					mySequence.AppendCallback(delegate()
					{
						Destroy(egg2);
					});
					mySequence.AppendCallback(delegate()
					{
						m_isCrack2 = true;
						m_isCrack = false;
						m_isEggReady = false;
						if(m_isCrack1 && m_isCrack2)
						{
							m_isCrackFinish = true;
							AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_1());
							if (menuLayer)
							{
								menuLayer.MakeFinish(MenuLayer.eggsx2);
							}
							if(m_isCrackFinish && m_isPourSugarFinish)
							{
								StepEnd();
							}
						}
						
					});
				};
				AudioManager.Instance.PlaySoundEffect( SoundConfig.Sound_egg_break );
				_ah.PlayAnimation();
				
			}
		}
		
		
		
		
		//---倒糖
		void PourSugar()
		{
			// The pour starts only once.
			if (m_isPourSugar)
			{
				return;
			}
			m_isPourSugar = true;
			spoon.GetComponent<MySpriteDrag>().releaseAutoBack = false;
			// Lifts the spoon to order 200 and its children to 201 so they draw above everything
			// while it moves into place.
			spoon.GetComponent<SpriteRenderer>().sortingOrder = 200;
			SpriteRenderer[] srArr = spoon.GetComponentsInChildren<SpriteRenderer>();
			foreach(SpriteRenderer sr in srArr)
			{
				if(sr.gameObject != spoon)
				{
					sr.sortingOrder = 201;
				}
			}
			
			GameObject particle = null;
			// While pouring, the spoon drops to the item layer at orders 80 to 82, its child
			// sprites fade over 3 seconds, and a sugar particle effect spawns at the spoon's
			// "trigger" child.
			spoon.GetComponent<PourTool>().onPouring = delegate()
			{
				spoon.GetComponent<SpriteRenderer>().sortingLayerName = this.itemsortingLayerName;
				spoon.GetComponent<SpriteRenderer>().sortingOrder = 80;
				AudioManager.Instance.PlayMusic( SoundConfig.Sound_pour_cereal, 1f , true, false);
				
				srArr = spoon.GetComponentsInChildren<SpriteRenderer>();
				foreach(SpriteRenderer sr in srArr)
				{
					if(sr.gameObject != spoon)
					{
						sr.sortingOrder = 81;
						Sequence mySequence = DOTween.Sequence();
						mySequence.Append(sr.DOFade( 0f, 3f) );
					}
				}
				// The prefab path is built from AppConfigs.Product_Name, so each product needs its
				// own PourSugar prefab under Resources.
				particle = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/PourSugar")) as GameObject; 
				particle.transform.SetParent(spoon.transform);
				particle.transform.localPosition = spoon.transform.Find("trigger").transform.localPosition + new Vector3(0,0,0);
				particle.GetComponent<Particle2DSystem>().sortingLayerName = this.itemsortingLayerName;
				particle.GetComponent<Particle2DSystem>().sortingOrder = 82;
				Vector2 pos = Vector2.zero + new Vector2(0,-0.1f);
				string img_url = "galvivex/2Waffle_Pops/2-6/bowl_sugar.png";
				spoon.transform.Find("sugar").GetComponent<SpriteRenderer>().DOFade(0f, 3f);

				bowl.GetComponent<Container>().AddFood(img_url,null,true,false,3f,pos);
				// Mirrors the sugar image into the Step2 bowl, as the eggs do.
				Transform imgBowl = this.transform.parent.Find("Step2").Find("Bowl");
				imgBowl.GetComponent<Container>().m_foodTextureArr.Add(img_url);
				imgBowl.GetComponent<Container>().m_foodTexturePos.Add(pos);
			};
			
			spoon.GetComponent<PourTool>().onPourFinish = delegate()
			{
				// Reparenting the particle off the spoon and stopping it lets the last particles
				// settle before it is destroyed 5 seconds later; particle is only assigned in
				// onPouring, so that must run first.
				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pour_cereal);
				AudioManager.Instance.PlaySoundEffect( SoundConfig.Vo_sweet );
				particle.transform.SetParent(sugar.transform.parent);
				particle.GetComponent<Particle2DSystem>().Stop();
				if(particle!=null)
					Destroy(particle,5f);
				if (menuLayer)
					menuLayer.MakeFinish(MenuLayer.sugar10g);
				Moveout(sugar, 0.8f, true, 10f);
				
			};
			
			// Whichever finishes last, eggs or sugar, calls StepEnd.
			spoon.GetComponent<PourTool>().onPourEnd = delegate()
			{
				m_isPourSugarFinish = true;
				if(m_isPourSugarFinish && m_isCrackFinish)
				{
					StepEnd();
				}
			};
			
			//重置位置
			spoon.transform.DOKill();
			spoon.GetComponent<MySpriteDrag>().SetDefaultRotation();//旋转归位
			spoon.GetComponent<MySpriteDrag>().SetDefaultScale();//缩放归位
			spoon.GetComponent<MySpriteDrag>().enabled = false;//关闭
			spoon.GetComponent<PourTool>().DoPourIngredient();//执行倒糖水事件
		}
		
		
		
		//---步骤结束
		protected override void StepEnd()
		{
			// Moves the scene on to step 2.
			goStep(2);
		}
	}

	
}
