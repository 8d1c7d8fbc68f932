/*
 * Runs a two-part scene step: first a bowl is poured into a mix, then three cups are opened and
 * emptied into it one at a time. Start brings the bowl in. OnBowlClick tilts the bowl, animates a
 * stream called flow, takes the bowl away and brings in cup1. For each cup, OnFrontClick removes
 * its front and back wrapper. Three OnCupClick taps then send mixture1 to mixture3 into the mix.
 * After the third tap the next cup comes in, or the step ends after cup3. Bool flags stop repeated
 * taps while an animation runs. The next button goes to step 6.
 */
using DG.Tweening;
using System;
using UnityEngine.UI;
using UnityEngine;

namespace Module3_IcecreamScene
{
    public class Step5 : StepBase
    {
        /// <summary>
        /// 游戏参考画布
        /// </summary>
        public CanvasScaler referenceCanvas;
        // 碗
        public GameObject bowl;
        public GameObject mix;
        public GameObject flow;
        public GameObject cup1;
        public GameObject cup2;
        public GameObject cup3;

        public GameObject area;

        /// <summary>
        /// Set on the first bowl tap and never cleared, so the pour can happen only once.
        /// </summary>
        bool m_isOnBowlPour = false;
        bool m_isPourBatterFinish = false;
        /// <summary>
        /// True while a wrapper is coming off, so a second wrapper tap is ignored; the move-out
        /// callback clears it.
        /// </summary>
        bool m_isCrackCup = false;
        bool m_isCrackButter = false;
        bool m_isCrackButterReady = false;
        bool m_isCrackCup1Finish = false;
        bool m_isCrackCup2Finish = false;
        bool m_isCrackCup3Finish = false;

        /// <summary>
        /// Counts taps on the current cup, from 1 to 3, and picks which cup image and mixture
        /// object each tap uses.
        /// </summary>
        int m_crackCount = 0;

        string m_path1 = AppConfigs.Product_Name + "/3Peanutbuttercup_icecream_cut/6/content2.png";
        string m_path2 = AppConfigs.Product_Name + "/3Peanutbuttercup_icecream_cut/6/content3.png";


        // Use this for initialization
        void Start()
        {
      
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);

            // The guide-touch callback that points at the bowl is put in _moveinEndAction before
            // Movein starts on the bowl.
            _moveinEndAction = () => {

                GuideManager.Instance.ShowGuideTouch(bowl.transform.position,true);
            };
            Movein(bowl, 0.8f,10);
            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnBowlClick()
        {
            if (m_isOnBowlPour)
            {
                return;
            }

            m_isOnBowlPour = true;

			GuideManager.Instance.RemoveGuideTouch();

            // Timeline: the bowl rotates to 0 over 3 s and the stream starts at 1 s. At 3 s the
            // stream ends, then the bowl tilts to -38°, waits 0.5 s and slides 10 units right.
            Sequence s = DOTween.Sequence();
            Vector3 dropOffset = Vector3.zero;
            Vector3 startPos = Vector3.zero;
            Vector3 endPos = Vector3.zero;

            s.Append(bowl.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 3));
            // Inserted at 1 s, so it fires while the 3 s rotation is still running.
            s.InsertCallback(1, () => {
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_pouring_sauce);
                bowl.GetComponent<Container>().PourFood(true, 2.5f, 0);
                mix.GetComponent<SpriteRenderer>().DOFade(1,3);
             
                dropOffset = mix.transform.position - bowl.transform.Find("trigger").transform.position;
                flow.transform.localScale = new Vector3(1, 0, 1);
                flow.transform.position = bowl.transform.Find("trigger").transform.position + new Vector3(0, 0, 0);
                flow.SetActive(true);
                startPos = flow.transform.position;
                // The drop distance is scaled by the canvas scale. For example, with a canvas
                // localScale.y of 0.01 the offset is -0.8 / 0.01 / 100 = -0.8 world units.
                endPos = startPos + new Vector3(0, -0.8f / referenceCanvas.transform.localScale.y / 100, 0);
                Debug.Log("startPos      " + startPos + "     endPos      " + endPos);
                AudioManager.Instance.PlayMusic(SoundConfig.Sound_pouring_juice);
                flow.GetComponent<AnimationHelp>().PlayAnimation();
                Sequence s1 = DOTween.Sequence();
                s1.Append(flow.transform.DOMoveY(endPos.y, 1));
                // The Y scale follows the screen-to-reference height ratio. For example, with a
                // rect height of 1920, a reference of 1920 and a scale of 0.01, the result is
                // (1920/1920)/0.01/100 = 1.
                s1.Join(flow.transform.DOScale(new Vector3(1, 1 * (referenceCanvas.GetComponent<RectTransform>().rect.height/referenceCanvas.referenceResolution.y)/ referenceCanvas.transform.localScale.y/100, 1), 1));
            });
          
            // Fires after the 3 s rotation. It reads endPos from the closure, so it depends on the
            // 1 s callback having already filled it in.
            s.AppendCallback(() => {
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_sauce);
                flow.GetComponent<AnimationHelp>().StopAnimation();
                AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_pouring_juice);

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_delicious);
                Sequence s1 = DOTween.Sequence();
                // The stream keeps falling a further drop-distance below endPos while it shrinks
                // back to zero height over 0.5 s.
                s1.Append(flow.transform.DOMove(endPos + new Vector3(0, -0.8f / referenceCanvas.transform.localScale.y / 100, 0), 0.5f));
                s1.Join(flow.transform.DOScale(new Vector3(1, 0, 1), 0.5f));

                s1.AppendCallback(() => {
                });
            });

            s.Append(bowl.transform.DOLocalRotate(new Vector3(0f, 0f, -38), 0.5f));
            s.AppendInterval(0.5f);

            // The target X is read from the bowl's position when OnBowlClick runs, not when this
            // tween starts.
            s.Append(bowl.transform.DOMoveX(bowl.transform.position.x + 10, 0.8f).SetEase(Ease.InOutBack));

            s.AppendCallback(() => {
                // The bowl is destroyed here, so nothing in the code should use the bowl reference
                // after the pour.
                bowl.SetActive(false);
                GameObject.Destroy(bowl);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_drag_corn);
                _moveinEndAction = () =>
                {
                    GuideManager.Instance.ShowGuideTouch(cup1.transform.position,true);
                };
                Movein(cup1, 0.8f,10);
                // m_isPourBatterFinish is set only after cup1 has started moving in.
                m_isPourBatterFinish = true;
            });
        }

        public void OnFrontClick(GameObject go)
        {
            if (m_isCrackCup)
            {
                return;
            }
            m_isCrackCup = true;
			GuideManager.Instance.RemoveGuideTouch();

            // Plays the wrapper animations, waits 1.5 s, drops both halves 0.8 units, then moves
            // them out.
            Sequence s = DOTween.Sequence();
            s.AppendCallback(() => {
                go.transform.Find("front").GetComponent<AnimationHelp>().PlayAnimation();
                go.transform.Find("back").GetComponent<AnimationHelp>().PlayAnimation();

                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_plastic_bag);
            });
            s.AppendInterval(1.5f);
            s.Append(go.transform.Find("front").DOMove(go.transform.Find("front").position + new Vector3(0, -0.8f, 0), 0.5f));
            // Both targets come from the front half's position when this line runs, so the back
            // half moves to the same point as the front.
            s.Join(go.transform.Find("back").DOMove(go.transform.Find("front").position + new Vector3(0, -0.8f, 0), 0.5f));
            s.AppendCallback(() => {
                // Once the move-out ends, the cup accepts taps and the next wrapper tap is allowed
                // again.
                _moveoutEndAction = () => {
                    m_isCrackButterReady = true;
                    m_isCrackCup = false;
                };
                Moveout(go.transform.Find("front").gameObject, 0.8f);
                Moveout(go.transform.Find("back").gameObject, 0.8f);
            });
        }

        public void OnCupClick(GameObject go)
        {
            // Tapping does nothing until this cup's wrapper has been removed. The flag clears when
            // a cup is emptied.
            if (!m_isCrackButterReady)
            {
                return;
            }

            // Stays true during the 2 s fall of the mixture and is cleared in its OnComplete, so
            // taps made mid-fall are ignored.
            if (m_isCrackButter)
            {
                return;
            }
			GuideManager.Instance.RemoveGuideTouch();

			m_isCrackButter = true;

            m_crackCount += 1;

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Great1_2());
            GameObject mixture = null;
            // Tap 1 and tap 2 change the cup image to content2 and then content3. Tap 3 clears the
            // image and hides the cup. Each tap drops its own mixture child.
            switch (m_crackCount)
            {
                case 1:
                    go.GetComponent<DynamicAsset>().url = m_path1;
                    mixture = go.transform.Find("mixture1").gameObject;
                    // The mixture is moved up to the cup's parent so that its movement no longer
                    // follows the cup's transform.
                    mixture.transform.SetParent(go.transform.parent);
                    mixture.transform.position = go.transform.position;
                    mixture.SetActive(true);

                    // InQuart makes the drop speed up, so it is slow at first and fast as it
                    // reaches the mix.
                    mixture.transform.DOMove(mix.transform.position, 2).SetEase(Ease.InQuart).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit);
                        m_isCrackButter = false;

                    });
                    break;
                case 2:
                    go.GetComponent<DynamicAsset>().url = m_path2;
                    mixture = go.transform.Find("mixture2").gameObject;
                    mixture.transform.SetParent(go.transform.parent);
                    mixture.transform.position = go.transform.position;
                    mixture.SetActive(true);
                    mixture.transform.DOMove(mix.transform.position, 2).SetEase(Ease.InQuart).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit);
                        m_isCrackButter = false;
                    });
                    break;
                case 3:
                    go.GetComponent<DynamicAsset>().url ="";
                    // The cup is hidden before its mixture is reparented. A child of an inactive
                    // object isn't active in the hierarchy, so the mixture must be moved out for
                    // it to show.
                    go.SetActive(false);
                    mixture = go.transform.Find("mixture3").gameObject;
                    mixture.transform.SetParent(go.transform.parent);
                    mixture.transform.position = go.transform.position;
                    mixture.SetActive(true);
                    mixture.transform.DOMove(mix.transform.position, 2).SetEase(Ease.InQuart).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_liquid_hit);
                        m_isCrackButter = false;
                        // Resets the count to 0 so the next cup again needs exactly three taps,
                        // and waits for that cup's wrapper to come off.
                        m_crackCount = 0;
                        m_isCrackButterReady = false;
                        // The next cup is chosen by the object's name. A name other than cup1 to
                        // cup3 brings in no cup and doesn't end the step.
                        if (go.name.Equals("cup1"))
                        {
                            _moveinEndAction = () =>
                            {
                                GuideManager.Instance.ShowGuideTouch(cup2.transform.position,true);
                            };
                            Movein(cup2, 0.8f,10);
                        }
                        else if (go.name.Equals("cup2"))
                        {
                            _moveinEndAction = () =>
                            {
                                GuideManager.Instance.ShowGuideTouch(cup3.transform.position,true);
                            };
                            Movein(cup3, 0.8f,10);
                        }
                        else if (go.name.Equals("cup3"))
                        {
                            if (menuLayer)
                            {
                                // Only runs when menuLayer is assigned. The step end below runs
                                // either way.
                                menuLayer.MakeFinish(MenuLayer.peanutbuttercupx3);
                            }

                            StepEnd();
                        }

                    });
                    break;
                default:
                    break;
            }
        }

        private void nextButtonClick()
        {
            // The next button leads to step 6.
            goStep(6);
        }
    }
}
