using UnityEngine;
using DG.Tweening;
using System;

namespace Module4_FrappuccinoScene
{
	/// <summary>
	/// Whipped-cream step: the player taps the painter to open it, then drags it over the cream
	/// until the coverage reaches the threshold, and then the step ends.
	/// </summary>
	public class Step11 : StepBase {

		
		/// <summary>
		/// è¿æ¯ä¸ªå¤æ¿çå¥¶æ²¹
		/// </summary>
		public GameObject creamPainter;
		public GameObject cup;
		public GameObject cream;
		/// <summary>
		/// æå¼å¥¶æ²¹å¤æ¿
		/// </summary>
		bool m_isOpen = false;

		public int cupType = -1;

		void Start () {

			
			if (cream){
				cream.GetComponent<PaintLogic>().OnHoverEvent += OnCreamHover;
			}
		

			if (cup){
				// The cup art is picked by cupType, which the previous step sets before this one
				// starts. At the default of -1 the path ends in "cup-1.png".
				cup.transform.Find("front").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/1/cup" + cupType + ".png";
			}


			//å¥¶æ²¹
			if (creamPainter){
				creamPainter.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
				creamPainter.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				creamPainter.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				// The painter stays locked after it slides in. Dragging is only enabled by
				// OnPainterTouch, so the tap guide is shown first.
				_moveinEndAction = () => {
					creamPainter.GetComponent<MySpriteDrag>().enabled = false;
					GuideManager.Instance.ShowGuideTouch(creamPainter.transform.position);
				};
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1,0,true);
				Movein(creamPainter);
			}

			_nextButtonClick += nextButtonClick;
		}

		void Update () {

		}

		/// <summary>
		/// å¼å¥¶æ²¹
		/// </summary>
		public void OnPainterTouch(){
			// A second tap would replay the open sound and reset the guides, so the open only
			// happens once.
			if (m_isOpen)
				return;

			m_isOpen = true;
			GuideManager.Instance.RemoveGuideTouch(-1);
            GuideManager.Instance.ShowGuideMove(creamPainter.transform.position, cream.transform.position);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_bottle_open,1,0,true);
			creamPainter.GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/5/whipped_cream2.png";
			creamPainter.GetComponent<MySpriteDrag>().enabled = true;
		}

		bool m_isPaintCreamFinish = false;
		bool m_painterInit = false;

		/// <summary>
		/// å­ç©ä»¶è­é¡¯æç§»åæäº
		/// </summary>
		/// <param name="go">Go.</param>
		void OnCreamHover(GameObject go){
			switch (go.name)
			{
			case "Painter":

				PaintCream();
				break;
			}
		}

		void OnCreamHoverOut(GameObject go){
			switch (go.name)
			{
			case "Painter":
				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_sauce);
				break;
			}
		}
		

		void PaintCream(){
			if (m_isPaintCreamFinish)
				return;
			
			// The cream object is shown and the coverage checker is reset only on the first hover.
			// Later hovers keep adding to the same progress.
			if (!m_painterInit){
				m_painterInit = true;
				cream.SetActive(true);
				cream.GetComponent<PaintCompleteChecker>().Reset();
			}
			AudioManager.Instance.PlayMusic(SoundConfig.Sound_pouring_sauce,1);
			// Both the painter texture and the checker get the same screen point under the
			// "trigger" child, so what is drawn and what is counted stay in step.
			cream.GetComponent<RenderTexturePainter>().Drawing(Camera.main.WorldToScreenPoint(creamPainter.transform.Find("trigger").position));
			cream.GetComponent<PaintCompleteChecker>().Drawing(Camera.main.WorldToScreenPoint(creamPainter.transform.Find("trigger").position));

			// Cream counts as done at 91% coverage. After this the finish flag makes every later
			// hover return early.
			if (cream.GetComponent<PaintCompleteChecker>().Progress >= 0.91f ){
				
				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_sauce);
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_it_smells_so_good, 1f,0f,true);
				cream.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
				m_isPaintCreamFinish = true;

				if (menuLayer){
                    menuLayer.MakeFinish(MenuLayer.whippedcream30g);
				}
				
				Moveout(creamPainter);


				StepEnd();
			}

		}
		

		#region ä¸ä¸
		/// <summary>
		/// ä¸ä¸æ­¥
		/// </summary>
		void nextButtonClick(){
			// The chosen cup type is handed on before switching, so Step12 shows the same cup.
			transform.parent.Find("Step12").GetComponent<Step12>().cupType = cupType;
			goStep(12);
		}
		#endregion
	}
}
