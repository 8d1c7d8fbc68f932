/*
 * Runs a scene step where the player drags a knife across three bread pieces in a fixed order, and
 * each cut plays a scripted DOTween sequence. Start subscribes to the knife's drag events and each
 * bread's hover event, then slides the knife, bread2, bread3 and plate2 in. When an object named
 * "knife" hovers over a bread, the cut for that bread starts, but only if its ready flag is set.
 * Each cut's final callback sets the next bread's flag, and the third cut moves the knife and
 * plate2 out and ends the step. The shared m_isPuff flag is raised during each slicing stroke, and
 * while it is set, Update spawns crumb particles.
 */
using UnityEngine;
using DG.Tweening;

namespace Module5_HotdogScene {
	public class Step2 : StepBase {
		public GameObject knife;
		public GameObject bread1;
		public GameObject bread2;
		public GameObject bread3;
		public GameObject plate1;
		public GameObject plate2;
		public GameObject breadPos;
		/// <summary>
		/// Holds the knife's world position as captured in Start, and each cut sequence tweens the
		/// knife back to it.
		/// </summary>
		private Vector3 m_knifePos  = Vector3.zero;

		private float m_crumbTimer = 0f; //记录面包屑喷射的时间
		/// <summary>
		/// Because a slicing stroke lasts 3 seconds, this interval yields roughly ten crumb bursts
		/// per cut.
		/// </summary>
		private float m_crumbTotalTime = 0.3f;    //每次面包屑喷射的总间隔时间

		/// <summary>
		/// These flags enforce the order bread1, bread2, bread3: Start sets only the first, and
		/// each later one is set in the last callback of the previous cut.
		/// </summary>
		bool m_isCutBread1Ready;
		bool m_isCutBread2Ready;
		bool m_isCutBread3Ready;

		/// <summary>
		/// These flags stop a cut from restarting when hover events keep firing while the knife
		/// stays over the same bread.
		/// </summary>
		bool m_isCutBread1;
		bool m_isCutBread2;
		bool m_isCutBread3;

		/// <summary>
		/// This flag is true only between reaching pos1 and reaching pos2 of a stroke, and
		/// PlayCrumb polls it every frame.
		/// </summary>
		bool m_isPuff;

		void Start () {
			if(knife != null) {
				knife.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
				knife.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				knife.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;
				m_knifePos  = knife.transform.position;
				// The action is assigned before Movein so that the move-in can end with a guide
				// from the knife toward bread1.
				_moveinEndAction = () => {
					GuideManager.Instance.ShowGuideMove(knife.transform.position, bread1.transform.position);
				};
				Movein(knife);
			}
			if(bread1 != null) {
                bread1.GetComponent<CutLogic>().OnHoverEvent += OnBread1Hover;
			}
			if(bread2 != null) {
                bread2.GetComponent<CutLogic>().OnHoverEvent += OnBread2Hover;
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_Then_cut_3_bread);
				Movein(bread2);
			}
			if(bread3 != null) {
                bread3.GetComponent<CutLogic>().OnHoverEvent += OnBread3Hover;
				Movein(bread3);
			}
			if(plate2 != null) {
				Movein(plate2);
			}
			// This is set without any check, so bread1 accepts a cut as soon as a knife hover
			// reaches it.
			m_isCutBread1Ready = true;
			_nextButtonClick += nextButtonClick;

		}

		void Update () {
			PlayCrumb();
		}

		void OnBread1Hover(GameObject go) {
			// Only an object named exactly "knife" triggers the cut, and any other hovering object
			// is ignored.
			switch(go.name) {
				case "knife":
					CutBread1();
                break;
			}
		}

        void OnBread2Hover(GameObject go)
        {
            switch (go.name)
            {
                case "knife":
                    CutBread2();
                    break;
            }
        }

        void OnBread3Hover(GameObject go)
        {
            switch (go.name)
            {
                case "knife":
                    CutBread3();
                    break;
            }
        }


		//往下切
		void CutBread1() {
			if(m_isCutBread1Ready == false) {
				return;
			}
			if(m_isCutBread1 == true) {
				return;
			}
			m_isCutBread1 = true;
			// Dragging is disabled so the player cannot fight the tween, and the last callback
			// turns it back on for the next bread.
			knife.GetComponent<MySpriteDrag>().SetDefaultRotation();
			knife.GetComponent<MySpriteDrag>().SetDefaultScale();
            knife.GetComponent<MySpriteDrag>().enabled = false;
			Sequence sequence = DOTween.Sequence();
			// The target adds the offset from the trigger child to the knife pivot, so the trigger
			// lands on pos1; for example, a trigger 0.5 below the pivot puts the pivot 0.5 above
			// pos1.
			sequence.Append(knife.transform.DOMove(bread1.transform.Find("line").Find("pos1").position + (knife.transform.position - knife.transform.Find("trigger").position), 0.5f));
			sequence.AppendCallback(()=> {
				// The knife's sorting order is 10 during the stroke, 40 after it, and 2 while the
				// bread flies to the plate.
				knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 10;
				m_isPuff = true;
				AudioManager.Instance.PlayMusic(SoundConfig.Sound_rubbing);
			});
			// This 3-second stroke runs with m_isPuff set and the looping rubbing sound playing.
			sequence.Append(knife.transform.DOMove(bread1.transform.Find("line").Find("pos2").position, 3f));
			sequence.AppendCallback(()=> {
				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_rubbing);
				m_isPuff = false;
				// After the stroke, the cut line and the top piece are hidden and the sprite is
				// swapped through the DynamicAsset url.
				bread1.transform.Find("line").gameObject.SetActive(false);
				knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 40;
				bread1.transform.Find("breadup").gameObject.SetActive(false);
				bread1.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make2/bread2_1.png";
				// The orders 5, 6 and 7 make each later bread draw above the earlier ones on the
				// plate.
				bread1.GetComponent<SpriteRenderer>().sortingOrder = 5;
			});
			sequence.Append(knife.transform.DOMove(m_knifePos , 0.5f));
			// The offsets 0.4, 0.1 and -0.2 above plate1, at 0.8 scale, stack the three cut breads
			// on the plate.
			sequence.Append(bread1.transform.DOMove(plate1.transform.position + new Vector3(0f, 0.4f, 0f), 1f));
			sequence.Join(bread1.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 1f));
			sequence.AppendCallback(() => {
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_2());
				knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 2;
			});
			// The next bread moves to the cutting spot at full scale before the knife is
			// re-enabled.
			sequence.Append(bread2.transform.DOMove(breadPos.transform.position, 1f));
			sequence.Join(bread2.transform.DOScale(new Vector3(1f, 1f, 1f), 1f));
			sequence.AppendCallback(()=> {
				knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 40;
				knife.GetComponent<MySpriteDrag>().enabled = true;
				m_isCutBread2Ready = true;
			});
		}

        //往下切
        void CutBread2() {
            // This cut follows the same steps as CutBread1, but it cuts bread2, leaves it at order
            // 6 and offset 0.1, and then brings in bread3.
            if (m_isCutBread2Ready == false)
            {
                return;
            }
            if (m_isCutBread2 == true)
            {
                return;
            }
            m_isCutBread2 = true;
			knife.GetComponent<MySpriteDrag>().SetDefaultRotation();
			knife.GetComponent<MySpriteDrag>().SetDefaultScale();
            knife.GetComponent<MySpriteDrag>().enabled = false;
			Sequence sequence = DOTween.Sequence();
			sequence.Append(knife.transform.DOMove(bread2.transform.Find("line").Find("pos1").position + (knife.transform.position - knife.transform.Find("trigger").position), 0.5f));
			sequence.AppendCallback(()=> {
				knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 10;
				m_isPuff = true;
				AudioManager.Instance.PlayMusic(SoundConfig.Sound_rubbing);
			});
			sequence.Append(knife.transform.DOMove(bread2.transform.Find("line").Find("pos2").position, 3f));
			sequence.AppendCallback(()=> {
				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_rubbing);
				m_isPuff = false;
				bread2.transform.Find("line").gameObject.SetActive(false);
				knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 40;
				bread2.transform.Find("breadup").gameObject.SetActive(false);
				bread2.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make2/bread2_1.png";
				bread2.GetComponent<SpriteRenderer>().sortingOrder = 6;
			});
			sequence.Append(knife.transform.DOMove(m_knifePos , 0.5f));
			sequence.Append(bread2.transform.DOMove(plate1.transform.position + new Vector3(0f, 0.1f, 0f), 1f));
			sequence.Join(bread2.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 1f));
			sequence.AppendCallback(() => {
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_2());
				knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 2;
			});
			// Bread3 is moved into the cutting spot, and the final callback makes it cuttable.
			sequence.Append(bread3.transform.DOMove(breadPos.transform.position, 1f));
			sequence.Join(bread3.transform.DOScale(new Vector3(1f, 1f, 1f), 1f));
			sequence.AppendCallback(()=> {
				knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 40;
				knife.GetComponent<MySpriteDrag>().enabled = true;
				m_isCutBread3Ready = true;
			});
        }

        //往下切
        void CutBread3() {
            // This last cut does not re-enable dragging and instead finishes the step.
            if (m_isCutBread3Ready == false)
            {
                return;
            }
            if (m_isCutBread3 == true)
            {
                return;
            }
            m_isCutBread3 = true;
			knife.GetComponent<MySpriteDrag>().SetDefaultRotation();
			knife.GetComponent<MySpriteDrag>().SetDefaultScale();
            knife.GetComponent<MySpriteDrag>().enabled = false;
			Sequence sequence = DOTween.Sequence();
			sequence.Append(knife.transform.DOMove(bread3.transform.Find("line").Find("pos1").position + (knife.transform.position - knife.transform.Find("trigger").position), 0.5f));
			sequence.AppendCallback(()=> {
				knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 10;
				m_isPuff = true;
				AudioManager.Instance.PlayMusic(SoundConfig.Sound_rubbing);
			});
			sequence.Append(knife.transform.DOMove(bread3.transform.Find("line").Find("pos2").position, 3f));
			sequence.AppendCallback(()=> {
				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_rubbing);
				m_isPuff = false;
				bread3.transform.Find("line").gameObject.SetActive(false);
				knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 40;
				bread3.transform.Find("breadup").gameObject.SetActive(false);
				bread3.GetComponent<DynamicAsset>().url = "galvivex/5hotdog_cut/make2/bread2_1.png";
				bread3.GetComponent<SpriteRenderer>().sortingOrder = 7;
			});
			sequence.Append(knife.transform.DOMove(m_knifePos , 0.5f));
			sequence.Append(bread3.transform.DOMove(plate1.transform.position + new Vector3(0, -0.2f), 1f));
			sequence.Join(bread3.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 1f));
			sequence.AppendCallback(() => {
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Great4_2());
				knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 2;
			});
			sequence.AppendCallback(()=>{
				knife.GetComponent<SpriteRenderer>().sortingLayerName = itemsortingLayerName;
				knife.GetComponent<SpriteRenderer>().sortingOrder = 40;
				Moveout(knife, 0.8f);
				// StepEnd is stored in _moveoutEndAction after the knife's move-out starts and
				// before plate2's move-out.
				_moveoutEndAction = ()=>{
					StepEnd();
				};
				Moveout(plate2, 0.8f);
			});
		}

		void nextButtonClick () {
			// The next button jumps straight to step 3, whatever the cut progress.
			goStep(3);
		}

		// 播放面包屑飞溅效果
		void PlayCrumb()
		{
			// No crumbs are spawned outside a slicing stroke.
			if(m_isPuff == false) {
				return;
			}
			// Spawns are throttled using real time, so Time.timeScale does not change the spacing.
			if((Time.realtimeSinceStartup - m_crumbTimer) < m_crumbTotalTime) {
				return;
			}
			// The timestamp is updated before spawning, so the next burst comes at least
			// m_crumbTotalTime later.
			m_crumbTimer = Time.realtimeSinceStartup;
			// A new instance is loaded and created for each burst, from a path built on the
			// product name.
			GameObject crumb = Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/EatCrumb")) as GameObject;
			// Parenting the crumbs to the knife's parent rather than the knife keeps them from
			// moving with the blade.
			crumb.transform.SetParent(knife.transform.parent);
			crumb.transform.position = knife.transform.Find("trigger").position;
			crumb.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = frontsortingLayerName;
			// Order 400 on the front layer draws the crumbs above the knife and the bread.
			crumb.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 400;
			crumb.GetComponent<ParticleSystem>().Play();
		}

	}
}
