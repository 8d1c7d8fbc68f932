/*
 * Runs the popcorn-kernel tapping step: three kernel groups are shown one after another, and each
 * tapped kernel drops into the bowl while a piano note plays. Start points every kernel child's
 * DynamicAsset at an image path built from cornType and hooks its SpriteSlider touch to
 * OnCornTouch. Only corn1 is moved in at first. Each group's kernel count is raised when a drop
 * tween finishes; reaching totalKernel moves that group out and the next one in. After the third
 * group the step ends, and the next button hands cornType on to Step4.
 */
using UnityEngine;
using DG.Tweening;

namespace Module1_PopCornScene
{
	public class Step2 : StepBase
	{
		public GameObject corn1, corn2, corn3;
		public GameObject bowl;
		public GameObject pos1, pos2, pos3;
		private int corn1Count = 0;
		private int corn2Count = 0;
		private int corn3Count = 0;
		private bool m_corn1Finish = false;
		private bool m_corn2Finish = false;
		private bool m_corn3Finish = false;
		/// <summary>
		/// 玉米类型 selects the image folder in the asset URL; it must be set before Start runs,
		/// because the URLs are built only once there.
		/// </summary>
		public int cornType = -1; //玉米类型，walk，car，plane 0，1，2
		private float m_lastTime = 0f;
		/// <summary>
		/// Landed kernels a group needs before it counts as finished, for each of the three groups.
		/// </summary>
		private int totalKernel = 35;
		/// <summary>
		/// Current piano note, kept within 1..8; m_Ascending (+1 or -1) is the step direction and
		/// flips at either end.
		/// </summary>
		private int m_musicScale = 1;
		private int m_Ascending = 1;

		// Use this for initialization
		void Start ()
		{
			if (corn1)
			{
				for (int i = 0; i < corn1.transform.childCount; i++) 
				{
					GameObject go = corn1.transform.GetChild (i).gameObject;
					go.GetComponent<DynamicAsset> ().url = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/3/" + cornType.ToString () + "/" + go.name + ".png";
					go.GetComponent<SpriteSlider> ().onDown.AddListener (delegate() {
						OnCornTouch (go);
					});
				}
				// Only corn1 is moved in here, with a touch guide once it arrives; corn2 and corn3
				// are wired up now but only moved in from the completion callbacks in OnCornTouch.
				_moveinEndAction = delegate {
					GuideManager.Instance.ShowGuideTouch(corn1.transform.position, true, 0f, true, null, Vector3.zero);
				};
				Movein (corn1, 0.8f, -10f);
			}
			if (corn2)
			{
				for (int i = 0; i < corn2.transform.childCount; i++) 
				{
					GameObject go = corn2.transform.GetChild (i).gameObject;
                    go.GetComponent<DynamicAsset> ().url = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/3/" + cornType.ToString () + "/" + go.name + ".png";
					go.GetComponent<SpriteSlider> ().onDown.AddListener (delegate() {
						OnCornTouch (go);
					});
				}
			}
			if (corn3)
			{
				for (int i = 0; i < corn3.transform.childCount; i++) 
				{
					GameObject go = corn3.transform.GetChild (i).gameObject;
                    go.GetComponent<DynamicAsset> ().url = AppConfigs.Product_Name + "/1Rainbow_Popcorn_cut/3/" + cornType.ToString () + "/" + go.name + ".png";
					go.GetComponent<SpriteSlider> ().onDown.AddListener (delegate() {
						OnCornTouch (go);
					});
				}
			}
			_nextButtonClick += nextButtonClick;
		}
		void Update ()
		{
		}
		void OnCornTouch (GameObject go) {
			Debug.Log ("点击了玉米！！");
			// Disabling the slider means each kernel triggers this handler at most once.
			go.transform.GetComponent<SpriteSlider>().enabled = false;
			go.transform.SetParent (bowl.transform.Find ("niblet"));
			go.GetComponent<SpriteRenderer> ().sortingOrder = 40;

			GuideManager.Instance.RemoveGuideTouch (-1);

			// The note bounces between the two ends: starting from 1, the touches play notes 2, 3
			// … 8, then 7 … 1, then 2 again.
			if (m_musicScale <= 1) {
				m_Ascending = 1;
			} else if (m_musicScale >= 8) {
				m_Ascending = -1;
			}
			m_musicScale += m_Ascending;
			switch (m_musicScale) {
			case 1:
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_piano1, 1f, 0f);
				break;
			case 2:
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_piano2, 1f, 0f);
				break;
			case 3:
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_piano3, 1f, 0f);
				break;
			case 4:
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_piano4, 1f, 0f);
				break;
			case 5:
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_piano5, 1f, 0f);
				break;
			case 6:
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_piano6, 1f, 0f);
				break;
			case 7:
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_piano7, 1f, 0f);
				break;
			case 8:
				AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_piano8, 1f, 0f);
				break;
			default:
				break;
			}
			m_lastTime = Time.realtimeSinceStartup;
			// The target group comes from the finish flags at the moment of the touch, not from
			// the group the kernel belongs to. All kernels touched before group 1's 35th drop
			// lands are counted toward group 1.
			if (!m_corn1Finish) 
			{
				go.transform.DOMoveY (pos1.transform.position.y + Random.Range(-0.2f, 0.2f), 1.5f).SetEase (Ease.InQuart).OnComplete(
					() => {
						corn1Count++;
						// The flag check keeps extra in-flight drops that land after the 35th from
						// starting the move-out sequence a second time.
						if (corn1Count >= totalKernel && !m_corn1Finish)
						{
							m_corn1Finish = true;
							AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_fabulous, 1f, 0f);
							// The move-out callback installs a move-in callback, so corn2 only
							// slides in, and its guide only appears, after corn1 has fully left.
							_moveoutEndAction = delegate
							{
								_moveinEndAction = delegate {
									GuideManager.Instance.ShowGuideTouch(corn2.transform.position, true, 0f, true, null, Vector3.zero);
								};
								Movein (corn2, 0.8f, -10f);
							};
							Moveout (corn1, 0.8f, true, 10f);
						}
					});
			}
			else if (!m_corn2Finish) 
			{
				go.transform.DOMoveY (pos2.transform.position.y + Random.Range(-0.2f, 0.2f), 1.5f).SetEase (Ease.InQuart).OnComplete(
					() => {
						corn2Count++;
						if (corn2Count >= totalKernel && !m_corn2Finish)
						{
							m_corn2Finish = true;
							AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_good_job, 1f, 0f);
							_moveoutEndAction = delegate
							{
								_moveinEndAction = delegate {
									GuideManager.Instance.ShowGuideTouch(corn3.transform.position, true, 0f, true, null, Vector3.zero);
								};
								Movein (corn3, 0.8f, -10f);
							};
							Moveout (corn2, 0.8f, true, 10f);
						}
					});
			}
			else if (!m_corn3Finish)
			{
				go.transform.DOMoveY (pos3.transform.position.y + Random.Range(-0.2f, 0.2f), 1.5f).SetEase (Ease.InQuart).OnComplete(
					() => {
						corn3Count++;
						if (corn3Count >= totalKernel && !m_corn3Finish)
						{
							m_corn3Finish = true;
							AudioManager.Instance.PlaySoundEffect (SoundConfig.Vo_oh_yeah, 1f, 0f);
							if (menuLayer) {
								menuLayer.MakeFinish (MenuLayer.cornsx3);
							}
							// The last group ends the step instead of moving in another group.
							_moveoutEndAction = delegate
							{
								StepEnd ();
							};
							Moveout (corn3, 0.8f, true, 10f);
						}
					});
			}
		}
		void nextButtonClick ()
		{
			// Copies the chosen corn type to the sibling Step4 before switching steps.
			transform.parent.Find ("Step4").GetComponent<Step4> ().cornType = cornType;
			goStep (3);
		}
	}
}
