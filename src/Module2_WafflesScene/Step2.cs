/*
 * Runs the flour step of the waffle scene. The spoon, flour and sieve slide in, and dragging the
 * spoon over the sieve starts a one-time pour whose PourTool callbacks handle the sound, particles
 * and flour image in the sieve. After the pour ends, each OnShakeSieve call shakes the sieve,
 * drops flour into the bowl, and copies the bowl's flour images to Step3's bowl. The first shake
 * allows another, and the second sends the sieve away and ends the step. The next button then
 * jumps to step 3.
 */
using UnityEngine;
using DG.Tweening;
using Module2_WafflesScene;

namespace Module2_WafflesScene
{
	public class Step2 : StepBase
	{
		public GameObject flour;
		public GameObject spoon;
		public GameObject sieve;
		public GameObject bowl;



		/// <summary>
		/// Guards PourFlour so that repeated hovers start only one pour.
		/// </summary>
		private bool m_isPourFlour;
		private bool m_isPourFlourFinish;

		/// <summary>
		/// True while a shake animation is running; OnShakeSieve ignores calls until it is cleared.
		/// </summary>
		private bool m_isShakeFlour;
		private bool m_isShakeFlourFinish;



		/// <summary>
		/// Counts shakes and selects what each one does: 1 pours part of the sieve and allows
		/// another shake, and 2 empties it and finishes the step.
		/// </summary>
		private int m_ShakeSieveCount;
        
		void Start()
		{
			// The spoon is wired up only if it carries a drag component; the guide from spoon to
			// sieve is assigned as the move-in end action.
			if(spoon && spoon.GetComponent<MySpriteDrag>())
			{
				spoon.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
				spoon.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				spoon.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1, 0);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_Then_sieve_300flour, 1, 0);
				_moveinEndAction = delegate
				{
					GuideManager.Instance.ShowGuideMove(spoon.transform.position,sieve.transform.position);
				};
				Movein(spoon, 0.8f, 10);
			}
			if(flour)
			{
				Movein(flour, 0.8f, 10);
			}
			if(sieve)
			{
				Movein(sieve, 0.8f, -10);
				sieve.GetComponent<PourLogic>().OnHoverEvent += OnSieveHover;
			}
			_nextButtonClick += nextButtonClick;
		}
        
		void Update()
		{
            
		}

		/// <summary>
		/// Only an object named exactly "Spoon" hovering over the sieve starts the pour.
		/// </summary>
		void OnSieveHover(GameObject go)
		{
			switch(go.name)
			{
			case "Spoon":
				PourFlour();
				break;
			}
		}

		private void PourFlour()
		{
			if(m_isPourFlour)
			{
				return;
			}
            
			m_isPourFlour = true;
            
			spoon.GetComponent<MySpriteDrag>().releaseAutoBack = false;
            
			// Lifts the spoon to order 200 and its children to 201 so its contents draw over it
			// while it is raised.
			spoon.GetComponent<SpriteRenderer>().sortingOrder = 200;
			SpriteRenderer[] srArr = spoon.GetComponentsInChildren<SpriteRenderer>();
			foreach(var sr in srArr)
			{
				if(sr.gameObject != spoon)
				{
					sr.sortingOrder = 201;
				}
			}

			GameObject pour = null;
			// When pouring begins, the spoon drops to order 140, and its child sprites fade out
			// over 3 seconds as flour particles start at the spoon's trigger child.
			spoon.GetComponent<PourTool>().onPouring = delegate()
			{
                
				spoon.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				spoon.GetComponent<SpriteRenderer>().sortingOrder = 140;

                AudioManager.Instance.PlayMusic(SoundConfig.Sound_pour_flour, 1, true, false);
                
				srArr = spoon.GetComponentsInChildren<SpriteRenderer>();
				foreach(var sr in srArr)
				{
					if(sr.gameObject != spoon)
					{
						sr.sortingOrder = 141;
                        
						Sequence seq = DG.Tweening.DOTween.Sequence();
						seq.Append(sr.DOFade(0,3.0f));
                        
					}
				}

				pour = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/PourFlour")) as GameObject;
				pour.transform.SetParent(spoon.transform);
				pour.transform.localPosition = spoon.transform.Find("trigger").transform.localPosition + new Vector3(0,0,0);
				pour.GetComponent<Particle2DSystem>().sortingLayerName = itemsortingLayerName;
				pour.GetComponent<Particle2DSystem>().sortingOrder = 142;

				string foodUrl = "galvivex/2Waffle_Pops/2-6/flour_sifter/sifter_flour.png";
				Vector2 posOffset = new Vector2(0, 0) + new Vector2(0, 0);
				sieve.GetComponent<Container>().AddFood(foodUrl, null, true, false, 3.0f, posOffset);
			};

			// The particles are moved off the spoon before they stop, so leftover flour no longer
			// follows the spoon, and they are destroyed after 5 seconds.
			spoon.GetComponent<PourTool>().onPourFinish = delegate()
			{

                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pour_flour);
                
				pour.transform.SetParent(spoon.transform.parent);
                
				pour.GetComponent<Particle2DSystem>().Stop(false);
				if(pour != null)
				{
					GameObject.Destroy(pour, 5);
				}
                
				Moveout(flour, 0.8f, true, 10);
			};
			// Only after the pour ends does OnShakeSieve start accepting calls, with a touch guide
			// on the sieve.
			spoon.GetComponent<PourTool>().onPourEnd = delegate()
			{
				m_isPourFlourFinish = true;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_great, 1, 0);
                
				if(m_isPourFlourFinish)
				{
					GuideManager.Instance.ShowGuideTouch(sieve.transform.position);
				}
			};

			// Stops the spoon's tweens, resets its rotation and scale, and disables dragging so
			// the pour animation starts from a known pose.
			spoon.transform.DOKill();
            
			spoon.GetComponent<MySpriteDrag>().SetDefaultRotation();
			spoon.GetComponent<MySpriteDrag>().SetDefaultScale();
			spoon.GetComponent<MySpriteDrag>().enabled = false;

			spoon.GetComponent<PourTool>().DoPourIngredient();
		}

		//摇晃筛子，落下面粉
		public void OnShakeSieve()
		{
			if(!m_isPourFlourFinish)
			{
				return;
			}
			if(m_isShakeFlour)
			{
				return;
			}
			m_isShakeFlour = true;

			GuideManager.Instance.RemoveAllGuides();
			// For example, the first call sets the count to 1, pours with 0.7 and false, and drops
			// flour at offset (0, -0.4).
			m_ShakeSieveCount++;
            
			Debug.Log("Shake!!!");

			Sequence seq = DG.Tweening.DOTween.Sequence();

            
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_shake_bowl, 1, true, false);
			seq.Append(sieve.transform.DOShakePosition(3.0f, 0.5f, 5, 0));
			if(m_ShakeSieveCount == 1)
			{
				sieve.GetComponent<Container>().PourFood(true, 1.6f, 0.7f, false);
			}
			if(m_ShakeSieveCount == 2)
			{
				sieve.GetComponent<Container>().PourFood(true, 1.6f, 0, true);
			}
			sieve.GetComponent<FlourFall>().ShowAnimation();

			Vector2 posOffset = new Vector2(0, -0.4f);
			if(m_ShakeSieveCount == 3)
			{
				posOffset = new Vector2(0, 0.5f);
			}

			// Expects a sibling named "Step3" with a child "Bowl"; it receives this bowl's flour
			// images and positions plus the new one, so the next step shows the same flour.
			Transform bowlStep3 = this.transform.parent.Find("Step3").Find("Bowl");
			bowlStep3.GetComponent<Container>().m_foodTextureArr = bowl.GetComponent<Container>().m_foodTextureArr;
			bowlStep3.GetComponent<Container>().m_foodTexturePos = bowl.GetComponent<Container>().m_foodTexturePos;
			string foodUrl = "galvivex/2Waffle_Pops/2-6/bowl_flour.png";
			bowl.GetComponent<Container>().AddFood(foodUrl, null, true, false, 2.0f, posOffset);

			bowlStep3.GetComponent<Container>().m_foodTextureArr.Add(foodUrl);
			bowlStep3.GetComponent<Container>().m_foodTexturePos.Add(posOffset);


			seq.AppendCallback(delegate
				{
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_shake_bowl);
					sieve.GetComponent<FlourFall>().StopAnimation();
				});
			// After the 3-second shake, the sound and falling-flour animation stop, and a
			// 0.5-second pause follows before the next action.
			seq.AppendInterval(0.5f);
			seq.AppendCallback(delegate
				{
					// After the first shake the guard clears for another tap; later shakes slide
					// the sieve off to x = -10, destroy it, mark 300 g of flour done and end the
					// step.
					if(m_ShakeSieveCount<=1)
					{
						m_isShakeFlour = false;
					}
					else
					{
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_ah_ha, 1, 0);
						sieve.transform.DOMoveX(-10,0.8f).SetEase(Ease.InOutBack).OnComplete(delegate
							{
								GameObject.Destroy(sieve);
								m_isShakeFlourFinish = true;
								if(menuLayer)
								{
									menuLayer.MakeFinish(MenuLayer.flour300g);
								}
								if(m_isShakeFlourFinish)
								{
									StepEnd();
								}
							});
					}
				});
		}

		protected override void StepEnd()
		{
			base.StepEnd();
            
		}

		private void nextButtonClick()
		{
			goStep(3);
		}
	}
}
