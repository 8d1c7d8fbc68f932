/*
 * Runs a pouring step in which the ice bowl and the fruit bowl each tip their items into the
 * kettle when clicked. On enable, ResetItem chooses the item sprites from iceType and fruitType
 * and moves both bowls in. Each click handler builds one DOTween sequence that tilts the bowl,
 * throws the items at the kettle, and then slides the bowl off screen. The two finish flags are
 * shared, so the step ends only after both pours are done. The next button passes the choices to
 * Step9, puts the items back into their bowls and moves on.
 */
using UnityEngine;
using DG.Tweening;

namespace Module4_FrappuccinoScene
{
    public class Step7 : StepBase
    {
		public GameObject icebowl;
		public GameObject fruitbowl;
		public GameObject kettle;
		
		public GameObject icebowlPos;
		public GameObject fruitbowlPos;

		/// <summary>
		/// Chooses the fruit sprites in ResetItem, where only 2 and 3 set paths and any other value
		/// leaves the fruit's current URLs alone. It is copied to Step9 when the step is left.
		/// </summary>
		public int fruitType = 1;
		/// <summary>
		/// Appended to the ice sprite path, so iceType 2 gives ".../mode/ice2.png" for all four
		/// cubes. It is copied to Step9 when the step is left.
		/// </summary>
		public int iceType;

		/// <summary>
		/// Set by the first click on a bowl so that later clicks on it are ignored. They are
		/// cleared again in ResetItem.
		/// </summary>
		private bool m_isOnIceBowlPour;
		private bool m_isOnFruitBowlPour;

		/// <summary>
		/// Set by each pour's last callback; StepEnd runs only once both are true.
		/// </summary>
		private bool m_isPourIceFinish;
		private bool m_isPourFruitFinish;

		// Use this for initialization
		void Start ()
        {
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			// Paired with the unsubscribe in OnDisable so that re-enabling the step does not stack
			// a second handler.
			_nextButtonClick += nextButtonClick;

			ResetItem();
		}

		protected override void OnDisable()
		{
			_nextButtonClick -= nextButtonClick;
			base.OnDisable();
		}

		private void ResetItem()
		{
			if(icebowl)
			{
				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_tool_slide_in_and_out);
				
				// The action is a single field, so when both bowls exist the assignment in the
				// fruit-bowl block below replaces this one.
				_moveinEndAction = delegate() {
					GuideManager.Instance.ShowGuideTouch(icebowl.transform.position, true, 0f, true);
				};

				icebowl.transform.Find("ice1").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/mode/ice"+iceType+".png";
				icebowl.transform.Find("ice2").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/mode/ice"+iceType+".png";
				icebowl.transform.Find("ice3").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/mode/ice"+iceType+".png";
				icebowl.transform.Find("ice4").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/mode/ice"+iceType+".png";

				// The bowl is snapped to its anchor before Movein so that every entry starts from
				// the same spot.
				icebowl.transform.position = icebowlPos.transform.position;
				Movein(icebowl, 0.8f, 10f);
			}

			if(fruitbowl)
			{
				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_tool_slide_in_and_out);

				_moveinEndAction = delegate() {
					GuideManager.Instance.ShowGuideTouch(icebowl.transform.position, true, 0f, true);
				};

				if(fruitType==2)
				{
					fruitbowl.transform.Find("fruit1").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit2_4.png";
					fruitbowl.transform.Find("fruit2").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit2_4.png";
					fruitbowl.transform.Find("fruit3").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit2_4.png";
					fruitbowl.transform.Find("fruit4").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit2_4.png";
					fruitbowl.transform.Find("fruit5").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit2_4.png";
					fruitbowl.transform.Find("fruit6").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit2_4.png";
				}
				if(fruitType==3)
				{
					fruitbowl.transform.Find("fruit1").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit3_1.png";
					fruitbowl.transform.Find("fruit2").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit3_2.png";
					fruitbowl.transform.Find("fruit3").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit3_1.png";
					fruitbowl.transform.Find("fruit4").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit3_2.png";
					fruitbowl.transform.Find("fruit5").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit3_1.png";
					fruitbowl.transform.Find("fruit6").GetComponent<DynamicAsset>().url = "galvivex/4galaxy_frappuccino_cut/2/fruit3_2.png";
				}

				// Cleared so that both bowls accept a click again when the step is shown another
				// time.
				m_isOnIceBowlPour = false;
				m_isOnFruitBowlPour = false;

				m_isPourIceFinish = false;
				m_isPourFruitFinish = false;

				fruitbowl.transform.position = fruitbowlPos.transform.position;
				Movein(fruitbowl, 0.8f, 10f);
			}
		}

		/// <summary>
		/// Undoes the reparenting done by the pours. The pours move the items to the bowl's parent,
		/// and this method looks for them under this step's transform, so it relies on that parent
		/// being this object and on both bowls having been poured. Each item is put back on the
		/// bowl's matching posN marker.
		/// </summary>
		private void DisableReset()
		{
			this.transform.Find("ice1").SetParent(icebowl.transform);
			icebowl.transform.Find("ice1").position = icebowl.transform.Find("pos1").position;
			this.transform.Find("ice2").SetParent(icebowl.transform);
			icebowl.transform.Find("ice2").position = icebowl.transform.Find("pos2").position;
			this.transform.Find("ice3").SetParent(icebowl.transform);
			icebowl.transform.Find("ice3").position = icebowl.transform.Find("pos3").position;
			this.transform.Find("ice4").SetParent(icebowl.transform);
			icebowl.transform.Find("ice4").position = icebowl.transform.Find("pos4").position;


			this.transform.Find("fruit1").SetParent(fruitbowl.transform);
			fruitbowl.transform.Find("fruit1").position = fruitbowl.transform.Find("pos1").position;
			this.transform.Find("fruit2").SetParent(fruitbowl.transform);
			fruitbowl.transform.Find("fruit2").position = fruitbowl.transform.Find("pos2").position;
			this.transform.Find("fruit3").SetParent(fruitbowl.transform);
			fruitbowl.transform.Find("fruit3").position = fruitbowl.transform.Find("pos3").position;
			this.transform.Find("fruit4").SetParent(fruitbowl.transform);
			fruitbowl.transform.Find("fruit4").position = fruitbowl.transform.Find("pos4").position;
			this.transform.Find("fruit5").SetParent(fruitbowl.transform);
			fruitbowl.transform.Find("fruit5").position = fruitbowl.transform.Find("pos5").position;
			this.transform.Find("fruit6").SetParent(fruitbowl.transform);
			fruitbowl.transform.Find("fruit6").position = fruitbowl.transform.Find("pos6").position;
		}

		void Update ()
        {
        }

		public void OnIceBowlClick()
		{
			if( m_isOnIceBowlPour ) 
			{
				return;
			}

			// Timeline: a 3 s tilt; at 0.5 s the cubes are detached; at 3 s all cubes jump for 0.5
			// s; at 3.5 s the sound stops and a 0.5 s tilt back starts; a 0.5 s pause follows;
			// then a 0.8 s slide, with the finish callback at about 5.3 s.
			Sequence mySequence = DOTween.Sequence();

			m_isOnIceBowlPour = true;

			GuideManager.Instance.RemoveGuideTouch();
			
			mySequence.Append(icebowl.transform.DOLocalRotate(new Vector3(0,0,-90), 3.0f));
			// InsertCallback fires at an absolute 0.5 s, during the tilt. Reparenting the cubes
			// stops them from following the bowl's later rotation and slide.
			mySequence.InsertCallback( 0.5f , ()=>
			{
				AudioManager.Instance.PlayMusic(SoundConfig.Sound_ice_cubes_fall);
				
				icebowl.transform.Find("ice1").SetParent(icebowl.transform.parent);
				icebowl.transform.Find("ice2").SetParent(icebowl.transform.parent);
				icebowl.transform.Find("ice3").SetParent(icebowl.transform.parent);
				icebowl.transform.Find("ice4").SetParent(icebowl.transform.parent);
			});
			// Append puts these jumps after the tilt, and the Joins make all four run at the same
			// time. The Find calls, the kettle position and the random offsets are all evaluated
			// now, at click time, while the cubes are still children. Each cube lands 0.7 below
			// the kettle with an x offset between -0.8 and 0.4.
			mySequence.Append(icebowl.transform.Find("ice1").DOJump(kettle.transform.position+new Vector3(Random.Range(-0.8f,0.4f),-0.7f,0f), 1f, 1, 0.5f));
			mySequence.Join(icebowl.transform.Find("ice2").DOJump(kettle.transform.position+new Vector3(Random.Range(-0.8f,0.4f),-0.7f,0f), 1f, 1, 0.5f));
			mySequence.Join(icebowl.transform.Find("ice3").DOJump(kettle.transform.position+new Vector3(Random.Range(-0.8f,0.4f),-0.7f,0f), 1f, 1, 0.5f));
			mySequence.Join(icebowl.transform.Find("ice4").DOJump(kettle.transform.position+new Vector3(Random.Range(-0.8f,0.4f),-0.7f,0f), 1f, 1, 0.5f));
			mySequence.AppendCallback( ()=>
			{
				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_ice_cubes_fall);
			});

			mySequence.Append(icebowl.transform.DOLocalRotate(new Vector3(0,0,0), 0.5f));

			mySequence.AppendInterval(0.5f);
			// The target is read at click time, so a bowl at x = 2 slides to x = -8 with an InBack
			// ease.
			mySequence.Append(icebowl.transform.DOMoveX(icebowl.transform.position.x-10f, 0.8f).SetEase(Ease.InBack));
			mySequence.AppendCallback(()=>
			{
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_talented);
				icebowl.SetActive(false);

				// Whichever pour finishes second is the one that calls StepEnd.
				m_isPourIceFinish = true;
				if(m_isPourIceFinish && m_isPourFruitFinish)
				{
					StepEnd();
				}
			});

		}

		public void OnFruitBowlClick()
		{
			if( m_isOnFruitBowlPour ) 
			{
				return;
			}

			Sequence mySequence = DOTween.Sequence();

			m_isOnFruitBowlPour = true;

			GuideManager.Instance.RemoveGuideTouch();
			
			// Works like the ice pour, but it tilts to +90, moves six pieces, plays different
			// sounds and slides to the right.
			mySequence.Append(fruitbowl.transform.DOLocalRotate(new Vector3(0,0,90), 3.0f));
			mySequence.InsertCallback( 0.5f , ()=>
			{
				AudioManager.Instance.PlayMusic(SoundConfig.Sound_bread_fall);
				
				fruitbowl.transform.Find("fruit1").SetParent(fruitbowl.transform.parent);
				fruitbowl.transform.Find("fruit2").SetParent(fruitbowl.transform.parent);
				fruitbowl.transform.Find("fruit3").SetParent(fruitbowl.transform.parent);
				fruitbowl.transform.Find("fruit4").SetParent(fruitbowl.transform.parent);
				fruitbowl.transform.Find("fruit5").SetParent(fruitbowl.transform.parent);
				fruitbowl.transform.Find("fruit6").SetParent(fruitbowl.transform.parent);
			});
			mySequence.Append(fruitbowl.transform.Find("fruit1").DOJump(kettle.transform.position+new Vector3(Random.Range(-0.8f,0.4f),-0.7f,0f), 1f, 1, 0.5f));
			mySequence.Join(fruitbowl.transform.Find("fruit2").DOJump(kettle.transform.position+new Vector3(Random.Range(-0.8f,0.4f),-0.7f,0f), 1f, 1, 0.5f));
			mySequence.Join(fruitbowl.transform.Find("fruit3").DOJump(kettle.transform.position+new Vector3(Random.Range(-0.8f,0.4f),-0.7f,0f), 1f, 1, 0.5f));
			mySequence.Join(fruitbowl.transform.Find("fruit4").DOJump(kettle.transform.position+new Vector3(Random.Range(-0.8f,0.4f),-0.7f,0f), 1f, 1, 0.5f));
			mySequence.Join(fruitbowl.transform.Find("fruit5").DOJump(kettle.transform.position+new Vector3(Random.Range(-0.8f,0.4f),-0.7f,0f), 1f, 1, 0.5f));
			mySequence.Join(fruitbowl.transform.Find("fruit6").DOJump(kettle.transform.position+new Vector3(Random.Range(-0.8f,0.4f),-0.7f,0f), 1f, 1, 0.5f));
			mySequence.AppendCallback( ()=>
			{
				AudioManager.Instance.StopMusicByPath(SoundConfig.Sound_bread_fall);
			});

			mySequence.Append(fruitbowl.transform.DOLocalRotate(new Vector3(0,0,0), 0.5f));

			mySequence.AppendInterval(0.5f);
			mySequence.Append(fruitbowl.transform.DOMoveX(fruitbowl.transform.position.x+10f, 0.8f).SetEase(Ease.InBack));
			mySequence.AppendCallback(()=>
			{
				AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_nice);
				fruitbowl.SetActive(false);

				m_isPourFruitFinish = true;
				if(m_isPourIceFinish && m_isPourFruitFinish)
				{
					StepEnd();
				}
			});
		}

		private void nextButtonClick()
		{
			// Step9 receives the choices before this step is left. DisableReset refills the bowls
			// so they are full if this step is shown again.
			transform.parent.Find("Step9").GetComponent<Step9>().fruitType = fruitType;
			transform.parent.Find("Step9").GetComponent<Step9>().iceType = iceType;
			DisableReset();
			goStep(8);
		}		
	}
}
