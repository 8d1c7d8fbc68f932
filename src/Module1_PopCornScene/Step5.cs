/*
 * Runs one popcorn-making step in two machine variants. A switch starts a timed bake whose
 * progress fills a slider. Crossing progress thresholds makes the effects stronger: lid swings or
 * kernel bounces, particle bursts and looping sounds. Start loads the corn sprites for cornType
 * and prepares the machine chosen by machineType. TurnOn/TurnOff (machine 1) and TurnOn2/TurnOff2
 * (machine 2) toggle the shared on-state, which Update's BakeProgress reads every frame.
 * ShakeCover and Puff pick their effect from the current progress band, so switching back on
 * restores the band already reached. At progress 1 the step switches itself off, latches as
 * finished and ends after a delay, and nextButtonClick frees the loaded sprites and passes
 * cornType onward.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Module1_PopCornScene
{
    /// <summary>
    /// Step component driven by public scene references set on the component. It keeps all bake
    /// state in private fields that persist across on/off toggles, so a paused bake resumes where
    /// it stopped.
    /// </summary>
    public class Step5 : StepBase
    {
        /// <summary>
        /// Start sets this up only if it carries a UI Slider, and then looks up children named
        /// Star1, Star2 and Star3. BakeProgress writes the bake fraction into normalizedValue.
        /// </summary>
        public GameObject progressSlider;
        /// <summary>
        /// Switch visuals come in pairs: switchOn/switchOff for machine 1 and switchOn2/switchOff2
        /// for machine 2. The on and off methods flip each pair so one of the two is shown.
        /// </summary>
        public GameObject switchOn;
        public GameObject switchOff;
        public GameObject switchOn2;
        public GameObject switchOff2;
        public GameObject turn;
        /// <summary>
        /// Scrolled downward in a repeating loop by BakeProgress while the bake is on.
        /// </summary>
        public GameObject ribbon;
        /// <summary>
        /// cover1 and cover2 are the two lids rotated by ShakeCover and returned to zero by
        /// StopShakeCover.
        /// </summary>
        public GameObject cover1;
        public GameObject cover2;
        public GameObject cover3;
        public GameObject cover4;
        /// <summary>
        /// cornParticle1 to 3 are machine 1's particle groups for the 0.15, 0.3 and 0.6 progress
        /// bands, and cornParticle4 to 6 are machine 2's. Every child of a group is expected to
        /// carry a Particle2DSystem.
        /// </summary>
        public GameObject cornParticle1;
        public GameObject cornParticle2;
        public GameObject cornParticle3;
        public GameObject cornParticle4;
        public GameObject cornParticle5;
        public GameObject cornParticle6;
        /// <summary>
        /// machine1 and drawer1 are used by the machineType 1 path. machine2, cover, bowl and food
        /// are used by the machineType 2 path, though OnBakeFinish moves drawer1 for either type.
        /// </summary>
        public GameObject machine1;
        public GameObject drawer1;
        public GameObject machine2;
        /// <summary>
        /// Has a child named "popcorn" that parents the 30 kernels. Start slides it to machine2's
        /// "hatPos" child.
        /// </summary>
        public GameObject cover;
        public GameObject bowl;
        public GameObject food;


        /// <summary>
        /// With the default -1, no case in Start's switches matches, so no sprites are loaded and
        /// neither machine is set up.
        /// </summary>
        public int cornType = -1;
        public int machineType = -1;
        /// <summary>
        /// Latched true once progress reaches 1. After that, BakeProgress and all four on/off
        /// methods return at once.
        /// </summary>
        private bool m_isBakeFinish = false;
        /// <summary>
        /// m_isSwitch blocks repeated on or off presses. m_isOnBake is set together with it and is
        /// what lets BakeProgress advance the timer.
        /// </summary>
        private bool m_isSwitch = false;
        private bool m_isOnBake = false;
        /// <summary>
        /// Seconds of switched-on time a full bake needs. After 6 s on, progress is 6 / 20 = 0.3.
        /// </summary>
        private float m_BakeTotalTime = 20;
        /// <summary>
        /// Bake fraction in the range 0 to 1, recomputed from m_BakeTimer each frame while on.
        /// </summary>
        private float m_BakeProcess = 0;
        private float m_BakeTimer = 0;
        /// <summary>
        /// Sprites for the three bands: texList1 for 0.15, texList2 for 0.3, texList3 for 0.6. Each
        /// list holds 1, 2 or 8 entries depending on cornType.
        /// </summary>
        private List<Sprite> texList1 = new List<Sprite>();
        private List<Sprite> texList2 = new List<Sprite>();
        private List<Sprite> texList3 = new List<Sprite>();
        /// <summary>
        /// Ribbon scroll speed in local units per second.
        /// </summary>
        private float m_MoveSpeed = 1;
        private float m_ShowTimeSpan = 0.2f;
        /// <summary>
        /// Parallel lists: cornVecList[i] is the rest position of cornKernelList[i]. Every bounce
        /// restart first puts the kernel back there.
        /// </summary>
        private List<GameObject> cornKernelList = new List<GameObject>();
        private List<Vector3> cornVecList = new List<Vector3>();
        private int m_CornKernelCount = 0;
        /// <summary>
        /// m_liftCorn raises the corn inside drawer1 (machine 1), and m_liftCorn2 raises food
        /// (machine 2). Both are read each frame in BakeProgress.
        /// </summary>
        private bool m_liftCorn = false;
        /// <summary>
        /// Latch flags so each threshold's one-time effects fire once per bake, even though the
        /// threshold test stays true on every later frame.
        /// </summary>
        private bool m_isBakeStep0 = false;
        private bool m_isBakeStep1 = false;
        private bool m_isBakeStep2 = false;
        private bool m_isBakeStep3 = false;
        private bool m_isReady = false;
        private bool m_liftCorn2 = false;

        /// <summary>
        /// Found by name under progressSlider in Start and hidden there.
        /// </summary>
        private GameObject m_sliderStar1;
        private GameObject m_sliderStar2;
        private GameObject m_sliderStar3;
		/// <summary>
		/// Looping lid tweens. They are killed and replaced each time ShakeCover or StopShakeCover
		/// runs.
		/// </summary>
		private Sequence m_cover1Seq, m_cover2Seq;

        // Use this for initialization
        void Start()
        {
            // The slider is prepared only when a Slider component is present. It starts at zero
            // and hidden, and the first TurnOn or TurnOn2 shows it.
            if (progressSlider != null && progressSlider.GetComponent<UnityEngine.UI.Slider>())
            {
                m_sliderStar1 = progressSlider.transform.Find("Star1").gameObject;
                m_sliderStar2 = progressSlider.transform.Find("Star2").gameObject;
                m_sliderStar3 = progressSlider.transform.Find("Star3").gameObject;
                m_sliderStar1.SetActive(false);
                m_sliderStar2.SetActive(false);
                m_sliderStar3.SetActive(false);
                progressSlider.GetComponent<UnityEngine.UI.Slider>().normalizedValue = 0;
                progressSlider.SetActive(false);
            }

            // The bowl starts hidden. On the machine 2 path it is passed to Movein below.
            if (bowl)
            {
                bowl.SetActive(false);
            }
            
            // Empty sequences are made up front so the first Kill in ShakeCover or StopShakeCover
            // always has a sequence to act on.
            m_cover1Seq = DOTween.Sequence();
            m_cover2Seq = DOTween.Sequence();

            Texture2D tex = null;
            Sprite sp = null;

            // Sprite counts per list: cornType 0 or 1 loads one, 2 or 3 loads two, 4 loads eight
            // from folders 0 to 7, and any other value loads none. Files 1, 2 and 4 of a folder
            // feed texList1, texList2 and texList3.
            switch (cornType)
            {
                case 0:
                    
                    // Each texture is loaded under the product folder and wrapped in a sprite
                    // pivoted at its centre. nextButtonClick destroys these sprites and textures.
                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/0/1")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList1.Add(sp);


                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/0/2")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList2.Add(sp);


                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/0/4")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList3.Add(sp);

                    break;
                // Same as case 0 but from folder 1.
                case 1:
                    
                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/1/1")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList1.Add(sp);


                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/1/2")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList2.Add(sp);



                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/1/4")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList3.Add(sp);

                    break;
                // Index 0 of each list comes from folder 0 and index 1 from folder 2. The band
                // effects give children 0 to 3 the first sprite and later children the second.
                case 2:

                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/0/1")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList1.Add(sp);
                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/2/1")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList1.Add(sp);


                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/0/2")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList2.Add(sp);
                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/2/2")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList2.Add(sp);

                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/0/4")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList3.Add(sp);
                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/2/4")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList3.Add(sp);

                    break;
                // Index 0 comes from folder 3 and index 1 from folder 4, split across particle
                // children the same way as case 2.
                case 3:
                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/3/1")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList1.Add(sp);
                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/4/1")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList1.Add(sp);


                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/3/2")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList2.Add(sp);
                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/4/2")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList2.Add(sp);

                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/3/4")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList3.Add(sp);
                    tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/4/4")) as Texture2D;
                    sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                    texList3.Add(sp);

                    break;
                case 4:
                    // Sprite i in each list comes from folder i, and the band effects assign it to
                    // particle child i.
                    for (int i = 0; i < 8; i++)
                    {
                        tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/" + i + "/1")) as Texture2D;
                        sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                        texList1.Add(sp);

                        tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/" + i + "/2")) as Texture2D;
                        sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                        texList2.Add(sp);

                        tex = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/popcorn/" + i + "/4")) as Texture2D;
                        sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                        texList3.Add(sp);
                    }
                    break;
                default:
                    break;
            }


            // Machine 1 path: machine 1 is shown, the drawer corn's image url is built by
            // inserting cornType into a fixed path ending in "_1.png", and the guide points at the
            // off switch the player taps to start.
            if (machineType == 1)
            {
                machine2.SetActive(false);
                machine1.SetActive(true);
                if (drawer1)
                {
                    // The corn is reached through the drawer's "mask" child. BakeProgress moves
                    // this same transform when m_liftCorn is set.
                    var corn = drawer1.transform.Find("mask").Find("corn");
                    corn.GetComponent<DynamicAsset>().url = "galvivex/1Rainbow_Popcorn_cut/7/machine" + cornType + "_1.png";
                    
                }
                GuideManager.Instance.ShowGuideTouch(switchOff.transform.position);
            }

            // Machine 2 path: machine 2 is shown, 30 kernels are created under the hidden
            // "popcorn" container, and the cover slides onto the machine.
            if (machineType == 2)
            {
                machine1.SetActive(false);
                machine2.SetActive(true);
                // The kernel container stays hidden until a bake band or TurnOn2 reveals it.
                cover.transform.Find("popcorn").gameObject.SetActive(false);
                // Kernels are spaced 0.04 apart along x, from -0.8 (i = 0) to -0.8 + 0.04 × 29 =
                // 0.36 (i = 29), at y = 0. Each gets a random sprite from texList3.
                for (int i = 0; i < 30; i++)
                {
                    GameObject corn = Object.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/corn")) as GameObject;
                    
                    corn.transform.SetParent(cover.transform.Find("popcorn"));
                    var vec = new Vector3(-0.8f + 0.04f * i, 0);
                    cornVecList.Add(vec);
                    corn.transform.localPosition = vec;
                    corn.GetComponent<SpriteRenderer>().sprite = texList3[Random.Range(0, texList3.Count)];
                    cornKernelList.Add(corn);
                }
                if (cover)
                {
                    cover.SetActive(true);
                    // The cover takes 1 s to reach the hatPos. When it arrives, m_isReady is set,
                    // a sound plays, the guide moves to switchOff2 and a voice line prompts the
                    // player to switch on.
                    cover.transform.DOMove(machine2.transform.Find("hatPos").position, 1).OnComplete(() =>
                    {
                        m_isReady = true;
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_soda_cup);
                        GuideManager.Instance.ShowGuideTouch(switchOff2.transform.position);
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_lets_press_the_on_button_to_startup_the_air_maker);
                    });


                    // The slide sound action is assigned before Movein(bowl, 0.8f) is called, so
                    // it is already in place when Movein runs.
                    _moveinEndAction = () =>
                    {
                        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
                    };
                    
                    Movein(bowl, 0.8f);
                }
                
                // food and its child "1" get the same url, built from cornType.
                if (food)
                {
                    food.GetComponent<DynamicAsset>().url = "galvivex/1Rainbow_Popcorn_cut/7/bowl" + cornType + "_2.png";
                    food.transform.Find("1").GetComponent<DynamicAsset>().url = "galvivex/1Rainbow_Popcorn_cut/7/bowl" + cornType + "_2.png";
                }
            }

            // Registers the cleanup-and-advance handler on the base class's next-button delegate.
            _nextButtonClick += nextButtonClick;
        }

        // Update is called once per frame
        void Update()
        {
            // Runs every frame, but does nothing unless the bake is switched on and not finished.
            BakeProgress();
        }

        /// <summary>
        /// Machine 1 on switch. It ignores presses after finishing or while already on, shows the
        /// slider, sets the on-state, and restarts the lid swing and particles for the band already
        /// reached. That lets a paused bake resume visually where it stopped.
        /// </summary>
        public void TurnOn()
        {
            if (m_isBakeFinish)
            {
                return;
            }
            if (m_isSwitch)
            {
                return;
            }

            // Guide touches are removed both before and after the slider is shown.
            GuideManager.Instance.RemoveGuideTouch(-1);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_press_keyboard);

            if (progressSlider && !progressSlider.activeSelf)
            {
                progressSlider.SetActive(true);
            }
            GuideManager.Instance.RemoveGuideTouch(-1);
            m_isSwitch = true;
            switchOn.SetActive(true);
            switchOff.SetActive(false);
            m_isOnBake = true;
            // Below 0.15 progress ShakeCover appends nothing, so on a fresh start at 0 the lids
            // stay still until BakeProgress reaches band 1.
            ShakeCover();
            // The band is chosen from the highest threshold reached. For example, 0.45 fails the
            // first test, passes >= 0.3 and replays cornParticle2. At 0.1 none match and no
            // particles play.
            if (m_BakeProcess >= 0.6f && m_BakeProcess < 1f)
            {
                if (cornParticle3)
                {
                    cornParticle3.SetActive(true);
                    for (int i = 0; i < cornParticle3.transform.childCount; i++)
                    {
                        cornParticle3.transform.GetChild(i).GetComponent<Particle2DSystem>().Play();
                    }
                }
                // In the top band, corn lifting resumes whether or not cornParticle3 exists. In
                // the 0.3 band it resumes only when cornParticle2 exists.
                m_liftCorn = true;
            }
            else if (m_BakeProcess >= 0.3f)
            {
                if (cornParticle2)
                {
                    cornParticle2.SetActive(true);
                    for (int i = 0; i < cornParticle2.transform.childCount; i++)
                    {
                        cornParticle2.transform.GetChild(i).GetComponent<Particle2DSystem>().Play();
                    }
                    m_liftCorn = true;
                }
            }
            else if (m_BakeProcess >= 0.15f)
            {
                if (cornParticle1)
                {
                    cornParticle1.SetActive(true);
                    for (int i = 0; i < cornParticle1.transform.childCount; i++)
                    {
                        cornParticle1.transform.GetChild(i).GetComponent<Particle2DSystem>().Play();
                    }
                }
            }
            
            // The puff loop is restarted only once band 1 was reached, which is when BakeProgress
            // first starts it. The running-machine loop is always restarted.
            if (m_BakeProcess >= 0.15f)
            {
                AudioManager.Instance.PlayMusic(SoundConfig.sound_popcorn_puff, 1, true, false);
            }
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running, 1, true, false);
        }

        /// <summary>
        /// Machine 1 off switch. It ignores presses after finishing or while already off. It clears
        /// the on-state and lifting, eases the lids back to zero, stops machine 1's particles and
        /// stops the loops. m_BakeTimer is kept, so switching on again continues the progress.
        /// </summary>
        public void TurnOff()
        {
            if (m_isBakeFinish)
            {
                return;
            }
            if (!m_isSwitch)
            {
                return;
            }

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_press_keyboard);

            m_liftCorn = false;
            GuideManager.Instance.RemoveGuideTouch(-1);
            m_isSwitch = false;
            switchOff.SetActive(true);
            switchOn.SetActive(false);
            m_isOnBake = false;
            StopShakeCover();

            if (m_BakeProcess >= 0.15f)
            {
                AudioManager.Instance.StopMusicByPath(SoundConfig.sound_popcorn_puff);
            }
            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
        }

        /// <summary>
        /// Machine 2 on switch. Unlike TurnOn it does not call Puff. It replays the band's particle
        /// group directly and restarts the kernel bounce with that band's height and speed.
        /// </summary>
        public void TurnOn2()
        {
            if (m_isBakeFinish)
            {
                return;
            }
            if (m_isSwitch)
            {
                return;
            }

            GuideManager.Instance.RemoveGuideTouch(-1);

            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_press_keyboard);

            if (progressSlider && !progressSlider.activeSelf)
            {
                progressSlider.SetActive(true);
            }
            GuideManager.Instance.RemoveGuideTouch(-1);
            m_isSwitch = true;
            switchOn2.SetActive(true);
            switchOff2.SetActive(false);
            m_isOnBake = true;

            // Band ranges per kernel: top band y offset 0.3–1.0 over 0.1–0.4 s, middle band
            // 0.2–0.7 over 0.2–0.5 s, band 1 0.1–0.3 over 0.3–0.6 s. The x offset is always -0.6
            // to 0.5, and each tween yoyos forever.
            if (m_BakeProcess >= 0.6f && m_BakeProcess < 1f)
            {
                if (cornParticle6)
                {
                    cornParticle6.SetActive(true);
                    for (int i = 0; i < cornParticle6.transform.childCount; i++)
                    {
                        cornParticle6.transform.GetChild(i).GetComponent<Particle2DSystem>().Play();
                    }
                }
                cover.transform.Find("popcorn").gameObject.SetActive(true);


                // Each kernel's old tween is killed and the kernel is put back at its rest
                // position before the new tween starts. Without this, the random offsets would
                // pile up across restarts and the kernels would drift.
                for (int i = 0; i < cornKernelList.Count; i++)
                {
                    cornKernelList[i].transform.DOKill();

                    cornKernelList[i].transform.localPosition = cornVecList[i];
                    cornKernelList[i].transform.DOLocalMove(cornKernelList[i].transform.localPosition + new Vector3(Random.Range(-0.6f, 0.5f), Random.Range(0.3f, 1.0f)), Random.Range(0.1f, 0.4f)).SetLoops(-1, LoopType.Yoyo);
                }
                // Food lifting resumes in the top and middle bands only. In band 1 the kernels
                // bounce, but food does not rise.
                m_liftCorn2 = true;
            }
            else if (m_BakeProcess >= 0.3f)
            {
                if (cornParticle5)
                {
                    cornParticle5.SetActive(true);
                    for (int i = 0; i < cornParticle5.transform.childCount; i++)
                    {
                        cornParticle5.transform.GetChild(i).GetComponent<Particle2DSystem>().Play();
                    }
                }
                cover.transform.Find("popcorn").gameObject.SetActive(true);

                for (int i = 0; i < cornKernelList.Count; i++)
                {
                    cornKernelList[i].transform.DOKill();

                    cornKernelList[i].transform.localPosition = cornVecList[i];
                    cornKernelList[i].transform.DOLocalMove(cornKernelList[i].transform.localPosition + new Vector3(Random.Range(-0.6f, 0.5f), Random.Range(0.2f, 0.7f)), Random.Range(0.2f, 0.5f)).SetLoops(-1, LoopType.Yoyo);
                }
                m_liftCorn2 = true;
            }
            else if (m_BakeProcess >= 0.15f)
            {
                if (cornParticle4)
                {
                    cornParticle4.SetActive(true);
                    for (int i = 0; i < cornParticle4.transform.childCount; i++)
                    {
                        cornParticle4.transform.GetChild(i).GetComponent<Particle2DSystem>().Play();
                    }
                }
                cover.transform.Find("popcorn").gameObject.SetActive(true);

                for (int i = 0; i < cornKernelList.Count; i++)
                {
                    cornKernelList[i].transform.DOKill();

                    cornKernelList[i].transform.localPosition = cornVecList[i];
                    cornKernelList[i].transform.DOLocalMove(cornKernelList[i].transform.localPosition + new Vector3(Random.Range(-0.6f, 0.5f), Random.Range(0.1f, 0.3f)), Random.Range(0.3f, 0.6f)).SetLoops(-1, LoopType.Yoyo);
                }
            }


            if (m_BakeProcess >= 0.15f)
            {
                AudioManager.Instance.PlayMusic(SoundConfig.sound_popcorn_puff, 1, true, false);
            }
            AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running, 1, true, false);
        }

        /// <summary>
        /// Machine 2 off switch. It clears the on-state and food lifting, stops machine 2's
        /// particles and the puff loop through StopPuff, completes and kills the kernel tweens,
        /// then hides the kernel container.
        /// </summary>
        public void TurnOff2()
        {
            if (m_isBakeFinish)
            {
                return;
            }
            if (!m_isSwitch)
            {
                return;
            }
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_press_keyboard);
            m_liftCorn2 = false;
            GuideManager.Instance.RemoveGuideTouch(-1);
            m_isSwitch = false;
            switchOff2.SetActive(true);
            switchOn2.SetActive(false);
            StopPuff();
            m_isOnBake = false;
            for (int i = 0; i < cornKernelList.Count; i++)
            {
                // Passing true completes each kernel tween as it is killed, before the container
                // is hidden.
                cornKernelList[i].transform.DOKill(true);
            }
            cover.transform.Find("popcorn").gameObject.SetActive(false);


            AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
            if (m_BakeProcess >= 0.15f)
            {
                AudioManager.Instance.StopMusicByPath(SoundConfig.sound_popcorn_puff);
            }
        }

        /// <summary>
        /// Advances the bake while switched on. It updates the slider and fires each threshold's
        /// one-time effects. Every frame it also scrolls the ribbon and moves the lifting objects,
        /// and at progress 1 it finishes the step.
        /// </summary>
        private void BakeProgress()
        {
            if (m_isBakeFinish)
            {
                return;
            }
            if (m_isOnBake)
            {
                // Progress is timer over total time, capped at 1. After 10 s on, 10 / 20 = 0.5.
                // The timer is added at the end of this method, so the value shown lags the timer
                // by one frame.
                m_BakeProcess = m_BakeTimer / m_BakeTotalTime >= 1 ? 1 : m_BakeTimer / m_BakeTotalTime;

                if (progressSlider != null && progressSlider.GetComponent<UnityEngine.UI.Slider>())
                {
                    progressSlider.GetComponent<UnityEngine.UI.Slider>().normalizedValue = m_BakeProcess;
                }

                // The machine's off method must run before m_isBakeFinish is set, because it
                // returns early once the bake is finished. m_isSwitch is still true here, since
                // m_isOnBake is only set together with it.
                if (m_BakeProcess >= 1)
                {
                    AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_freezer_running);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_ding);
                    AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_yummy);
                    progressSlider.SetActive(false);
                    if (machineType == 1)
                    {
                        TurnOff();
                    }
                    if (machineType == 2)
                    {
                        TurnOff2();
                    }
                    m_isBakeFinish = true;
                    OnBakeFinish();
                    return;
                }
                // Thresholds are tested from highest to lowest, and each latches its flag.
                // ShakeCover and Puff read the current progress, not the caller's threshold. If a
                // long frame jumps progress from 0.1 to 0.35, step 2 and then step 1 both fire,
                // and both calls apply the 0.3 band.
                if (m_BakeProcess >= 0.6f)
                {
                    if (!m_isBakeStep3)
                    {
                        if (machineType == 1)
                        {
                            ShakeCover();
                        }
                        if (machineType == 2)
                        {
                            Puff();
                            cover.transform.Find("popcorn").gameObject.SetActive(true);

                            for (int i = 0; i < cornKernelList.Count; i++)
                            {
                                cornKernelList[i].transform.DOKill();

                                cornKernelList[i].transform.localPosition = cornVecList[i];
                                cornKernelList[i].transform.DOLocalMove(cornKernelList[i].transform.localPosition + new Vector3(Random.Range(-0.6f, 0.5f), Random.Range(0.3f, 1.0f)), Random.Range(0.2f, 0.4f)).SetLoops(-1, LoopType.Yoyo);
                            }
                        }
                        m_isBakeStep3 = true;
                    }
                }
                // Besides the band effects, reaching 0.3 starts the corn or food lifting.
                if (m_BakeProcess >= 0.3f)
                {
                    if (!m_isBakeStep2)
                    {
                        if (machineType == 1)
                        {
                            ShakeCover();
                            m_liftCorn = true;
                        }
                        if (machineType == 2)
                        {
                            Puff();
                            m_liftCorn2 = true;

                            cover.transform.Find("popcorn").gameObject.SetActive(true);


                            for (int i = 0; i < cornKernelList.Count; i++)
                            {
                                cornKernelList[i].transform.DOKill();

                                cornKernelList[i].transform.localPosition = cornVecList[i];
                                cornKernelList[i].transform.DOLocalMove(cornKernelList[i].transform.localPosition + new Vector3(Random.Range(-0.6f, 0.5f), Random.Range(0.2f, 0.7f)), Random.Range(0.3f, 0.5f)).SetLoops(-1, LoopType.Yoyo);
                            }
                        }
                        m_isBakeStep2 = true;
                    }
                }
                // Reaching 0.15 is the point where the puff loop first starts. TurnOn and TurnOn2
                // restart it from here onward.
                if (m_BakeProcess >= 0.15f)
                {
                    if (!m_isBakeStep1)
                    {
                        if (machineType == 1)
                        {
                            ShakeCover();
                        }
                        if (machineType == 2)
                        {
                            Puff();
                            cover.transform.Find("popcorn").gameObject.SetActive(true);

                            for (int i = 0; i < cornKernelList.Count; i++)
                            {
                                cornKernelList[i].transform.DOKill();

                                cornKernelList[i].transform.localPosition = cornVecList[i];
                                cornKernelList[i].transform.DOLocalMove(cornKernelList[i].transform.localPosition + new Vector3(Random.Range(-0.6f, 0.5f), Random.Range(0.1f, 0.3f)), Random.Range(0.3f, 0.6f)).SetLoops(-1, LoopType.Yoyo);
                            }
                        }
                        AudioManager.Instance.PlayMusic(SoundConfig.sound_popcorn_puff, 1, true, false);
                        m_isBakeStep1 = true;
                    }
                }
                // Always true, so this fires on the first switched-on frame and starts the
                // running-machine loop once per bake.
                if (m_BakeProcess >= 0)
                {
                    if (!m_isBakeStep0)
                    {
                        AudioManager.Instance.PlayMusic(SoundConfig.Sound_freezer_running, 1, true, false);
                        m_isBakeStep0 = true;
                    }
                }


                // The ribbon moves down m_MoveSpeed units per second. Once its y drops below -1 it
                // snaps back to 0.12, so at speed 1 one cycle takes about 1.12 s.
                if (ribbon)
                {
                    if (ribbon.transform.localPosition.y < -1)
                    {
                        ribbon.transform.localPosition = new Vector3(0, 0.12f, 0);
                    }
                    ribbon.transform.localPosition -= new Vector3(0, m_MoveSpeed * Time.deltaTime, 0);
                }
                // The drawer corn rises 0.1 units per second until its local y reaches 0.7. It
                // stops when TurnOff clears the flag.
                if (m_liftCorn)
                {
                    if (drawer1.transform.Find("mask").Find("corn").localPosition.y < 0.7)
                    {
                        drawer1.transform.Find("mask").Find("corn").localPosition += new Vector3(0, 0.1f * Time.deltaTime, 0);
                    }
                }
                // Food rises 0.2 units per second until its local y reaches -0.2. It stops when
                // TurnOff2 clears the flag.
                if (m_liftCorn2)
                {
                    if (food.transform.localPosition.y < -0.2)
                    {
                        food.transform.localPosition += new Vector3(0, 0.2f * Time.deltaTime, 0);
                    }
                }
                // Time only adds up while the switch is on, so off periods do not count toward the
                // 20 s.
                m_BakeTimer += Time.deltaTime;
            }
        }

        /// <summary>
        /// After a 2 s wait, a door sound plays, drawer1 starts a 1 s slide to local y -2.8, and
        /// StepEnd is called in the same callback, at the start of that slide.
        /// </summary>
        private void OnBakeFinish()
        {
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(2);
            seq.AppendCallback(() =>
            {
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_open_close_door);
                drawer1.transform.DOLocalMoveY(-2.8f, 1f);
                StepEnd();
            });
        }

        /// <summary>
        /// Rebuilds the machine 1 lid swing and particles for the current band. The old sequences
        /// are killed with complete set, then fresh ones are created. Below 0.15 nothing is
        /// appended or played, so the lids stay idle.
        /// </summary>
        private void ShakeCover()
        {
            m_cover1Seq.Kill(complete:true);
            m_cover2Seq.Kill(complete:true);

            m_cover1Seq = DOTween.Sequence();
            m_cover2Seq = DOTween.Sequence();

            if (m_BakeProcess >= 0.6f && m_BakeProcess < 1)
            {
                // Lid 1 swings to 80° over 0.6 s and eases back over 0.6 s, a 1.2 s loop. Lid 2
                // mirrors it at -80°. Its random 0.1–0.3 s opening interval is inside its looping
                // sequence, so its period is 1.3–1.5 s and the two lids drift out of step.
                m_cover1Seq.Append(cover1.transform.DOLocalRotate(new Vector3(0, 0, 80), 0.6f));
                m_cover1Seq.Append(cover1.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.6f).SetEase(Ease.InOutSine));
                m_cover1Seq.SetLoops(-1);

                m_cover2Seq.AppendInterval(Random.Range(0.1f, 0.3f));
                m_cover2Seq.Append(cover2.transform.DOLocalRotate(new Vector3(0, 0, -80), 0.6f));
                m_cover2Seq.Append(cover2.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.6f).SetEase(Ease.InOutSine));
                m_cover2Seq.SetLoops(-1);

                // The previous band's group is stopped before the top band's group takes over.
                if (cornParticle2)
                {
                    var ps = cornParticle2.GetComponentsInChildren<Particle2DSystem>();
                    foreach (var item in ps)
                    {
                        item.Stop(false);
                    }
                }

                if (cornParticle3)
                {
                    for (int i = 0; i < cornParticle3.transform.childCount; i++)
                    {
                        cornParticle3.transform.GetChild(i).GetComponent<Particle2DSystem>().Stop(false);
                        // Sprite per particle child: cornType 0 or 1 uses the only sprite; 2 or 3
                        // uses sprite 0 for children 0–3 and sprite 1 for the rest; 4 uses sprite
                        // i for child i. The same mapping is repeated for every band group in this
                        // method and in Puff.
                        switch (cornType)
                        {
                            case 0:
                                cornParticle3.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList3[0];
                                break;
                            case 1:
                                cornParticle3.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList3[0];
                                break;
                            case 2:
                                if (i < 4)
                                {
                                    cornParticle3.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList3[0];
                                }
                                else
                                {
                                    cornParticle3.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList3[1];
                                }
                                break;
                            case 3:
                                if (i < 4)
                                {
                                    cornParticle3.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList3[0];
                                }
                                else
                                {
                                    cornParticle3.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList3[1];
                                }
                                break;
                            case 4:
                                cornParticle3.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList3[i];
                                break;
                        }

                        // The group is activated, and each child is reset and then played with its
                        // new sprite.
                        cornParticle3.SetActive(true);
                        cornParticle3.transform.GetChild(i).GetComponent<Particle2DSystem>().ResetParticle();
                        cornParticle3.transform.GetChild(i).GetComponent<Particle2DSystem>().Play();
                    }
                }
                
                m_cover1Seq.Play();
                m_cover2Seq.Play();
            }
            else if (m_BakeProcess >= 0.3f)
            {
                // Middle band: the lids swing to ±45° with 0.6 s halves, and cornParticle1 is
                // stopped while cornParticle2 is set up.
                m_cover1Seq.Append(cover1.transform.DOLocalRotate(new Vector3(0, 0, 45), 0.6f));
                m_cover1Seq.Append(cover1.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.6f).SetEase(Ease.InOutSine));
                m_cover1Seq.SetLoops(-1);

                m_cover2Seq.AppendInterval(Random.Range(0.1f, 0.3f));
                m_cover2Seq.Append(cover2.transform.DOLocalRotate(new Vector3(0, 0, -45), 0.6f));
                m_cover2Seq.Append(cover2.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.6f).SetEase(Ease.InOutSine));
                m_cover2Seq.SetLoops(-1);

                if (cornParticle1)
                {
                    var ps = cornParticle1.GetComponentsInChildren<Particle2DSystem>();
                    foreach (var item in ps)
                    {
                        item.Stop(false);
                    }
                }

                if (cornParticle2)
                {
                    for (int i = 0; i < cornParticle2.transform.childCount; i++)
                    {
                        switch (cornType)
                        {
                            case 0:
                                cornParticle2.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList2[0];
                                break;
                            case 1:
                                cornParticle2.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList2[0];
                                break;
                            case 2:
                                if (i < 4)
                                {
                                    cornParticle2.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList2[0];
                                }
                                else
                                {
                                    cornParticle2.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList2[1];
                                }
                                break;
                            case 3:
                                if (i < 4)
                                {
                                    cornParticle2.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList2[0];
                                }
                                else
                                {
                                    cornParticle2.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList2[1];
                                }
                                break;
                            case 4:
                                cornParticle2.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList2[i];
                                break;
                        }

                        cornParticle2.SetActive(true);
                        cornParticle2.transform.GetChild(i).GetComponent<Particle2DSystem>().ResetParticle();
                        cornParticle2.transform.GetChild(i).GetComponent<Particle2DSystem>().Play();
                    }
                }

                m_cover1Seq.Play();
                m_cover2Seq.Play();
            }
            else if (m_BakeProcess >= 0.15f)
            {

                // Band 1: smaller ±15° swings with 0.5 s halves, so lid 1 loops every 1.0 s. Here
                // the sequences start before the particles, and the children are played without a
                // reset or a stop of any other group.
                m_cover1Seq.Append(cover1.transform.DOLocalRotate(new Vector3(0, 0, 15), 0.5f));
                m_cover1Seq.Append(cover1.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InOutSine));
                m_cover1Seq.SetLoops(-1);

                m_cover2Seq.AppendInterval(Random.Range(0.1f, 0.3f));
                m_cover2Seq.Append(cover2.transform.DOLocalRotate(new Vector3(0, 0, -15), 0.5f));
                m_cover2Seq.Append(cover2.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InOutSine));
                m_cover2Seq.SetLoops(-1);

                m_cover1Seq.Play();
                m_cover2Seq.Play();

                if (cornParticle1)
                {
                    for (int i = 0; i < cornParticle1.transform.childCount; i++)
                    {
                        switch (cornType)
                        {
                            case 0:
                                cornParticle1.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList1[0];
                                break;
                            case 1:
                                cornParticle1.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList1[0];
                                break;
                            case 2:
                                if (i < 4)
                                {
                                    cornParticle1.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList1[0];
                                }
                                else
                                {
                                    cornParticle1.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList1[1];
                                }
                                break;
                            case 3:
                                if (i < 4)
                                {
                                    cornParticle1.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList1[0];
                                }
                                else
                                {
                                    cornParticle1.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList1[1];
                                }
                                break;
                            case 4:
                                cornParticle1.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList1[i];
                                break;
                        }

                        cornParticle1.SetActive(true);
                        cornParticle1.transform.GetChild(i).GetComponent<Particle2DSystem>().Play();
                    }
                }
            }

        }

        /// <summary>
        /// Replaces the looping swings with a one-time 0.5 s ease of both lids back to 0°, and
        /// stops every machine 1 particle group. The new sequences are not looped, so they end
        /// after that return.
        /// </summary>
        private void StopShakeCover()
        {
            m_cover1Seq.Kill(complete:true);
            m_cover2Seq.Kill(complete:true);
            m_cover1Seq = DOTween.Sequence();
            m_cover2Seq = DOTween.Sequence();

            m_cover1Seq.Append(cover1.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InOutSine));
            m_cover2Seq.Append(cover2.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InOutSine));

            if (cornParticle1)
            {
                var ps = cornParticle1.GetComponentsInChildren<Particle2DSystem>();
                foreach (var item in ps)
                {
                    item.Stop(false);
                }
            }
            if (cornParticle2)
            {
                var ps = cornParticle2.GetComponentsInChildren<Particle2DSystem>();
                foreach (var item in ps)
                {
                    item.Stop(false);
                }
            }

            if (cornParticle3)
            {
                var ps = cornParticle3.GetComponentsInChildren<Particle2DSystem>();
                foreach (var item in ps)
                {
                    item.Stop(false);
                }
            }
        }

        /// <summary>
        /// Machine 2's counterpart of ShakeCover, with no lid motion. The top band stops
        /// cornParticle5 and plays cornParticle6, the middle band stops cornParticle4 and plays
        /// cornParticle5, and band 1 plays cornParticle4. Below 0.15 it does nothing.
        /// </summary>
        private void Puff()
        {
            if (m_BakeProcess >= 0.6f && m_BakeProcess < 1)
            {
                if (cornParticle5)
                {
                    var ps = cornParticle5.GetComponentsInChildren<Particle2DSystem>();
                    foreach (var item in ps)
                    {
                        item.Stop(false);
                    }
                }


                if (cornParticle6)
                {
                    for (int i = 0; i < cornParticle6.transform.childCount; i++)
                    {
                        // In the top band each child is stopped before its sprite is changed, then
                        // reset and replayed.
                        cornParticle6.transform.GetChild(i).GetComponent<Particle2DSystem>().Stop(false);

                        switch (cornType)
                        {
                            case 0:
                                cornParticle6.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList3[0];
                                break;
                            case 1:
                                cornParticle6.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList3[0];
                                break;
                            case 2:
                                if (i < 4)
                                {
                                    cornParticle6.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList3[0];
                                }
                                else
                                {
                                    cornParticle6.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList3[1];
                                }
                                break;
                            case 3:
                                if (i < 4)
                                {
                                    cornParticle6.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList3[0];
                                }
                                else
                                {
                                    cornParticle6.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList3[1];
                                }
                                break;
                            case 4:
                                cornParticle6.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList3[i];
                                break;
                        }

                        cornParticle6.SetActive(true);
                        cornParticle6.transform.GetChild(i).GetComponent<Particle2DSystem>().ResetParticle();
                        cornParticle6.transform.GetChild(i).GetComponent<Particle2DSystem>().Play();
                    }
                }
            }
            else if (m_BakeProcess >= 0.3f)
            {
                if (cornParticle4)
                {
                    var ps = cornParticle4.GetComponentsInChildren<Particle2DSystem>();
                    foreach (var item in ps)
                    {
                        item.Stop(false);
                    }
                }

                // Middle band children take their sprites from texList2 and are reset before
                // playing.
                if (cornParticle5)
                {
                    for (int i = 0; i < cornParticle5.transform.childCount; i++)
                    {
                        switch (cornType)
                        {
                            case 0:
                                cornParticle5.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList2[0];
                                break;
                            case 1:
                                cornParticle5.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList2[0];
                                break;
                            case 2:
                                if (i < 4)
                                {
                                    cornParticle5.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList2[0];
                                }
                                else
                                {
                                    cornParticle5.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList2[1];
                                }
                                break;
                            case 3:
                                if (i < 4)
                                {
                                    cornParticle5.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList2[0];
                                }
                                else
                                {
                                    cornParticle5.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList2[1];
                                }
                                break;
                            case 4:
                                cornParticle5.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList2[i];
                                break;
                        }

                        cornParticle5.SetActive(true);
                        cornParticle5.transform.GetChild(i).GetComponent<Particle2DSystem>().ResetParticle();
                        cornParticle5.transform.GetChild(i).GetComponent<Particle2DSystem>().Play();
                    }
                }
            }
            else if (m_BakeProcess >= 0.15f)
            {
                // Band 1 children take their sprites from texList1 and are played without a reset.
                if (cornParticle4)
                {
                    for (int i = 0; i < cornParticle4.transform.childCount; i++)
                    {
                        switch (cornType)
                        {
                            case 0:
                                cornParticle4.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList1[0];
                                break;
                            case 1:
                                cornParticle4.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList1[0];
                                break;
                            case 2:
                                if (i < 4)
                                {
                                    cornParticle4.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList1[0];
                                }
                                else
                                {
                                    cornParticle4.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList1[1];
                                }
                                break;
                            case 3:
                                if (i < 4)
                                {
                                    cornParticle4.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList1[0];
                                }
                                else
                                {
                                    cornParticle4.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList1[1];
                                }
                                break;
                            case 4:
                                cornParticle4.transform.GetChild(i).GetComponent<Particle2DSystem>().configValues.sprite = texList1[i];
                                break;
                        }

                        cornParticle4.SetActive(true);
                        cornParticle4.transform.GetChild(i).GetComponent<Particle2DSystem>().Play();
                    }
                }
            }
        }

        /// <summary>
        /// Stops all three machine 2 particle groups and the puff loop. TurnOff2 calls it when the
        /// switch goes off, including the automatic switch-off at the end of the bake.
        /// </summary>
        private void StopPuff()
        {
            if (cornParticle4)
            {
                var ps = cornParticle4.GetComponentsInChildren<Particle2DSystem>();
                foreach (var item in ps)
                {
                    item.Stop(false);
                }
            }
            if (cornParticle5)
            {
                var ps = cornParticle5.GetComponentsInChildren<Particle2DSystem>();
                foreach (var item in ps)
                {
                    item.Stop(false);
                }
            }
            if (cornParticle6)
            {
                var ps = cornParticle6.GetComponentsInChildren<Particle2DSystem>();
                foreach (var item in ps)
                {
                    item.Stop(false);
                }
            }
            AudioManager.Instance.StopMusicByPath(SoundConfig.sound_popcorn_puff);
        }

        /// <summary>
        /// Sprites and their textures are destroyed and the lists cleared before leaving. Then
        /// cornType is passed on to the next step for the chosen machine.
        /// </summary>
        void nextButtonClick()
        {
            // Each texture is destroyed along with the sprite wrapping it, for all three lists.
            for (int i = 0; i < texList1.Count; i++)
            {
                Destroy(texList1[i].texture);
                Destroy(texList1[i]);
            }
            for (int i = 0; i < texList2.Count; i++)
            {
                Destroy(texList2[i].texture);
                Destroy(texList2[i]);
            }
            for (int i = 0; i < texList3.Count; i++)
            {
                Destroy(texList3[i].texture);
                Destroy(texList3[i]);
            }
            // The cleared lists leave no references to the destroyed sprites.
            texList1.Clear();
            texList2.Clear();
            texList3.Clear();

            // The next step is found by name among this object's siblings. Machine 1 hands
            // cornType to the "Step6" sibling and calls goStep(6). Machine 2 hands it to the
            // "Step8" sibling and calls goStep(7). Any other machineType does neither.
            if (machineType == 1)
            {
                transform.parent.Find("Step6").GetComponent<Step6>().cornType = cornType;
                goStep(6);
            }
            if (machineType == 2)
            {
                transform.parent.Find("Step8").GetComponent<Step8>().cornType = cornType;
                goStep(7);
            }
        }

    }
}
