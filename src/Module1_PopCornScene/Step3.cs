/*
 * Runs the machine-choice step: two machines slide in from opposite sides and two voice prompts
 * play. Tapping a machine shows its check mark, plays a reply and makes the machine jump. The
 * first completed jump ends the step, and the next button passes the chosen machine (1 or 2) to
 * Step4.
 */
using UnityEngine;
using DG.Tweening;

namespace Module1_PopCornScene
{
	public class Step3 :  StepBase
	{
		public GameObject machine1;
		public GameObject machine2;
		public GameObject right1;
		public GameObject right2;
		/// <summary>
		/// Stays 0 until a machine is tapped; set to 1 for machine1 and 2 for machine2.
		/// </summary>
		private int m_selectMachine = 0;
		/// <summary>
		/// Set while a jump is playing so that taps during the animation are ignored.
		/// </summary>
		private bool m_isTouchMachine = false;
		/// <summary>
		/// Switches the reply between two voice lines: the first tap plays one line, the next tap
		/// plays the other and resets the count.
		/// </summary>
		private int ClickCount = 0;
		
		// Use this for initialization
		void Start ()
		{
			Movein (machine1, 0.8f, -10f);
			Movein (machine2, 0.8f, 10f);
			_nextButtonClick += nextButtonClick;
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_classic_or_air, 1f, 0f);
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_which_one_do_you_prefer, 1f, 3.5f);
		}

		// Update is called once per frame
		void Update ()
		{
		
		}
		
		private GameObject m_prevGo;
		private bool m_isNextReady = false;
		public void OnTouchMachine (GameObject go) {
			if (go == null) 
			{
				return;
			}
			// Tapping the already selected machine again does nothing.
			if (go != null && go == m_prevGo) 
			{
				return;
			}
			if (m_isTouchMachine) 
			{
				return;
			}
			m_isTouchMachine = true;
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_hit, 1f, 0f);
			if (ClickCount >= 1) 
			{
				ClickCount = 0;
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_Em_I_konw_what_I_want, 1f, 0f);
			}
			else
			{
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_great_choice, 1f, 0f);
				ClickCount++;
			}
			if (go == machine1)
			{
				right2.SetActive (false);
				right1.SetActive (true);
				m_prevGo = go;
				m_selectMachine = 1;
				go.transform.DOJump(go.transform.position, 0.3f, 2, 1f).OnComplete(
					() => {
						// Only the first completed jump calls StepEnd; later switches between
						// machines only change the selection.
						if (!m_isNextReady)
						{
							m_isNextReady = true;
							StepEnd ();
						}
						m_isTouchMachine = false;
				});
			}
			else if (go == machine2)
			{
				right1.SetActive (false);
				right2.SetActive (true);
				m_prevGo = go;
				m_selectMachine = 2;
				go.transform.DOJump(go.transform.position, 0.3f, 2, 1f).OnComplete(
					() => {
						if (!m_isNextReady)
						{
							m_isNextReady = true;
							StepEnd ();
						}
						m_isTouchMachine = false;
					});
			}
		}
		void nextButtonClick ()
		{
			transform.parent.Find ("Step4").GetComponent<Step4> ().machineType = m_selectMachine;
			goStep (4);
		}
	}
}
