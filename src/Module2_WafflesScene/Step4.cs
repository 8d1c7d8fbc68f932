/*
 * Drives a mixing step in which the player chooses one of two draggable blenders and works it over
 * a bowl until a progress slider fills. Start wires the drag, hover and hover-out events from the
 * blenders and the bowl into this class and slides the tools in. The first bowl hover from a
 * blender locks in that blender, sets the slider duration and moves the other one out. Later
 * hovers advance the mix stages, while Update adds time only while the shared m_isOnBlenderMix
 * flag is set. Ending a drag or hovering out clears that flag, and a hover seen at full progress
 * runs StepEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Module2_WafflesScene
{
	public class Step4 : StepBase
	{
		
		public GameObject bg;
		public GameObject bowl;
		public GameObject normalBlender;
		public GameObject elecBlender;
		public GameObject progressSlider;

		public GameObject m_normalshadow;
		public GameObject m_elecshadow;

		
		/// <summary>
		/// Particle child of each blender. m_particle points at one of them once a blender is
		/// chosen, and BlenderProgress uses it without a null check because m_isOnBlenderMix cannot
		/// become true before that choice.
		/// </summary>
		GameObject m_normalparticle;	
		GameObject m_elecparticle;
		GameObject m_particle;
		GameObject m_mixer;
		GameObject m_sliderStar1;
		GameObject m_sliderStar2;
		GameObject m_sliderStar3;
		/// <summary>
		/// Latest food sprite returned by Container.AddFood; BlenderProgress mirrors it on the x
		/// axis to suggest stirring.
		/// </summary>
		GameObject m_mixFood;

		bool m_isShowShadow = true;

		/// <summary>
		/// Set once full progress is seen; both mix methods and BlenderProgress then return early,
		/// so StepEnd is reached from the mix methods only once.
		/// </summary>
		bool m_isBlenderFinish = false;
		bool m_isOnBlenderMix = false;
		/// <summary>
		/// False until the first hover from either blender; that first hover only sets up the
		/// chosen blender and does not start mixing.
		/// </summary>
		bool m_isBlenderTrigger = false;
		/// <summary>
		/// One flag per stage, at progress 0, 0.25, 0.5 and 0.75, so that each stage's food sprite,
		/// star and sound fire once.
		/// </summary>
		bool m_isBlenderStep0 = false;
		bool m_isBlenderStep1 = false;
		bool m_isBlenderStep2 = false;
		bool m_isBlenderStep3 = false;
		bool m_isMixing = false;

		/// <summary>
		/// Seconds of active mixing needed to fill the slider. The first hover replaces it with
		/// m_NormalTime or m_ElecTime, but only when a Slider is present; otherwise 10 stays.
		/// </summary>
		float m_BlenderTotalTime = 10f;
		float m_NormalTime = 8f;
		float m_ElecTime = 12f;
		float m_BlenderProcess = 0;
		float m_BlenderTimer = 0;

		float m_mixPicTimer = 0;
		float m_mixPicTotalTime = 0.2f;

		/// <summary>
		/// Last trigger position at which the hand blender counted as stirring; it starts at the
		/// origin, so the first check compares against (0,0,0).
		/// </summary>
		Vector3 m_normalBlenderPos = Vector3.zero;

		string m_Blender1SpriteStr = "galvivex/2Waffle_Pops/2-6/blender/normalblender.png";
		string m_Blender1BowlSpriteStr = "galvivex/2Waffle_Pops/2-6/blender/normalblender_bowl.png";
		string m_ElecBlenderSpriteStr = "galvivex/2Waffle_Pops/2-6/blender/mixer1.png";
		/// <summary>
		/// Base path for the electric mixer's frame list passed to AnimationHelp.SetAnimationList,
		/// not a single sprite.
		/// </summary>
		string m_ElecBlenderBowlSpriteStrList = "galvivex/2Waffle_Pops/2-6/blender/mixerbowl";

		void Start()
		{
			if (normalBlender)
			{
				// Both blenders share the same three drag handlers, which branch on the GameObject
				// name, so the scene objects must be named NormalBlender and ElecBlender.
				normalBlender.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
				normalBlender.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				normalBlender.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

				// Hover-out comes from MixLogic on each blender, while hover-in comes from
				// PourLogic on the bowl.
				normalBlender.GetComponent<MixLogic>().OnHoverOutEvent += OnBowlHoverOut ;
				m_normalparticle = normalBlender.transform.Find ("CreamBit").gameObject ;
			}
			if (elecBlender)
			{
				elecBlender.GetComponent<MySpriteDrag>().OnBeginDragAction += OnBeginDragActionFood;
				elecBlender.GetComponent<MySpriteDrag>().OnEndDragAction += OnEndDragActionFood;
				elecBlender.GetComponent<MySpriteDrag>().OnTweenBackAction += OnTweenBackActionFood;

				elecBlender.GetComponent<MixLogic>().OnHoverOutEvent += OnBowlHoverOut ;
				m_mixer = elecBlender.transform.Find ("mixer").gameObject;
				m_elecparticle = elecBlender.transform.Find ("CreamBit").gameObject ;
			}
		
			if (progressSlider != null && progressSlider.GetComponent<Slider>())
			{
				m_sliderStar1 = progressSlider.transform.Find ("Star1").gameObject ;
				m_sliderStar2 = progressSlider.transform.Find ("Star2").gameObject ;
				m_sliderStar3 = progressSlider.transform.Find ("Star3").gameObject ;

				m_sliderStar1.SetActive (false);
				m_sliderStar2.SetActive (false);
				m_sliderStar3.SetActive (false);
			
				progressSlider.GetComponent<Slider> ().normalizedValue = 0 ;
			}
			if (bowl)
			{
				bowl.GetComponent<PourLogic> ().OnHoverEvent += OnBowlHover ;
				bowl.transform.DOMoveX (0, 0.8f);
			}
			_nextButtonClick += new System.Action (nextButtonClick);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out, 1f, 0f, true);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_try_automatic_mixer_to_mix_your_food_even_quicker, 1, 0, true);
			// Runs after the move-in tween and shows a guide moving from the hand blender to the
			// bowl.
			_moveinEndAction = () => {
				//提醒第一次使用料理机
				GuideManager.Instance.ShowGuideMove(normalBlender.transform.position ,bowl.transform.position ,true ,0);

			};
			// Both blenders and their shadows move in together; the player picks one by hovering
			// it over the bowl first.
			Movein (normalBlender, 0.8f, 10);
			Movein (m_normalshadow, 0.8f, 10);
			Movein (elecBlender, 0.8f, 10);
			Movein (m_elecshadow, 0.8f, 10);
			bowl.SetActive (true);
		}

		// Update is called once per frame
		void Update()
		{
			BlenderProgress();
		}

		/// <summary>
		/// Dropping a blender stops mixing: the hand blender goes back to its plain sprite, the
		/// electric one stops its animation, and the loop sound stops, so progress freezes until
		/// the next counted hover.
		/// </summary>
		protected override void OnEndDragActionFood(MySpriteDrag spriteDrag)
		{
			base.OnEndDragActionFood(spriteDrag); 
			switch (spriteDrag.gameObject.name)
			{
				case "NormalBlender":
				m_isOnBlenderMix = false;
					if (!string.IsNullOrEmpty(m_Blender1SpriteStr))
					{
						normalBlender.GetComponent<DynamicAsset>().url = m_Blender1SpriteStr;
					}
				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
					break;
				case "ElecBlender":					
				m_isOnBlenderMix = false;
					m_mixer.GetComponent<AnimationHelp>().StopAnimation(true) ;
					m_mixer.GetComponent<DynamicAsset>().url = m_ElecBlenderSpriteStr;
					m_isMixing = false;
					AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// The picked-up blender's shadow is passed to ShadowFade with true while it is dragged; it
		/// gets false when the blender tweens back.
		/// </summary>
		protected override void OnBeginDragActionFood(MySpriteDrag spriteDrag)
		{
			base.OnBeginDragActionFood(spriteDrag);
			switch (spriteDrag.gameObject.name)
			{
				case "NormalBlender":
					if(m_isShowShadow)
					{
						ShadowFade(m_normalshadow, true);
					}
					break;
				case "ElecBlender":
					if(m_isShowShadow)
					{
						ShadowFade(m_elecshadow, true);
					}
					break;
				default:
					break;
			}
		}

		protected override void OnTweenBackActionFood(MySpriteDrag spriteDrag)
		{
			base.OnTweenBackActionFood(spriteDrag);
			switch (spriteDrag.gameObject.name)
			{
				case "NormalBlender":
					ShadowFade(m_normalshadow, false);
					break;
				case "ElecBlender":
					if(m_isShowShadow)
					{
						ShadowFade(m_elecshadow, false);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Progress is the active mixing time divided by m_BlenderTotalTime, capped at 1. With the
		/// hand blender (8 s), 2 s of mixing gives 0.25 and 4 s gives 0.5. Time adds up only while
		/// m_isOnBlenderMix is true, and completion is detected later in the mix methods, not here.
		/// </summary>
		void BlenderProgress()
		{
			if (m_isBlenderFinish) {
				return;
			}
			if (m_isOnBlenderMix) {
				m_BlenderProcess = m_BlenderTimer / m_BlenderTotalTime >= 1 ? 1 : m_BlenderTimer / m_BlenderTotalTime;

				if (progressSlider != null && progressSlider.GetComponent<Slider> ()) {
					progressSlider.GetComponent<Slider> ().normalizedValue = m_BlenderProcess;
				}
				// Every 0.2 s of mixing the food sprite is mirrored and the particles play once,
				// giving a stirring effect.
				if (m_mixPicTimer >= m_mixPicTotalTime) {
					m_mixPicTimer = 0;
					if (m_mixFood != null) {
						m_mixFood.transform.localScale = new Vector3 (-m_mixFood.transform.localScale.x, m_mixFood.transform.localScale.y, m_mixFood.transform.localScale.z);
					}
					m_particle.GetComponent<Particle2DSystem> ().Play ();
				}
				m_mixPicTimer += Time.deltaTime;
				m_BlenderTimer += Time.deltaTime;
			}
		}

		/// <summary>
		/// Same reset as dropping the hand blender, used when it leaves the bowl while still held.
		/// </summary>
		void NormalBlenderHoverOut()
		{
			if (!string.IsNullOrEmpty(m_Blender1SpriteStr))
			{
				normalBlender.GetComponent<DynamicAsset>().url = m_Blender1SpriteStr;
			}
			m_isOnBlenderMix = false;
			AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
		}

		void ElecBlenderHoverOut()
		{
			m_mixer.GetComponent<AnimationHelp>().StopAnimation(true) ;
			m_mixer.GetComponent<DynamicAsset>().url = m_ElecBlenderSpriteStr;
			m_isMixing = false;
			m_isOnBlenderMix = false;
			AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
		}

		/// <summary>
		/// Bowl hover events are dispatched by the hovering object's name; any other object is
		/// ignored.
		/// </summary>
		void OnBowlHover(GameObject go)
		{
			switch (go.name) {
			case "NormalBlender":
				NormalBlenderMix ();
				break;
			case "ElecBlender":
				ElecBlenderMix ();
				break;
			default:
				break;
			}
		}

		void OnBowlHoverOut(GameObject go)
		{
			switch (go.name) {
			case "NormalBlender":
				NormalBlenderHoverOut ();
				break;
			case "ElecBlender":
				ElecBlenderHoverOut ();
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Hover handler for the hand blender. The first call selects it. Later calls count as
		/// stirring only if its trigger child has moved at least 0.5 units since the last counted
		/// position, so holding it still over the bowl stops progress.
		/// </summary>
		void NormalBlenderMix()
		{
			if (m_isBlenderFinish) {
				return;
			}
			// Too little movement clears m_isOnBlenderMix, which pauses the timer in
			// BlenderProgress without resetting it.
			if(Vector3.Distance(m_normalBlenderPos, normalBlender.transform.Find("trigger").position) < 0.5f)
			{
				m_isOnBlenderMix = false;
				return;
			}

			m_normalBlenderPos = normalBlender.transform.Find("trigger").position;

			Sequence mySequence = DOTween.Sequence();
			// First hover: choose this blender, use an 8 s duration and this blender's particles,
			// and call Moveout on the electric blender and its shadow. m_isOnBlenderMix stays
			// false here.
			if (m_isBlenderTrigger == false) 
			{
				m_isBlenderTrigger = true;
				if (progressSlider != null && progressSlider.GetComponent<Slider> ()) {
					progressSlider.GetComponent<Slider> ().value = 0;
					progressSlider.SetActive (true);
					m_BlenderTotalTime = m_NormalTime;
				}
				if (elecBlender) {
					Moveout (elecBlender, 0.8f, true, -10);
					Moveout (m_elecshadow, 0.8f, true, -10);
				}
				m_particle = m_normalparticle;

			}else
			{
				if (!string.IsNullOrEmpty (m_Blender1BowlSpriteStr)) {
					normalBlender.GetComponent<DynamicAsset> ().url = m_Blender1BowlSpriteStr;
				}
				AudioManager.Instance.PlayMusic(SoundConfig.Sound_liquid_mix,1,true,false,true);
				// Completion is checked before the stage updates, so a hover after progress
				// reaches 1 ends the step instead of adding food sprites.
				if (m_BlenderProcess >= 1) 
				{
					AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_ding, 1, 0, true);
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_well_done, 1, 0, true) ;
					m_isBlenderFinish = true;
					StepEnd();
					return;
				}
				// Stages are checked from highest to lowest, each behind its own flag. Each one
				// pours the bowl, adds the next food sprite at (0, -0.2) and keeps it in m_mixFood
				// for mirroring. Stage 0 fires on the first counted hover because progress is
				// never negative.
				if (m_BlenderProcess >= 0.75f && !m_isBlenderStep3) {
					if (m_sliderStar3 != null) 
					{
						AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_magic_effect, 1, 0, true);
						m_sliderStar3.SetActive (true);
					}
					string foodSpriteStr = "galvivex/2Waffle_Pops/2-6/mix6.png";
					Vector2 localPos = new Vector2 (0, -0.2f);
					bowl.GetComponent<Container> ().PourFood (true, 0.5f);
					m_mixFood = bowl.GetComponent<Container> ().AddFood (foodSpriteStr, null, true, false, 0.1f, localPos);
					m_isBlenderStep3 = true;
				}
				if (m_BlenderProcess >= 0.5f && !m_isBlenderStep2) {
					if (m_sliderStar2 != null) 
					{
						AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_magic_effect, 1, 0, true);
						m_sliderStar2.SetActive (true);
					}
					string foodSpriteStr = "galvivex/2Waffle_Pops/2-6/mix4.png";
					Vector2 localPos = new Vector2 (0, -0.2f);
					bowl.GetComponent<Container> ().PourFood (true, 0.5f );
					m_mixFood = bowl.GetComponent<Container> ().AddFood (foodSpriteStr, null, true, false, 0.1f, localPos);
					// Only the halfway stage adds the spoken prompt to keep stirring.
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_keep_stirring_until_its_nice_and_smooth, 1, 0, true);
					m_isBlenderStep2 = true;
				}
				if (m_BlenderProcess >= 0.25f && !m_isBlenderStep1) {
					if (m_sliderStar1 != null) 
					{
						AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_magic_effect, 1, 0, true);
						m_sliderStar1.SetActive (true);
					}
					string foodSpriteStr = "galvivex/2Waffle_Pops/2-6/mix2.png";
					Vector2 localPos = new Vector2 (0, -0.2f);
					bowl.GetComponent<Container> ().PourFood (true, 0.5f );
					m_mixFood = bowl.GetComponent<Container> ().AddFood (foodSpriteStr, null, true, false, 0.1f, localPos);
					m_isBlenderStep1 = true;
				}
				if (m_BlenderProcess >= 0 && !m_isBlenderStep0) {
					string foodSpriteStr = "galvivex/2Waffle_Pops/2-6/mix1.png";
					Vector2 localPos = new Vector2 (0, -0.2f);
					bowl.GetComponent<Container> ().PourFood (true, 0.5f);
					m_mixFood = bowl.GetComponent<Container> ().AddFood (foodSpriteStr, null, true, false, 0.1f, localPos);
					m_isBlenderStep0 = true;
				}
				// Turns on time accumulation in BlenderProgress until a drop, a hover-out or too
				// small a move clears it.
				m_isOnBlenderMix = true;
			}
		}

		/// <summary>
		/// Hover handler for the electric blender. Unlike the hand blender it needs no movement, so
		/// holding it over the bowl keeps progress running. Its first call sets a 12 s duration and
		/// moves the hand blender out.
		/// </summary>
		void ElecBlenderMix()
		{
			if (m_isBlenderFinish) {
				return;
			}
			Sequence mySequence = DOTween.Sequence();
			if (m_isBlenderTrigger == false) 
			{
				m_isBlenderTrigger = true;
				if (progressSlider != null && progressSlider.GetComponent<Slider> ()) {
					progressSlider.GetComponent<Slider> ().value = 0;
					progressSlider.SetActive (true);
					m_BlenderTotalTime = m_ElecTime;
				}
			
				if (normalBlender) {
					Moveout (normalBlender, 0.8f, true, -10);
					Moveout (m_normalshadow, 0.8f, true, -10);
				}
				m_particle = m_elecparticle;
			}else
			{
				// m_isMixing stops the frame animation from restarting on every hover; dropping
				// the blender and hovering out clear it.
				if (m_isMixing == false) {
					m_isMixing = true;
					m_mixer.GetComponent<AnimationHelp>().SetAnimationList(m_ElecBlenderBowlSpriteStrList, 1, 3, true);
					m_mixer.GetComponent<AnimationHelp>().PlayAnimation() ;
				}
				AudioManager.Instance.PlayMusic(SoundConfig.Sound_liquid_mix,1,true,false,true);
				if (m_BlenderProcess >= 1) 
				{
					AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_liquid_mix);
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_ding, 1, 0, true);
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_well_done, 1, 0, true) ;
					m_isBlenderFinish = true;
					StepEnd();
					return;
				}
				if (m_BlenderProcess >= 0.75f && !m_isBlenderStep3) {
					if (m_sliderStar3 != null) {
						AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_magic_effect, 1, 0, true);
						m_sliderStar3.SetActive (true);
					}
					string foodSpriteStr = "galvivex/2Waffle_Pops/2-6/mix6.png";
					Vector2 localPos = new Vector2 (0, -0.2f);
					bowl.GetComponent<Container> ().PourFood (true, 0.5f );
					m_mixFood = bowl.GetComponent<Container> ().AddFood (foodSpriteStr, null, true, false, 0.1f, localPos);
					m_isBlenderStep3 = true;
				}
				if (m_BlenderProcess >= 0.5f && !m_isBlenderStep2) {
					if (m_sliderStar2 != null) {
						AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_magic_effect, 1, 0, true);
						m_sliderStar2.SetActive (true);
					}
					string foodSpriteStr = "galvivex/2Waffle_Pops/2-6/mix4.png";
					Vector2 localPos = new Vector2 (0, -0.2f);
					bowl.GetComponent<Container> ().PourFood (true, 0.5f );
					m_mixFood = bowl.GetComponent<Container> ().AddFood (foodSpriteStr, null, true, false, 0.1f, localPos);
					AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_keep_stirring_until_its_nice_and_smooth, 1, 0, true);
					m_isBlenderStep2 = true;
				}
				if (m_BlenderProcess >= 0.25f && !m_isBlenderStep1) {
					if (m_sliderStar1 != null) {
						AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_magic_effect, 1, 0, true);
						m_sliderStar1.SetActive (true);
					}
					string foodSpriteStr = "galvivex/2Waffle_Pops/2-6/mix2.png";
					Vector2 localPos = new Vector2 (0, -0.2f);
					bowl.GetComponent<Container> ().PourFood (true, 0.5f );
					m_mixFood = bowl.GetComponent<Container> ().AddFood (foodSpriteStr, null, true, false, 0.1f, localPos);
					m_isBlenderStep1 = true;
				}
				if (m_BlenderProcess >= 0 && !m_isBlenderStep0) {
					string foodSpriteStr = "galvivex/2Waffle_Pops/2-6/mix1.png";
					Vector2 localPos = new Vector2 (0, -0.2f);
					bowl.GetComponent<Container> ().PourFood (true, 0.5f);
					m_mixFood = bowl.GetComponent<Container> ().AddFood (foodSpriteStr, null, true, false, 0.1f, localPos);
					m_isBlenderStep0 = true;
				}
				m_isOnBlenderMix = true;
			}
		}

		/// <summary>
		/// Hides the slider, resets sprites, disables dragging and destroys the shadows. Each
		/// blender still referenced then slides to x = 10, and the tween's completion destroys it
		/// and calls the base StepEnd.
		/// </summary>
		protected override void StepEnd()
		{
			if (progressSlider) {
				progressSlider.SetActive (false);
			}
			if (normalBlender != null) 
			{
				if (!string.IsNullOrEmpty(m_Blender1SpriteStr))
				{
					normalBlender.GetComponent<DynamicAsset>().url = m_Blender1SpriteStr;  
				}
				normalBlender.GetComponent<MySpriteDrag> ().enabled = false;
				Destroy (m_normalshadow);
				normalBlender.transform.DOMoveX (10, 0.8f).SetEase(Ease.InOutBack). OnComplete(() => {
					Destroy(normalBlender);
					base.StepEnd();
				});
			}
			if (elecBlender != null) 
			{
				m_mixer.GetComponent<AnimationHelp>().StopAnimation(true);
				m_mixer.GetComponent<DynamicAsset>().url = m_ElecBlenderSpriteStr;
				m_isMixing = false;
				elecBlender.GetComponent<MySpriteDrag> ().enabled = false;
				Destroy (m_elecshadow);
				elecBlender.transform.DOMoveX (10, 0.8f).SetEase(Ease.InOutBack). OnComplete(() => {
					Destroy(elecBlender);
					base.StepEnd();
				});
			}
		}

		private void nextButtonClick()
		{
      goStep(5);
		}
	}
}
