/*
 * Runs a three-round drag-and-drop step. In each round a sausage is dragged onto its bread, and
 * bread2 and bread3 are first dragged onto the big plate. Start wires the drag and PutLogic hover
 * events, enables dragging for sausage1 only, and shows a guide from sausage1 to bread1. Each
 * hover callback picks the object by name and starts a DOTween sequence in MoveBread or
 * MoveSausage. The last callback of each sequence unlocks the next item, so the order is sausage1,
 * bread2, sausage2, bread3, sausage3. After the third sausage lands, both plates are moved out and
 * StepEnd is called.
 */
using UnityEngine;
using DG.Tweening;

namespace Module5_HotdogScene
{
	public class Step4 : StepBase
	{

		/// <summary>
		/// Sausages and breads pair by number: sausageN is always moved onto breadN, and finishing
		/// one pair enables the next item in the chain.
		/// </summary>
		public GameObject sausage1;
		public GameObject sausage2;
		public GameObject sausage3;
		public GameObject bread1;
		public GameObject bread2;
		public GameObject bread3;
		/// <summary>
		/// Its PutLogic reports objects hovering over it, and only bread2 and bread3 react to it.
		/// </summary>
		public GameObject bigPlate;

		/// <summary>
		/// Landing point for breads moved by MoveBread: they pass 1 unit above it and settle 0.1
		/// above it.
		/// </summary>
		public GameObject breadPos;

		/// <summary>
		/// plate1 and plate2 are used only after all three sausages are done, when Moveout is
		/// called on them with -10 and 10 as its last argument.
		/// </summary>
		public GameObject plate1;

		public GameObject plate2;
		//是否移动
		private bool m_isMoving;
		//是否移动
		private bool m_isBreadMoving;
		//是否放置完成
		private bool m_sausage1Finish;
		/// <summary>
		/// Each flag is set in the last callback of the matching sequence, after the item's whole
		/// animation has played.
		/// </summary>
		private bool m_sausage2Finish;
		private bool m_sausage3Finish;
		private bool m_bread1Finish;
		private bool m_bread2Finish;
		private bool m_bread3Finish;

		void Start()
		{

			// sausage1 is the only item draggable at start; every other drag component is disabled
			// here and turned on later by a finished sequence.
			if( sausage1 && sausage1.GetComponent<MySpriteDrag>())
			{
				sausage1.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood; 
				sausage1.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				sausage1.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				sausage1.GetComponent<MySpriteDrag>().enabled = true;
				GuideManager.Instance.ShowGuideMove( sausage1.transform.position, bread1.transform.position, true, 0f );
			}

			if( sausage2 && sausage2.GetComponent<MySpriteDrag>())
			{
				sausage2.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood; 
				sausage2.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				sausage2.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				sausage2.GetComponent<MySpriteDrag>().enabled = false;
			}
			if( sausage3 && sausage3.GetComponent<MySpriteDrag>())
			{
				sausage3.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood; 
				sausage3.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				sausage3.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				sausage3.GetComponent<MySpriteDrag>().enabled = false;
			}

			// Each bread is both draggable, toward bigPlate, and a drop target: its PutLogic hover
			// event passes the hovering object to OnBreadHover.
			if( bread1 )
			{
				bread1.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood; 
				bread1.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				bread1.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				bread1.GetComponent<MySpriteDrag>().enabled = false;
				bread1.GetComponent<PutLogic>().OnHoverEvent += OnBreadHover;
			}
			if( bread2)
			{
				bread2.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood; 
				bread2.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				bread2.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				bread2.GetComponent<MySpriteDrag>().enabled = false;
				bread2.GetComponent<PutLogic>().OnHoverEvent += OnBreadHover;
			}

			if( bread3 )
			{
				bread3.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood; 
				bread3.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				bread3.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				bread3.GetComponent<MySpriteDrag>().enabled = false;
				bread3.GetComponent<PutLogic>().OnHoverEvent += OnBreadHover;
			}
				
			if( bigPlate)
			{
				bigPlate.GetComponent<PutLogic>().OnHoverEvent += OnPlateHover;
			}

			// The next button handler from StepBase goes to step 5.
			_nextButtonClick += nextButtonClick;
		}

		void Update()
		{
		}


		/// <summary>
		/// The choice goes by the sausage's name, not by which bread was hovered, so sausageN
		/// always goes to breadN. Any other name is ignored.
		/// </summary>
		void OnBreadHover( GameObject go )
		{
					
			switch (go.name) {
			case "sausage1":
				MoveSausage (sausage1);
				break;
			case "sausage2":
				MoveSausage (sausage2);
				break;
			case "sausage3":
				MoveSausage (sausage3);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Only bread2 and bread3 respond to the big plate; bread1 is not listed, so dropping it
		/// there does nothing.
		/// </summary>
		void OnPlateHover( GameObject go )
		{
			switch (go.name) {
			case "bread2":
				MoveBread (bread2);
				break;
			case "bread3":
				MoveBread (bread3);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Animates a bread onto breadPos and unlocks the matching sausage. m_isBreadMoving blocks
		/// overlapping calls until the last callback clears it, so hovers during the animation are
		/// dropped.
		/// </summary>
		void MoveBread ( GameObject go )
		{
			if (m_bread1Finish && m_bread2Finish && m_bread3Finish)
				return;

			if (m_isBreadMoving)
				return;

			m_isBreadMoving = true;

			// The offset is (0, 1, 0) for every bread and sets the high point of the path above
			// breadPos.
			Vector3 riseOffset = Vector3.zero;

			if (go == bread1) {
				riseOffset = new Vector3 (0f, 1f, 0f);
			}
			if (go == bread2) {
				riseOffset = new Vector3 (0f, 1f, 0f);
			}
			if (go == bread3) {
				riseOffset = new Vector3 (0f, 1f, 0f);
			}

			// Drag is turned off first, so the user cannot pull the bread while the tween moves
			// it.
			go.GetComponent<MySpriteDrag> ().SetDefaultRotation ();
			go.GetComponent<MySpriteDrag> ().SetDefaultScale ();
			go.GetComponent<MySpriteDrag> ().enabled = false;

			DG.Tweening.Sequence sequence = DOTween.Sequence ();

			if (go == bread1) {
				sequence.Append (go.transform.DOMove (breadPos.transform.position + riseOffset, 1f, false));
				sequence.Append (go.transform.DOMove (breadPos.transform.position + new Vector3 (0f, 0.1f, 0f), 0.5f, false));
			}

			if (go == bread2) {
				sequence.Append (go.transform.DOMove (breadPos.transform.position + riseOffset, 1f, false));
				sequence.Append (go.transform.DOMove (breadPos.transform.position + new Vector3 (0f, 0.1f, 0f), 0.5f, false));
			}

			if (go == bread3) {
				sequence.Append (go.transform.DOMove (breadPos.transform.position + riseOffset, 1f, false));
				sequence.Append (go.transform.DOMove (breadPos.transform.position + new Vector3 (0f, 0.1f, 0f), 0.5f, false));
			}

			// Join starts this 1 s scale together with the last appended tween, the 0.5 s descent.
			// The timeline is rise 0–1 s, descend 1–1.5 s, scale 1–2 s, and the callback runs at 2
			// s.
			sequence.Join (go.transform.DOScale (Vector3.one * 1f, 1f));

			// The bread1 branch does nothing; for bread2 or bread3 the flag is set and the sausage
			// with the same number becomes draggable.
			sequence.AppendCallback (() => 
			{
				if (go == bread1)
				{
				}

				if (go == bread2)
				{
					m_bread2Finish = true;
					sausage2.GetComponent<MySpriteDrag>().enabled = true;
				}

				if (go == bread3)
				{
					m_bread3Finish = true;
					sausage3.GetComponent<MySpriteDrag>().enabled = true;
				}

				m_isBreadMoving = false;

			});
		}

		/// <summary>
		/// Drops a sausage into its bread with a squash animation and win particles, then moves the
		/// chain on. m_isMoving is one lock shared by all sausages, so any hover while one is
		/// animating is ignored.
		/// </summary>
		void MoveSausage( GameObject go )
		{
			if(m_sausage1Finish && m_sausage2Finish && m_sausage3Finish)
				return;

			if( m_isMoving )
				return;

			m_isMoving = true;

			// Every sausage first dips 1 unit below its bread's position and then rises to a
			// resting point.
			Vector3 dipOffset = Vector3.zero;

			if( go == sausage1 )
			{
				dipOffset = new Vector3( 0f, -1f , 0f );
			}
			if( go == sausage2)
			{
				dipOffset = new Vector3( 0f, -1f , 0f );
			}
			if( go == sausage3)
			{
				dipOffset = new Vector3( 0f, -1f , 0f );
			}

			go.GetComponent<MySpriteDrag>().SetDefaultRotation();
			go.GetComponent<MySpriteDrag>().SetDefaultScale();
			go.GetComponent<MySpriteDrag>().enabled = false;

			DG.Tweening.Sequence sequence = DOTween.Sequence();

			// sausage1 rests 0.1 above bread1, while sausage2 and sausage3 rest 0.2 below their
			// breads.
			if( go == sausage1 )
			{
				sequence.Append( go.transform.DOMove( bread1.transform.position + dipOffset, 1f, false) );
				sequence.Append( go.transform.DOMove( bread1.transform.position  + new Vector3( 0f, 0.1f, 0f ) , 0.5f, false).SetEase( Ease.Linear ) );
			}

			if( go == sausage2 )
			{
				sequence.Append( go.transform.DOMove( bread2.transform.position + dipOffset, 1f, false) );
				sequence.Append( go.transform.DOMove( bread2.transform.position  + new Vector3( 0f, -0.2f, 0f ) , 0.5f, false).SetEase( Ease.Linear ) );
			}

			if( go == sausage3 )
			{
				sequence.Append( go.transform.DOMove( bread3.transform.position + dipOffset, 1f, false) );
				sequence.Append( go.transform.DOMove( bread3.transform.position  + new Vector3( 0f, -0.2f, 0f ) , 0.5f, false).SetEase( Ease.Linear ) );
			}

			// Joined with the 0.5 s rise that starts at 1 s, this 1 s scale to 2 ends at 2 s, so
			// the next step starts at 2 s.
			sequence.Join( go.transform.DOScale( Vector3.one * 2f, 1f ) );

			// Parenting to the bread makes the sausage follow the bread's squash and stretch: four
			// 0.5 s scale steps (1.1×0.9, 0.9×1.1, 1.05×0.95, then back to 1) that end at 4 s.
			if (go == sausage1)
			{
				sequence.AppendCallback (() => {
					go.transform.SetParent (bread1.transform);
				});
				sequence.Append (bread1.transform.DOScale (new Vector3 (1.1f, 0.9f, 1f), 0.5f));
				sequence.Append (bread1.transform.DOScale (new Vector3 (0.9f, 1.1f, 1f), 0.5f));
				sequence.Append (bread1.transform.DOScale (new Vector3 (1.05f, 0.95f, 1f), 0.5f));
				sequence.Append (bread1.transform.DOScale (new Vector3 (1f, 1f, 1f), 0.5f));
			}

			if (go == sausage2)
			{
				sequence.AppendCallback (() => {
					go.transform.SetParent (bread2.transform);
				});
				sequence.Append (bread2.transform.DOScale (new Vector3 (1.1f, 0.9f, 1f), 0.5f));
				sequence.Append (bread2.transform.DOScale (new Vector3 (0.9f, 1.1f, 1f), 0.5f));
				sequence.Append (bread2.transform.DOScale (new Vector3 (1.05f, 0.95f, 1f), 0.5f));
				sequence.Append (bread2.transform.DOScale (new Vector3 (1f, 1f, 1f), 0.5f));
			}

			if (go == sausage3)
			{
				sequence.AppendCallback (() => {
					go.transform.SetParent (bread3.transform);
				});
				sequence.Append (bread3.transform.DOScale (new Vector3 (1.1f, 0.9f, 1f), 0.5f));
				sequence.Append (bread3.transform.DOScale (new Vector3 (0.9f, 1.1f, 1f), 0.5f));
				sequence.Append (bread3.transform.DOScale (new Vector3 (1.05f, 0.95f, 1f), 0.5f));
				sequence.Append (bread3.transform.DOScale (new Vector3 (1f, 1f, 1f), 0.5f));
			}

			sequence.AppendCallback(()=>{
				AudioManager.Instance.PlaySoundEffect( SoundConfig.Sound_sparkle_pop_bonus, 1f, 0f, true );
				// The Win prefab is loaded from Resources in the product-name folder and parented
				// to the bread. It is placed at local zero with scale 0.02, and its sorting is set
				// to the UI layer at order 100.
				GameObject win = GameObject.Instantiate( Resources.Load( AppConfigs.Product_Name + "/Prefab/Win" ) ) as GameObject;

				if( go == sausage1 )
				{
					win.transform.SetParent(bread1.transform);
				}

				if( go == sausage2 )
				{
					win.transform.SetParent(bread2.transform);
				}

				if( go == sausage3 )
				{
					win.transform.SetParent(bread3.transform);
				}
				win.GetComponent<Particle2DSystem>().sortingLayerName = "UI";
				win.GetComponent<Particle2DSystem>().sortingOrder = 100;
				win.GetComponent<Particle2DSystem>().Play();
				win.GetComponent<Particle2DSystem>().transform.localPosition = Vector3.zero;
				win.GetComponent<Particle2DSystem>().transform.localScale = Vector3.one * 0.02f;
			});

			// Waits 1 s while the particles play, so the final callback runs at about 5 s.
			sequence.AppendInterval(1f);

			sequence.AppendCallback( () =>
			{
				// sausage1 and sausage2 leave together with their breads and enable the next
				// bread; sausage3 only sets its flag, and the all-done check below handles the
				// end.
				if( go == sausage1 )
				{
					m_sausage1Finish = true;
					Moveout( sausage1, 0.8f, false, 10f );
					Moveout( bread1, 0.8f, false, 10f );
					bread2.GetComponent<MySpriteDrag>().enabled = true;
				}

				if( go == sausage2 )
				{
					m_sausage2Finish = true;
					Moveout( sausage2, 0.8f, false, 10f );
					Moveout( bread2, 0.8f, false, 10f );
					bread3.GetComponent<MySpriteDrag>().enabled = true;
				}

				if( go == sausage3 )
				{
					m_sausage3Finish = true;
				}

				// Checked after every sausage, but true only after the third, because sausages are
				// unlocked one at a time.
				if (m_sausage1Finish && m_sausage2Finish && m_sausage3Finish) 
				{
					Moveout (plate1, 0.8f, true,-10f);
					Moveout (plate2, 0.8f, true,10f);

					StepEnd ();
				}
				
				// Released only here, at about 5 s, so no other sausage can start until this whole
				// sequence, particles and wait included, has run.
				m_isMoving = false;

			});
		}
	
		void nextButtonClick()
		{
			goStep (5);
		}
	}
}
