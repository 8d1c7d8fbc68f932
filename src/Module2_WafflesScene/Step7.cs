/*
 * Runs the batter step, where the player carries a spoon from the bowl to the waffle maker twice.
 * Each time the maker reports the spoon hovering, PourMixture drives a PourTool pour. m_PourCount
 * selects the start and end points and which mixture sprite slides onto the maker. After the first
 * pour the spoon goes back and the guard is reset for another pour. After the second, StepEnd
 * moves the spoon and bowl out, and the base step ending is handed to the move-out callback.
 */
using UnityEngine;
using DG.Tweening;

namespace Module2_WafflesScene
{
	public class Step7 : StepBase
	{
		public GameObject maker;
		public GameObject spoon;
		public GameObject bowl;
		public GameObject mixture1;
		public GameObject mixture2;
		/// <summary>
		/// Pour points in pairs. The first pour targets pos1 and moves mixture1 from pos1 to pos2,
		/// and the second targets pos3 and moves mixture2 from pos3 to pos4.
		/// </summary>
		public GameObject pos1,pos2,pos3,pos4;
		
		//index
		private bool m_isPourMixture;
		private bool m_isPourMixtureFinish;

		/// <summary>
		/// There are three spoon sprites: full in the bowl, lifted out, and empty after pouring.
		/// </summary>
		private string m_spoonInBowl="galvivex/2Waffle_Pops/7-9/spoon1.png";
		private string m_spoonOutBowl="galvivex/2Waffle_Pops/7-9/spoon0.png";
		private string m_spoonEmpty="galvivex/2Waffle_Pops/7-9/spoon2.png";

		/// <summary>
		/// Counts the pours started. It is 1 during the first pour and 2 during the second, and
		/// nothing resets it.
		/// </summary>
		private int m_PourCount=0;
		
		public int SelectMakerNum;
		void Start ()
		{
			if(maker) 
			{
				maker.GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/7-9/"+SelectMakerNum.ToString()+".png";
				maker.transform.Find("oil").GetComponent<DynamicAsset>().url = "galvivex/2Waffle_Pops/7-9/butter"+SelectMakerNum.ToString()+".png";
				// Maker 4 needs its oil layer placed 0.1 to the right, which matches the nudge
				// made in Step6.
				if(SelectMakerNum==4) maker.transform.Find("oil").localPosition = new Vector3(0.1f, -1.15f, 0);

				maker.GetComponent<PourLogic>().OnHoverEvent+=OnMakerHover;
			}	
			if(spoon&&spoon.GetComponent<MySpriteDrag>())
			{
				spoon.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
				spoon.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				spoon.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out,1f,0f,true);
				_moveinEndAction=delegate {
					GuideManager.Instance.ShowGuideMove(bowl.transform.position,maker.transform.position);
				};
                Movein(spoon, 0.8f, 10);
			}
			if(bowl) 
			{
                Movein(bowl, 0.8f, 10);
			}

			_nextButtonClick+=nextButtonClick;
		}

		void Update () {
		}
		
		protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag)
		{
			base.OnBeginDragActionFood(spriteDrag);
			
			switch(spriteDrag.gameObject.name)
			{
			case "Spoon":
				// Lifting the spoon switches it to its out-of-bowl sprite, and a tween back swaps
				// it to the in-bowl sprite with a scoop sound.
				spoon.GetComponent<DynamicAsset>().url = m_spoonOutBowl;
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
			case "Spoon":
				spoon.GetComponent<DynamicAsset>().url = m_spoonInBowl;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_spoon_icecream,1f,0f,true);
				break;
			default:
				break;
			}
		}
		void OnMakerHover(GameObject go)
		{
			switch(go.name)
			{
			case "Spoon":
				PourMixture();
				break;
			default:
				break;
			}
		}
		
		void PourMixture()
		{
			// The guard stays set for the whole pour and is cleared in onPourEnd only while fewer
			// than two pours have been made.
			if(m_isPourMixture)return;
			m_isPourMixture = true;
			m_PourCount++;
			spoon.GetComponent<MySpriteDrag>().releaseAutoBack = false;
			// While carried, the spoon draws at 200 and its liquid children at 201, so the batter
			// stays visible on top of the spoon.
			spoon.GetComponent<SpriteRenderer>().sortingOrder=200;
			
			SpriteRenderer[] spArray = spoon.GetComponentsInChildren<SpriteRenderer>();
			for(int i =0; i<spArray.Length;i++)
            { 	
				if(spArray[i].gameObject != spoon)
				{
					spArray[i].sortingOrder=201;
				}
			}

			spoon.GetComponent<PourTool>().onPouring=delegate {
				spoon.GetComponent<SpriteRenderer>().sortingLayerName=itemsortingLayerName;
				spoon.GetComponent<SpriteRenderer>().sortingOrder=140;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_pouring_sauce,1f,0f,true);
				//hide liquid
				spArray = spoon.GetComponentsInChildren<SpriteRenderer>();
				for(int i =0; i<spArray.Length;i++)
				{ 	
					if(spArray[i].gameObject != spoon)
					{
						spArray[i].sortingOrder=141;
						Sequence s0 = DOTween.Sequence();
						s0.Append(spArray[i].DOFade(0,3));
					}
				}

				spoon.GetComponent<DynamicAsset>().url = m_spoonEmpty;
				if(m_PourCount==1)
				{
					mixture1.transform.SetParent(spoon.transform.parent);
					mixture1.transform.position = pos1.transform.position;
					mixture1.SetActive(true);
					// Each mixture sprite slides and grows to full scale over 2s. On arrival it is
					// set to order 33 or 38, so the second batch draws over the first.
					mixture1.transform.DOMove(pos2.transform.position,2f).SetEase(Ease.OutQuad).OnComplete(delegate {
						mixture1.GetComponent<SpriteRenderer>().sortingOrder=33;
						AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit,1f,0f,true);
					});
					mixture1.transform.DOScale(Vector3.one,2f).SetEase(Ease.OutQuad);
				}
				
				if(m_PourCount==2)
				{
					mixture2.transform.SetParent(spoon.transform.parent);
					mixture2.transform.position = pos3.transform.position;
					mixture2.SetActive(true);
					mixture2.transform.DOMove(pos4.transform.position,2f).SetEase(Ease.OutQuad).OnComplete(delegate {
						mixture2.GetComponent<SpriteRenderer>().sortingOrder=38;
						AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit,1f,0f,true);

					});
					mixture2.transform.DOScale(Vector3.one,2f).SetEase(Ease.OutQuad);
				}
			};

			spoon.GetComponent<PourTool>().onPourFinish=delegate {
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_good_job,1f,0f,true);

			};

			spoon.GetComponent<PourTool>().onPourEnd=delegate {

				//return start pos
				if(m_PourCount<2) 
				{
					spoon.GetComponent<MySpriteDrag>().BackPosition();
					m_isPourMixture = false;
				}
				//game end
				if(m_PourCount>=2)
				{
					m_isPourMixtureFinish = true;
					if(m_isPourMixtureFinish)
					{
						StepEnd();
					}
				}
			};
			
			spoon.transform.DOKill();
			spoon.GetComponent<MySpriteDrag>().SetDefaultRotation();
			spoon.GetComponent<MySpriteDrag>().SetDefaultScale();
			spoon.GetComponent<MySpriteDrag>().enabled = false;
			// The target is chosen after m_PourCount has been incremented above, so pour one aims
			// at pos1 and pour two at pos3.
			if(m_PourCount==1) spoon.GetComponent<PourTool>().target = pos1;
			if(m_PourCount==2) spoon.GetComponent<PourTool>().target = pos3;
			spoon.GetComponent<PourTool>().DoPourIngredient();
		}

		protected override void StepEnd()
		{
			if(spoon) 
			{
				// base.StepEnd is passed as _moveoutEndAction instead of being called here. The
				// assignment comes before Moveout(spoon) so that it is already in place when that
				// move-out runs.
				_moveoutEndAction = delegate {
					base.StepEnd();
				};
				Moveout(spoon, 0.8f);
			}
			if(bowl) 
			{
				Moveout(bowl, 0.8f);
			}
		}

		void nextButtonClick()
		{
			Transform s_8 = transform.parent.Find("Step8");
			s_8.GetComponent<Module2_WafflesScene.Step8>().SelectMakerNum = SelectMakerNum;
			goStep(8);
		}
	}
}
