/*
 * Runs the closing step, in which a cover is dragged onto the finished cup. SelectMakerNum picks
 * the cup sprite and the cover's spoon and paster sprites, and SelectSyrup picks the syrup sprite,
 * all through DynamicAsset urls set in Start. Dropping the object named "Cover" on the cup plays a
 * one-time capping animation that ends in StepEnd. The next button hands both selections and the
 * decoration on to the sibling Step11.
 */
using UnityEngine;
using System.Linq;
using DG.Tweening;

namespace Module3_IcecreamScene
{
	public class Step10:StepBase
	{
		public GameObject cup;
		public GameObject cover;
		public GameObject syrup;

		public GameObject pos1;
		public GameObject pos2;

		public GameObject deco;

		/// <summary>
		/// Both must be set before Start runs, since Start builds sprite urls from them; for
		/// example SelectMakerNum 2 gives ".../8/cup2.png".
		/// </summary>
		public int SelectMakerNum = -1;
		public int SelectSyrup = -1;

		private bool m_isCover = false;


		void Start()
		{
			if (cover) {
				cover.transform.Find("spoon").GetComponent<DynamicAsset>().url=AppConfigs.Product_Name + "/3Peanutbuttercup_icecream_cut/8/cup" + SelectMakerNum + "_spoon.png";
				cover.transform.Find("paster").GetComponent<DynamicAsset>().url=AppConfigs.Product_Name + "/3Peanutbuttercup_icecream_cut/8/cup" + SelectMakerNum + "_paster.png";

				cover.GetComponent<MySpriteDrag> ().OnBeginDragAction += OnBeginDragActionFood;
				cover.GetComponent<MySpriteDrag> ().OnEndDragAction += OnEndDragActionFood;
				cover.GetComponent<MySpriteDrag> ().OnTweenBackAction += OnTweenBackActionFood;

				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);

				_moveinEndAction = () => {
					GuideManager.Instance.ShowGuideMove (cover.transform.position, cup.transform.position, true);
				};

				Movein (cover, 0.8f, 10f);
			}

			if (syrup) {
				syrup.GetComponent<DynamicAsset>().url=AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/dec/syrup/"+SelectSyrup+".png";
				syrup.SetActive (true);
			}

			if (cup) {
				cup.GetComponent<DynamicAsset>().url="galvivex/3Peanutbuttercup_icecream_cut/8/cup"+SelectMakerNum+".png";
				cup.GetComponent<PourLogic>().OnHoverEvent += OnCupHover;
			}

			// Parenting the decoration to the cup makes it follow the cup's squash animation.
			if (deco) {
				deco.transform.SetParent (cup.transform);
			}

			_nextButtonClick += nextButtonClick;

		}

		void Update()
		{

		}

		private void OnCupHover(GameObject go){
			switch (go.name) {
			case "Cover":
				CoverCup ();
				break;
			}
		}

		/// <summary>
		/// Runs once. The cover hops to pos1 in 0.5 s and drops to pos2 in 1 s, then the cup
		/// squashes over four 0.3 s scale tweens, (1.1, 0.9), (0.9, 1.1), (1.05, 0.95), back to 1,
		/// before StepEnd.
		/// </summary>
		private void CoverCup(){
			if (m_isCover) {
				return;
			}

			m_isCover = true;
			cover.GetComponent<MySpriteDrag> ().enabled = false;
			cover.GetComponent<SpriteRenderer> ().sortingLayerName = itemsortingLayerName;

			Sequence squence = DOTween.Sequence ();
			squence.Append (cover.transform.DOJump (pos1.transform.position, 1f, 1, 0.5f));
			squence.Append (cover.transform.DOMove (pos2.transform.position, 1).SetEase(Ease.InQuint));

			squence.AppendCallback (() => {
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_soda_cup);
			});

			squence.Append (cup.transform.DOScale (new Vector3 (1.1f, 0.9f), 0.3f));
			squence.Append (cup.transform.DOScale (new Vector3 (0.9f, 1.1f), 0.3f));
			squence.Append (cup.transform.DOScale (new Vector3 (1.05f, 0.95f), 0.3f));
			squence.Append (cup.transform.DOScale (new Vector3 (1, 1), 0.3f));

			squence.AppendCallback (() => {
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_well_done);
				StepEnd();
			});

		}

		void nextButtonClick(){
			// Moves the decoration back under this step's parent so it survives leaving the step.
			// Step11 is found by name under the same parent.
			deco.transform.SetParent(transform.parent);
			Transform step11_trans=transform.parent.Find ("Step11");
			step11_trans.GetComponent<Step11>().SelectMakerNum=SelectMakerNum;
			step11_trans.GetComponent<Step11>().SelectSyrup=SelectSyrup;
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_clock_claps);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_voila_cant_wait_to_try);
			goStep(11);
		}
	}
}
