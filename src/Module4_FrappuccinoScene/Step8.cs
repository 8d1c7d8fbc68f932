/*
 * Lets the player pick one of two machines, slides both in and marks the chosen one. Touches are
 * ignored while a bounce is still playing or when the machine is already selected. The first
 * finished bounce calls StepEnd once, and the player may switch machines afterwards. The next
 * button hands the choice to Step9.
 */
using UnityEngine;
using DG.Tweening;

namespace Module4_FrappuccinoScene
{
    public class Step8 : StepBase
    {
		public GameObject machine1;
		public GameObject right1;
		public GameObject machine2;
		public GameObject right2;

		/// <summary>
		/// 0 until a machine is touched, then 1 or 2.
		/// </summary>
		private int m_selectMachine;

		private GameObject m_prevGo;

		private bool m_isTouchMachine;
		private bool m_isNextReady;

		// Use this for initialization
		void Start ()
        {
		}
		
		// Update is called once per frame
		void Update ()
        {
        }

		protected override void OnEnable()
		{
			base.OnEnable();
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
			m_selectMachine = 0;
			m_prevGo = null;

			m_isTouchMachine = false;
			m_isNextReady = false;

			right1.SetActive(false);
			right2.SetActive(false);

			AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_try_automatic_mixer_to_mix_your_food_even_quicker);

			Movein(machine1, 0.8f, -10f);
			Movein(machine2, 0.8f, 10f);
		}

		public void OnTouchMachine(GameObject go)
		{
			if( go==null )
			{
				return;
			}

			// A touch on the machine that is already selected is ignored, so its sound and bounce
			// do not replay.
			if( go != null && go == m_prevGo )
			{
				return;
			}

			// Blocks a touch until the current bounce has completed.
			if( m_isTouchMachine )
			{
				return;
			}

			m_isTouchMachine = true;

			AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
			AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_great_choice);

			if( go == machine1 )
			{
				right2.SetActive(false);
				right1.SetActive(true);
				m_prevGo = go;
				m_selectMachine = 1;
				// Jumping to its own position bounces the machine in place twice, 0.3 high over 1
				// s. m_isNextReady makes sure StepEnd runs only for the first selection.
				go.transform.DOJump(go.transform.position, 0.3f, 2, 1f).OnComplete(()=>{
					if( !m_isNextReady )
					{
						m_isNextReady = true;
						StepEnd();
					}
					m_isTouchMachine = false;
				});
			}
			else if( go == machine2 )
			{
				right1.SetActive(false);
				right2.SetActive(true);
				m_prevGo = go;
				m_selectMachine = 2;
				go.transform.DOJump(go.transform.position, 0.3f, 2, 1f).OnComplete(()=>{
					if( !m_isNextReady )
					{
						m_isNextReady = true;
						StepEnd();
					}
					m_isTouchMachine = false;
				});
			}
		}

		private void nextButtonClick()
		{
			// Passes 0, 1 or 2 to Step9 before switching.
			transform.parent.Find("Step9").GetComponent<Step9>().selectMachine = m_selectMachine;
			goStep(9);
		}
	}
}
