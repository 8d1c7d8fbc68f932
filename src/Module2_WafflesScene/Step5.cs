/*
 * Lets the player pick one maker from a scrolling list and passes the choice to the next step.
 * Start disables every SpriteTouch in the list while the scroll animates in or is dragged and
 * re-enables them afterwards, then hooks each entry's click to SelectMold. SelectMold marks the
 * chosen entry and stores its name parsed as an int. The first applied selection calls StepEnd,
 * and the next button hands the stored number to Step6 and moves on.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace Module2_WafflesScene
{
	public class Step5 : StepBase
	{
		public GameObject makerScroll;


		Vector3 m_originalScale = Vector3.one;
		GameObject m_prevMaker = null;

		bool m_isSelectMaker = false;
		bool m_isNextReady = false;
		int m_SelectMakerType = -1;
		int ClickCount;

		void Start()
		{
			if (makerScroll)
			{
				// Touch is switched off during the intro animation and during any drag, so a
				// scroll gesture is not taken as a selection.
				makerScroll.GetComponent<ScrollRectExtends> ().OnInitBeginCallBack = () => {
					foreach(var spriteTouch in makerScroll.GetComponentsInChildren<SpriteTouch>())
					{
						spriteTouch.enabled = false;
					}
				};
		
				makerScroll.GetComponent<ScrollRectExtends> ().OnInitEndCallBack = () => {
					foreach(var spriteTouch in makerScroll.GetComponentsInChildren<SpriteTouch>())
					{
						spriteTouch.enabled = true;
					}
				};

				makerScroll.GetComponent<ScrollRectExtends> ().OnBeginDragCallBack = () => {
					foreach(var spriteTouch in makerScroll.GetComponentsInChildren<SpriteTouch>())
					{
						spriteTouch.enabled = false;
					}
				};
			
				makerScroll.GetComponent<ScrollRectExtends> ().OnEndDragCallBack = () => {
					foreach(var spriteTouch in makerScroll.GetComponentsInChildren<SpriteTouch>())
					{
						spriteTouch.enabled = true;
					}
				};

				int contentChildCount = makerScroll.transform.Find ("ViewPoint").Find ("Content").childCount;
				for (int i = 0; i < contentChildCount; ++i) {
					// Declared inside the loop, so each listener captures its own entry rather
					// than the last one.
					var selectGo = makerScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).gameObject ;

					makerScroll.transform.Find ("ViewPoint").Find ("Content").GetChild (i).Find("maker").GetComponent<SpriteTouch>().onClick.AddListener(() => {
						SelectMold (selectGo);
					});
				}
					 

				makerScroll.GetComponent<ScrollRectExtends>().InitAllReverse(-4f);


				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_slide_sight, 1, 0, true);

			}
			_nextButtonClick += new System.Action (nextButtonClick);
		}

		// Update is called once per frame
		void Update()
		{

		}

		/// <summary>
		/// Clicking the current entry again does nothing. If a RewardManager exists and Requeset
		/// returns true, the selection is not applied.
		/// </summary>
		public void SelectMold (GameObject go)
		{
			if (m_prevMaker != null && m_prevMaker.name == go.name) {
				return ;
			}
			Debug.Log ("======OnClickCallback");
			RewardManager rewardManager = makerScroll.GetComponent<RewardManager> ();
			if(rewardManager != null)
			{
				bool isRequest = rewardManager.Requeset (go, 0, true);
				Debug.Log ("======request==="+ isRequest);
				if (isRequest) {
					return ;
				}

			}
			// m_isSelectMaker blocks reentry while the body runs and is cleared at its end.
			if (m_isSelectMaker) {
				return;
			}
			m_isSelectMaker = true;
			Sequence mySequence = DOTween.Sequence();
			go.transform.DOKill();
			if(m_prevMaker != null)
			{
				m_prevMaker.transform.DOKill ();
			}
			m_originalScale = go.transform.localScale ;
			Sequence mySequence1 = DOTween.Sequence ();
			mySequence1.Append (go.transform.DOScaleX (m_originalScale.x * 0.8f, 0.2f));
			mySequence1.Append (go.transform.DOScaleX (m_originalScale.x * 1.1f, 0.2f));
			mySequence1.Append (go.transform.DOScaleX (m_originalScale.x * 0.8f, 0.2f));
			mySequence1.Append (go.transform.DOScaleX (m_originalScale.x * 1.1f, 0.2f));
			mySequence1.Append (go.transform.DOScaleX (m_originalScale.x * 1, 0.2f));
			mySequence1.Play ();
			Sequence mySequence2 = DOTween.Sequence ();
			mySequence2.Append (go.transform.DOScaleY (m_originalScale.x * 1.1f, 0.2f));
			mySequence2.Append (go.transform.DOScaleY (m_originalScale.x * 0.8f, 0.2f));
			mySequence2.Append (go.transform.DOScaleY (m_originalScale.x * 1.1f, 0.2f));
			mySequence2.Append (go.transform.DOScaleY (m_originalScale.x * 0.8f, 0.2f));
			mySequence2.Append (go.transform.DOScaleY (m_originalScale.x * 1, 0.2f));
			mySequence2.Play ();

			// Entry names must parse as integers, or int.Parse throws a FormatException; the value
			// stays -1 until a selection is applied.
			m_SelectMakerType = int.Parse(go.name);
			if(m_prevMaker != null)
			{
				m_prevMaker.transform.Find ("right").gameObject.SetActive (false);
			}
			go.transform.Find ("right").gameObject.SetActive (true);
			m_prevMaker = go;
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_open_close_door, 1, 0, true);
			// Praise plays on every second applied selection: the count goes from 0 to 1, then the
			// next click resets it to 0 and plays the sound.
			if (ClickCount >= 1) {
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Great1_2(), 1, 0, true);
			} else {
				ClickCount++;
			}
			if (m_isNextReady == false) {
				m_isNextReady = true;
				StepEnd();
			}
			m_isSelectMaker = false;
		}


		private void nextButtonClick()
		{
			if (makerScroll) {
				makerScroll.GetComponent<ScrollRectExtends>().DisappearFunc(true);
			}
			// Hands the choice to the sibling Step6 object before switching; the value is -1 if
			// nothing was chosen.
			base.transform.parent.Find ("Step6").GetComponent<Step6> ().SelectMakerNum = m_SelectMakerType;
			goStep (6);
		}

	}
}
