using UnityEngine;
using DG.Tweening;

namespace Module4_FrappuccinoScene
{
	/// <summary>
	/// Lid step: dropping the cover on the cup plays the cover animation and a win effect, then
	/// ends the step.
	/// </summary>
	public class Step13 : StepBase {

		/// <summary>
		/// ä¸ç
		/// </summary>
		public GameObject cup;

		/// <summary>
		/// è
		/// </summary>
		public GameObject cover;

		/// <summary>
		/// ç¬¬ä¸åä½ç½®
		/// </summary>
		public GameObject pos1;
		/// <summary>
		/// ç¬¬äºåä½ç½®
		/// </summary>
		public GameObject pos2;


		/// <summary>
		/// æ¸å­æ¯å¦è¢«è
		/// </summary>
		bool m_isCover = false;

		public int cupType = -1;

		void Start () {

			if (cover){
				cover.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
				cover.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				cover.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1,0,true);
				_moveinEndAction = () => {
					// The guide starts one unit above the cover's position.
					GuideManager.Instance.ShowGuideMove(cover.transform.position + new Vector3(0,1),cup.transform.position);
				};
				Movein(cover);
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
			case "Cover":

				CoverCup();
				break;
			}
		}


		void CoverCup(){
			// The cover can land on the cup more than once, but the animation only runs on the
			// first landing.
			if (m_isCover)
				return;

			m_isCover = true;
			cover.GetComponent<MySpriteDrag>().SetDefaultRotation();
			cover.GetComponent<MySpriteDrag>().SetDefaultScale();
			// Dragging is turned off before the scripted jump so the player cannot fight the
			// tween.
			cover.GetComponent<MySpriteDrag>().enabled = false;
			cover.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;

			Sequence seq = DOTween.Sequence();

			// The lid hops to pos1, then drops to pos2 with an InQuint ease that speeds up at the
			// end. The cup then squashes and stretches (1.1/0.9, 0.9/1.1, 1.05/0.95) and settles
			// at 1, taking 1.2 seconds in all.
			seq.Append(cover.transform.DOJump(pos1.transform.position,1,1,0.5f));
			seq.Append(cover.transform.DOMove(pos2.transform.position,1).SetEase(Ease.InQuint));
			seq.AppendCallback(()=>{
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slushy_cup,1,0,true);
			});
			// Only x and y are given, so this Vector3 has z = 0 and the tween also scales z to 0.
			seq.Append(cup.transform.DOScale(new Vector3(1.1f,0.9f),0.3f));
			seq.Append(cup.transform.DOScale(new Vector3(0.9f,1.1f),0.3f));
			seq.Append(cup.transform.DOScale(new Vector3(1.05f,0.95f),0.3f));
			seq.Append(cup.transform.DOScale(new Vector3(1f,1f),0.3f));
			seq.AppendCallback(()=>{
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_great,1,0,true);
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_sparkle_pop_bonus,1,0,true);

				GameObject win = Instantiate<GameObject>(Resources.Load (AppConfigs.Product_Name + "/Prefab/Win")as GameObject);
				win.transform.SetParent(cup.transform);
				win.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
				win.GetComponent<Particle2DSystem>().sortingOrder = 100;
				win.GetComponent<Particle2DSystem>().Play();
				win.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
				// The win prefab is parented to the cup and scaled to 0.02 in its local space.
				win.GetComponent<Particle2DSystem>().transform.localScale = Vector3.one * 0.02f;
				// StepEnd runs only after the whole lid animation has finished.
				StepEnd();
			});

		}


		#region ä¸ä¸
		/// <summary>
		/// ä¸ä¸æ­¥
		/// </summary>
		void nextButtonClick(){
			transform.parent.Find("Step14").GetComponent<Step14>().cupType = cupType;
			goStep(14);
		}
		#endregion
	}
}
