/*
 * Runs the first preparation step, in which a spoon of mixture is poured into a bowl twice and a
 * packet of sugar is poured once. The bowl's PourLogic hover event passes the dropped object to
 * OnBowlHover, which sends it to PourMixture or PourSugar by the object's name. Each pour turns
 * off dragging and hands the rest of the work to the PourTool callbacks onPouring, onPourFinish
 * and onPourEnd. m_PourCount decides which mixture sprite falls and which pour target the spoon
 * uses. Whichever of the two pour chains finishes last calls StepEnd, because both finish flags
 * must be set first.
 */
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;

namespace Module3_IcecreamScene
{
	public class Step1:StepBase
	{
		public GameObject bottle;
		public GameObject spoon;
		public GameObject mixture1;
		public GameObject mixture2;
		public GameObject bowl;
		public GameObject sugar;
		public GameObject cover;

		/// <summary>
		/// pos1 to pos2 is the fall path of the first mixture and pos3 to pos4 that of the second;
		/// pos1 and pos3 are also the spoon's PourTool targets.
		/// </summary>
		public GameObject pos1;
		public GameObject pos2;
		public GameObject pos3;
		public GameObject pos4;

		private string m_spoonInBowl = "galvivex/2Waffle_Pops/7-9/spoon1.png";
		private string m_spoonOutBowl = "galvivex/2Waffle_Pops/7-9/spoon0.png";
		private string m_spoonEmpty = "galvivex/2Waffle_Pops/7-9/spoon2.png";

		public int SelectMakerNum;

		/// <summary>
		/// Guards PourMixture against repeated hovers while a pour runs; onPourEnd clears it after
		/// the first pour so a second drop can pour again.
		/// </summary>
		private bool m_isPourMixture = false;
		private bool m_isPourMixtureFinish = false;

		private bool m_isPourSugar = false;
		private bool m_isPourSugarFinish = false;

		private bool m_isBottleOpen = false;

		/// <summary>
		/// Counts spoon pours started: on 1 mixture1 falls, and on 2 mixture2 falls and the spoon
		/// and bottle leave.
		/// </summary>
		int m_PourCount = 0;

		void Start()
		{
			
			// Subscribing before any tool moves in means the first drop on the bowl already
			// reaches OnBowlHover.
			if (bowl) {
				bowl.GetComponent<PourLogic> ().OnHoverEvent += OnBowlHover;
			}

			if (bottle) {
				Movein (bottle, 0.8f, 10f);
			}

			if (spoon && spoon.GetComponent<MySpriteDrag> ()) {
				spoon.GetComponent<MySpriteDrag> ().OnBeginDragAction += OnBeginDragActionFood;
				spoon.GetComponent<MySpriteDrag> ().OnEndDragAction += OnEndDragActionFood;
				spoon.GetComponent<MySpriteDrag> ().OnTweenBackAction += OnTweenBackActionFood;
			}

			if (sugar && sugar.GetComponent<MySpriteDrag> ()) {

				sugar.GetComponent<MySpriteDrag> ().OnBeginDragAction += OnBeginDragActionFood;
				sugar.GetComponent<MySpriteDrag> ().OnEndDragAction += OnEndDragActionFood;
				sugar.GetComponent<MySpriteDrag> ().OnTweenBackAction += OnTweenBackActionFood;

				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_tool_slide_in_and_out);
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_first_of_all_30g_peanut_butter);
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_20_icingsugar, 1f, 4f);

				// Sets the guide to point from the sugar's position to the bowl's position before
				// the sugar's Movein starts.
				_moveinEndAction = () => {
					GuideManager.Instance.ShowGuideMove (sugar.transform.position, bowl.transform.position, true);
				};

				Movein (sugar, 0.8f, 10f);

			}
			_nextButtonClick += nextButtonClick;
		}

		void Update()
		{

		}

		/// <summary>
		/// Restores the spoon's normal sorting when it returns from a drag: the root goes to
		/// BackGround at 50 and its other children to the item layer at 51. The "sugar" child is
		/// reset to opaque white and re-enabled, which undoes the fade and hiding done by an
		/// earlier pour.
		/// </summary>
		protected override void OnTweenBackActionFood (MySpriteDrag spriteDrag)
		{
			base.OnTweenBackActionFood (spriteDrag);

			switch (spriteDrag.gameObject.name) {
			case "Spoon":
				spriteDrag.GetComponent<SpriteRenderer> ().sortingLayerName = "BackGround";
				spriteDrag.GetComponent<SpriteRenderer> ().sortingOrder = 50;

				SpriteRenderer[] srArr = spriteDrag.GetComponentsInChildren<SpriteRenderer> ();

				foreach (SpriteRenderer sr in srArr) {
					// Children are matched by name, so the root, named "Spoon", keeps the values
					// set just above.
					if (sr.gameObject.name != "Spoon") {
						sr.sortingLayerName = itemsortingLayerName;
						sr.sortingOrder = 51;
					}
				}
					
				spoon.transform.Find ("sugar").GetComponent<SpriteRenderer> ().color = Color.white;
				spoon.transform.Find ("sugar").GetComponent<SpriteRenderer> ().sortingLayerName = "BackGround";
				spoon.transform.Find ("sugar").GetComponent<SpriteRenderer> ().sortingOrder = 51;

				spoon.transform.Find ("sugar").gameObject.SetActive (true);
				break;
			}
		}

		private void OnBowlHover(GameObject go){
			// Only "Spoon" and "IcingSugar" start a pour; any other hovering object is ignored.
			switch (go.name) {
			case "Spoon":
				PourMixture ();
				break;
			case "IcingSugar":
				PourSugar ();
				break;
			}
		}

		/// <summary>
		/// Runs only once. The cover jumps up and right by (1.5, 1) in two hops over 1 s and then
		/// moves out, and the spoon jumps in; 1.6 s later the spoon's sugar child is shown.
		/// </summary>
		public void OnBottleClick(){

			if (m_isBottleOpen) {
				return;
			}

			m_isBottleOpen = true;

			Sequence squence = DOTween.Sequence ();
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_bottle_open);
			squence.Append (cover.transform.DOJump (cover.transform.position+new Vector3(1.5f,1f,0), 1f, 2, 1));
			squence.AppendCallback (() => {
				Moveout(cover,0.8f);
			});
			squence.AppendCallback (() => {
				// Replaces the guide callback set in Start before the spoon's JumpMovein.
				_moveinEndAction = () => {
				};

				JumpMovein (spoon,2f);
			});
			squence.AppendInterval (1.6f);
			squence.AppendCallback (() => {
				spoon.transform.Find ("sugar").gameObject.SetActive (true);
			});
		}


		private void PourMixture(){
			if (m_isPourMixture) {
				return;
			}

			m_isPourMixture = true;
			m_PourCount++;
			// Keeps the spoon where it was dropped, and sorting orders 200/201 lift it above the
			// scene while the pour starts.
			spoon.GetComponent<MySpriteDrag> ().releaseAutoBack = false;
			spoon.GetComponent<SpriteRenderer> ().sortingOrder = 200;
			SpriteRenderer[] srArr = spoon.GetComponentsInChildren<SpriteRenderer> ();

			foreach (SpriteRenderer sr in srArr) {
				if (sr.gameObject != spoon) {
					sr.sortingOrder = 201;
				}
			}
			// When tilting begins, the spoon drops to the item layer at 140/141 so it sorts
			// against the bowl. Its children fade to alpha 0 over 3 s and its sugar child is
			// hidden.
			spoon.GetComponent<PourTool> ().onPouring = () => {
				spoon.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				spoon.GetComponent<SpriteRenderer>().sortingOrder = 140;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_pouring_sauce);
				srArr = spoon.GetComponentsInChildren<SpriteRenderer> ();
				foreach (SpriteRenderer sr in srArr) {
					if (sr.gameObject != spoon) {
						sr.sortingOrder = 141;
						Sequence sequence_a = DOTween.Sequence ();
						sequence_a.Append (sr.DOFade (0, 3));
					}
				}
				spoon.transform.Find ("sugar").gameObject.SetActive (false);

				// First pour: mixture1 is reparented beside the spoon, placed at pos1, then falls
				// to pos2 over 2 s with InQuart easing while scaling to 1.5. On landing its order
				// becomes 23 and the hit sound plays.
				if(m_PourCount==1)
				{
					mixture1.transform.SetParent (spoon.transform.parent);
					mixture1.transform.position = pos1.transform.position;
					mixture1.SetActive (true);
					mixture1.transform.DOMove (pos2.transform.position, 2).SetEase (Ease.InQuart).OnComplete(() => {
						mixture1.GetComponent<SpriteRenderer>().sortingOrder = 23;
						AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit);
					});
					mixture1.transform.DOScale (Vector3.one*1.5f, 2).SetEase (Ease.InQuart);
				}

				// Second pour repeats this with mixture2 from pos3 to pos4; order 28 draws it over
				// the first blob.
				if(m_PourCount==2)
				{
					mixture2.transform.SetParent (spoon.transform.parent);
					mixture2.transform.position = pos3.transform.position;
					mixture2.SetActive (true);
					mixture2.transform.DOMove (pos4.transform.position, 2).SetEase (Ease.InQuart).OnComplete(() => {
						mixture2.GetComponent<SpriteRenderer>().sortingOrder = 28;
						AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit);
					});
					mixture2.transform.DOScale (Vector3.one*1.5f, 2).SetEase (Ease.InQuart);
				}
			};

			spoon.GetComponent<PourTool> ().onPourFinish = () => {
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_good_job);
			};

			// After pour 1 the spoon goes back and the guard is reset. After pour 2 the mixture is
			// marked done, the menu entry is marked, and the spoon and bottle move out.
			spoon.GetComponent<PourTool> ().onPourEnd = () => {
				if(m_PourCount<2){
					spoon.GetComponent<MySpriteDrag> ().BackPosition ();
					m_isPourMixture = false;
				}else {
					m_isPourMixtureFinish=true;
					if(menuLayer){
						menuLayer.MakeFinish(MenuLayer.peanutbutter30g);
					}
					Moveout (spoon);
					Moveout (bottle);
					if (m_isPourSugarFinish && m_isPourMixtureFinish) {
						StepEnd ();
					}
				}
			};

			// Stops any running tween on the spoon so it does not fight the pour, and disables
			// dragging until the pour ends.
			spoon.transform.DOKill ();
			spoon.GetComponent<MySpriteDrag>().SetDefaultRotation();
			spoon.GetComponent<MySpriteDrag>().SetDefaultScale();
			spoon.GetComponent<MySpriteDrag> ().enabled = false;
			// The target must be set before DoPourIngredient, and it follows m_PourCount as
			// incremented above.
			if(m_PourCount==1)
			{
				spoon.GetComponent<PourTool>().target = pos1;
			}
			if(m_PourCount==2)
			{
				spoon.GetComponent<PourTool>().target = pos3;
			}
			spoon.GetComponent<PourTool> ().DoPourIngredient ();
		}

		/// <summary>
		/// Sugar pours only once, with no counter; its guard is never cleared.
		/// </summary>
		private void PourSugar(){
			if (m_isPourSugar) {
				return;
			}
			m_isPourSugar = true;
			sugar.GetComponent<MySpriteDrag> ().releaseAutoBack = false;
			sugar.GetComponent<SpriteRenderer> ().sortingOrder = 200;
			SpriteRenderer[] srArr = sugar.GetComponentsInChildren<SpriteRenderer> ();

			foreach (SpriteRenderer sr in srArr) {
				if (sr.gameObject != sugar) {
					sr.sortingOrder = 201;
				}
			}


			// Declared outside the callbacks so onPourFinish can reach the emitter that onPouring
			// creates.
			GameObject pourPowder = null;

			sugar.GetComponent<PourTool> ().onPouring = () => {				
				sugar.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				sugar.GetComponent<SpriteRenderer>().sortingOrder = 80;
				AudioManager.Instance.PlayMusic(SoundConfig.Sound_pour_cereal);
				srArr = sugar.GetComponentsInChildren<SpriteRenderer> ();
				foreach (SpriteRenderer sr in srArr) {
					if (sr.gameObject != sugar) {
						sr.sortingOrder = 81;
						Sequence sequence_a = DOTween.Sequence ();
						sequence_a.Append (sr.DOFade (0, 3));
					}
				}

				// Spawns the powder particle prefab from Resources under the sugar at its
				// "trigger" child, sorted at 82 above the packet's children at 81.
				pourPowder = UnityEngine.Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/PourPowder")) as GameObject;
				pourPowder.transform.SetParent (sugar.transform);
				pourPowder.transform.localPosition = sugar.transform.Find("trigger").transform.localPosition+new Vector3(0,0,0);
				pourPowder.GetComponent<Particle2DSystem> ().sortingLayerName = itemsortingLayerName;
				pourPowder.GetComponent<Particle2DSystem> ().sortingOrder = 82;

				Vector2 dir = new Vector2 (0.1f, 0.2f);
				string path = "galvivex/3Peanutbuttercup_icecream_cut/1/bowl_sugar.png";
				// Adds the sugar layer to the bowl's Container with direction (0.1, 0.2).
				bowl.GetComponent<Container>().AddFood(path,null,true,false,3,dir);
			};

			// Stops the pouring loop and detaches the emitter so it stays put as the packet moves.
			// It stops emitting and is destroyed after 5 s.
			sugar.GetComponent<PourTool> ().onPourFinish = () => {
				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pour_cereal);
				pourPowder.transform.SetParent (sugar.transform.parent);
				pourPowder.GetComponent<Particle2DSystem> ().Stop (false);
				if (pourPowder != null) {
					GameObject.Destroy (pourPowder, 5);
				}
				if(menuLayer){
					menuLayer.MakeFinish(MenuLayer.icingsugar20g);
				}
			};

			// Sets the sugar finish flag, and calls StepEnd if the mixture is also finished.
			sugar.GetComponent<PourTool> ().onPourEnd = () => {
				m_isPourSugarFinish=true;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_sweet);
				if (m_isPourSugarFinish && m_isPourMixtureFinish) {
					StepEnd ();
				}
			};

			sugar.transform.DOKill ();
			sugar.GetComponent<MySpriteDrag>().SetDefaultRotation();
			sugar.GetComponent<MySpriteDrag>().SetDefaultScale();
			sugar.GetComponent<MySpriteDrag> ().enabled = false;
			sugar.GetComponent<PourTool> ().DoPourIngredient ();
		}

		/// <summary>
		/// Advances to step 2.
		/// </summary>
		void nextButtonClick(){
			goStep (2);
		}
	}
}
