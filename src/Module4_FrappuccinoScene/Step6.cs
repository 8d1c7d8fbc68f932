/*
 * Runs a fruit-cutting step whose fruit set is chosen by fruitType. ResetItem hides every piece,
 * shows the whole pieces for the chosen type and slides the knife in. The knife is dragged, and
 * when it hovers over a piece's CutLogic, a DOTween sequence carries it along that piece's "line"
 * from pos1 to pos2. At the end of the stroke the sequence swaps the whole piece for its cut
 * pieces and then returns the knife to its rest spot. The m_isCutFruit flag, shared by all cut
 * methods, turns away overlapping cuts. Once the required cuts are done, the knife moves out and
 * StepEnd runs; the next button hands fruitType to Step7.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Module4_FrappuccinoScene
{
	public class Step6 : StepBase
	{
		public GameObject knife;
		public GameObject fruit2;
		public GameObject fruit2_1;
		public GameObject fruit2_2;
		public GameObject fruit2_3;
		public GameObject fruit3_1;
		public GameObject fruit3_2;
		public GameObject fruit3_3;
		public GameObject fruit3_1_1;
		public GameObject fruit3_1_2;
		public GameObject fruit3_2_1;
		public GameObject fruit3_2_2;
		/// <summary>
		/// Marker whose position is the knife's rest spot; ResetItem copies it into m_knifePos, and
		/// each cut tween returns there.
		/// </summary>
		public GameObject knifePos;
		/// <summary>
		/// Selects the fruit set: 2 shows fruit2 and needs two cuts in order, 3 shows fruit3_1 and
		/// fruit3_2, which are cut in either order. Any other value, including the default 0, shows
		/// no fruit and no guide.
		/// </summary>
		public int fruitType = 0;
	
		/// <summary>
		/// True from the start of a cut sequence until its last callback. Every cut method returns
		/// at once while it is set, so a second hover during the 2-second stroke starts nothing.
		/// </summary>
		private bool m_isCutFruit;
		private bool m_isCutFruit2Finish;
		private bool m_isCutFruit3_1Finish;
		private bool m_isCutFruit3_2Finish;
		private bool m_isCutFruit3_3Finish;
		/// <summary>
		/// Rest position captured in ResetItem; the final tween of each cut moves the knife back
		/// here.
		/// </summary>
		private Vector3 m_knifePos = Vector3.zero;
	
		
		// Use this for initialization
		void Start ()
		{
			if (fruit2) {
				// Hovering the whole fruit2 starts the first cut; fruit2_2 only appears after it,
				// so its handler cannot fire earlier.
				fruit2.GetComponent<CutLogic>().OnHoverEvent += OnFruitHover;
			}
			if (fruit2_2) {
				fruit2_2.GetComponent<CutLogic>().OnHoverEvent += OnFruit2_2Hover;
			
			}				
			if(fruit3_1)
			{
				fruit3_1.GetComponent<CutLogic>().OnHoverEvent += OnFruit3_1Hover;
			}
			if(fruit3_2)
			{
				fruit3_2.GetComponent<CutLogic>().OnHoverEvent += OnFruit3_2Hover;
			}						
			// The three drag callbacks are hooked only when the knife has a MySpriteDrag; the cut
			// methods later toggle that same component.
			if (knife && knife.GetComponent<MySpriteDrag>()) {
				knife.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
				knife.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				knife.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
			}
		}

		protected override void OnEnable ()
		{
			base.OnEnable ();
			// Subscribing here and removing in OnDisable keeps exactly one handler attached across
			// repeated enables.
			_nextButtonClick += nextButtonClick;
			// Runs on each enable, so re-entering the step starts from uncut pieces.
			ResetItem ();
		}

		protected override void OnDisable ()
		{
			_nextButtonClick -= nextButtonClick;
			base.OnDisable ();
		}


		void ResetItem()
		{
		
			if (knife) {
				m_knifePos = knifePos.transform.position;
				knife.SetActive (false);
				knife.transform.position = knifePos.transform.position;
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
                // Assigned before Movein is called. The drag hint it holds points from the knife
                // to the first piece to cut for the current fruitType.
                _moveinEndAction = () => {
					if (fruitType == 2) {
						GuideManager.Instance.ShowGuideMove(knife.transform.position, fruit2.transform.position);
					}

					if(fruitType == 3)
					{
						GuideManager.Instance.ShowGuideMove(knife.transform.position, fruit3_1.transform.position);
					}
				};
				Movein (knife, 0.8f, 10f);
			}

			// Cleared so a StepEnd action left by an earlier run's final cut does not carry over.
			_moveoutEndAction = null;
			fruit2.SetActive (false);
			fruit2_1.SetActive (false);
			fruit2_2.SetActive (false);
			fruit2_3.SetActive (false);

			fruit3_1.SetActive(false);
			fruit3_2.SetActive(false);
			fruit3_1_1.SetActive(false);
			fruit3_1_2.SetActive(false);
			fruit3_2_1.SetActive(false);
			fruit3_2_2.SetActive(false);
			// The cut lines hidden by an earlier cut are shown again.
			fruit2.transform.Find("line").gameObject.SetActive(true);
			fruit3_1.transform.Find("line").gameObject.SetActive(true);
			fruit3_2.transform.Find("line").gameObject.SetActive(true);

			if (fruitType == 2) {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_now_cut_500g_dragonfruit);
                fruit2.SetActive (true);
			}

			if(fruitType == 3)
			{
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_lastly_we_need_500g_grapes);
				fruit3_1.SetActive(true);
				fruit3_2.SetActive(true);
			}


			// All progress flags start false, so a re-enabled step records no finished cuts.
			m_isCutFruit = false;
			m_isCutFruit2Finish = false;
			m_isCutFruit3_1Finish = false;
			m_isCutFruit3_2Finish = false;
			m_isCutFruit3_3Finish = false;
		}
	
		// Update is called once per frame
		void Update ()
		{
			
		}
	
		void OnFruitHover (GameObject go)
		{
			// Only an object named exactly "knife" triggers a cut; any other hovering object is
			// ignored.
			switch (go.name) {
			case "knife":
				CutFruit ();
				break;
			}
		}

		void OnFruit2_2Hover (GameObject go)
		{
			switch (go.name) {
			case "knife":
				CutFruit2_2 ();
				break;
			}
		}

		void OnFruit3_1Hover(GameObject go)
		{
			switch (go.name) {
				case "knife":
					CutFruit3_1 ();
					break;
			}
		}

		void OnFruit3_2Hover(GameObject go)
		{
			switch (go.name) {
				case "knife":
					CutFruit3_2 ();
					break;
			}
		}
	
		void CutFruit ()
		{
			if (m_isCutFruit)
				return;
			m_isCutFruit = true;
			// Dragging stays off for the whole sequence and is turned back on only in its last
			// callback.
			knife.GetComponent<MySpriteDrag> ().enabled = false;
            GameObject fruitObj = null;
			if (fruitType == 2) {
                fruitObj = fruit2;
			}

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_be_careful);
			var sequence = DOTween.Sequence();
			// Adding (knife minus trigger) places the knife's trigger child, not its pivot, on the
			// target. Example: knife at (0,0), trigger at (1,-2), pos1 at (5,5): the knife moves
			// to (4,7), which puts the trigger on (5,5). The strokes take 0.5 s to pos1, 1 s to
			// pos2 and 0.5 s back, 2 s in all.
			sequence.Append (knife.transform.DOMove (fruitObj.transform.Find ("line").Find ("pos1").position + (knife.transform.position - knife.transform.Find ("trigger").position), (0.5f)));
			sequence.AppendCallback (delegate{
			});
			sequence.Append (knife.transform.DOMove (fruitObj.transform.Find ("line").Find ("pos2").position + (knife.transform.position - knife.transform.Find ("trigger").position), (1f)));
			// Runs when the knife reaches pos2. The cut line is hidden and the whole piece is
			// replaced by its halves.
			sequence.AppendCallback (delegate {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_cut_food);
                fruitObj.transform.Find("line").gameObject.SetActive(false);
				knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 40;
                fruitObj.SetActive (false);
				if (fruitType == 2) {
					fruit2_1.SetActive (true);
					fruit2_2.SetActive (true);
                    // fruit2_1 is moved out while fruit2_2 stays, waiting for the second cut
                    // through its own hover handler.
                    Moveout(fruit2_1, 0.8f, false, -10);
				}

				if (fruitType == 3) {
					fruit3_1.SetActive (true);
					fruit3_2.SetActive (true);
				}
			});
			sequence.Append (knife.transform.DOMove (m_knifePos, (0.5f)));
			sequence.AppendCallback (delegate{
			});
			// Last step of the sequence: dragging and new cuts are allowed again only after the
			// knife is back at m_knifePos.
			sequence.AppendCallback (delegate {
                knife.GetComponent<MySpriteDrag>().enabled = true;
				m_isCutFruit = false;
			});


		}

		void CutFruit2_2 ()
		{
			if (m_isCutFruit)
				return;
			m_isCutFruit = true;
			knife.GetComponent<MySpriteDrag> ().enabled = false;

			var sequence = DOTween.Sequence();
			sequence.Append (knife.transform.DOMove (fruit2_2.transform.Find ("line").Find ("pos1").position + (knife.transform.position - knife.transform.Find ("trigger").position), (0.5f)));
			sequence.AppendCallback (delegate{
			});
			sequence.Append (knife.transform.DOMove (fruit2_2.transform.Find ("line").Find ("pos2").position + (knife.transform.position - knife.transform.Find ("trigger").position), (1f)));
			sequence.AppendCallback (delegate {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_cut_food);
                // Hides fruit2's line, the one ResetItem re-shows on the next run.
                fruit2.transform.Find("line").gameObject.SetActive(false);
                knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 40;
				fruit2_2.SetActive (false);
				fruit2_3.SetActive (true);
			});
			sequence.Append (knife.transform.DOMove (m_knifePos, (0.5f)));
			sequence.AppendCallback (delegate{
			});
			// Second and final cut for type 2. The knife is sent out with StepEnd as the move-out
			// end action, and dragging is re-enabled after that is queued.
			sequence.AppendCallback (delegate {
				m_isCutFruit2Finish = true;
				if(m_isCutFruit2Finish)
				{
					_moveoutEndAction = () => {
						StepEnd();
					};
					Moveout (knife, 0.8f);
				}
				knife.GetComponent<MySpriteDrag> ().enabled = true;
				m_isCutFruit = false;
			});
		}		

		void CutFruit3_1 ()
		{
			if (m_isCutFruit)
				return;
			m_isCutFruit = true;
			knife.GetComponent<MySpriteDrag> ().enabled = false;

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_be_careful);
			var sequence = DOTween.Sequence();
			sequence.Append (knife.transform.DOMove (fruit3_1.transform.Find ("line").Find ("pos1").position + (knife.transform.position - knife.transform.Find ("trigger").position), (0.5f)));
			sequence.AppendCallback (delegate{
			});
			sequence.Append (knife.transform.DOMove (fruit3_1.transform.Find ("line").Find ("pos2").position + (knife.transform.position - knife.transform.Find ("trigger").position), (1f)));
			sequence.AppendCallback (delegate {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_cut_food);
                fruit3_1.transform.Find("line").gameObject.SetActive(false);
                knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 40;
				fruit3_1.SetActive (false);
				fruit3_1_1.SetActive (true);
				fruit3_1_2.SetActive (true);
			});
			sequence.Append (knife.transform.DOMove (m_knifePos, (0.5f)));
			sequence.AppendCallback (delegate{
			});
			// Marks this cut done and ends the step only if fruit3_2 is also done. Example: cut
			// fruit3_2 first, then its flag is true and this one false, so nothing ends; cutting
			// fruit3_1 next makes both true, so the knife moves out.
			sequence.AppendCallback (delegate {
				// Each type-3 piece sets only its own flag, so the order of the two cuts does not
				// matter.
				m_isCutFruit3_1Finish = true;
				if(m_isCutFruit3_1Finish && m_isCutFruit3_2Finish)
				{
					_moveoutEndAction = () => {
						AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_ah_ha);
						StepEnd();
					};
					Moveout (knife, 0.8f);
				}
				knife.GetComponent<MySpriteDrag> ().enabled = true;
				m_isCutFruit = false;
			});
		}	
		
		void CutFruit3_2 ()
		{
			if (m_isCutFruit)
				return;
			m_isCutFruit = true;
			knife.GetComponent<MySpriteDrag> ().enabled = false;

			var sequence = DOTween.Sequence();
			sequence.Append (knife.transform.DOMove (fruit3_2.transform.Find ("line").Find ("pos1").position + (knife.transform.position - knife.transform.Find ("trigger").position), (0.5f)));
			sequence.AppendCallback (delegate{
			});
			sequence.Append (knife.transform.DOMove (fruit3_2.transform.Find ("line").Find ("pos2").position + (knife.transform.position - knife.transform.Find ("trigger").position), (1f)));
			sequence.AppendCallback (delegate {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_cut_food);
                fruit3_2.transform.Find("line").gameObject.SetActive(false);
                knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 40;
				fruit3_2.SetActive (false);
				fruit3_2_1.SetActive (true);
				fruit3_2_2.SetActive (true);
			});
			sequence.Append (knife.transform.DOMove (m_knifePos, (0.5f)));
			sequence.AppendCallback (delegate{
			});
			// Mirror of the fruit3_1 callback; whichever of the two cuts completes second triggers
			// the move-out and StepEnd.
			sequence.AppendCallback (delegate {
				m_isCutFruit3_2Finish = true;
				if(m_isCutFruit3_1Finish && m_isCutFruit3_2Finish)
				{
					_moveoutEndAction = () => {
                        // The closing voice line plays whichever bunch is cut last.
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_ah_ha);
                        StepEnd();
					};
					Moveout (knife, 0.8f);
				}
				knife.GetComponent<MySpriteDrag> ().enabled = true;
				m_isCutFruit = false;
			});
		}

		void CutFruit3_3 ()
		{
			if (m_isCutFruit)
				return;
			m_isCutFruit = true;
			knife.GetComponent<MySpriteDrag> ().enabled = false;

			var sequence = DOTween.Sequence();
			sequence.Append (knife.transform.DOMove (fruit3_3.transform.Find ("line").Find ("pos1").position + (knife.transform.position - knife.transform.Find ("trigger").position), (0.5f)));
			sequence.AppendCallback (delegate{
			});
			sequence.Append (knife.transform.DOMove (fruit3_3.transform.Find ("line").Find ("pos2").position + (knife.transform.position - knife.transform.Find ("trigger").position), (1f)));
			sequence.AppendCallback (delegate {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_cut_food);
                fruit3_3.transform.Find("line").gameObject.SetActive(false);
                knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 40;
				fruit3_3.SetActive (false);
			});
			sequence.Append (knife.transform.DOMove (m_knifePos, (0.5f)));
			sequence.AppendCallback (delegate{
			});
			sequence.AppendCallback (delegate {
				m_isCutFruit3_3Finish = true;
				knife.GetComponent<MySpriteDrag> ().enabled = true;
				m_isCutFruit = false;
			});
		}

		void nextButtonClick()
		{
			//下一个
			this.transform.parent.Find ("Step7").GetComponent<Step7> ().fruitType = fruitType;
			this.goStep (7);
		}
	}
}
