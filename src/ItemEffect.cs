/*
 * Animates an item with DOTween. It makes a looping idle jump and tilt around its resting pose,
 * and a one-shot squash-and-stretch when pressed. Start records the resting scale and local
 * position. BeginEffect kills any running tweens, squashes X and Y out of phase, and raises OnDown
 * when the X sequence ends. The is_click latch means BeginEffect only animates the first time it
 * is called on an instance.
 */
using UnityEngine;
using DG.Tweening;

public class ItemEffect : ItemEffectBase
{
	private bool is_click;

	private Transform m_transform;
	private Vector3 m_originalScale;
	private Vector3 m_originalPos;

	void Start ()
	{
		Init ();
	}

	void Update ()
	{
		
	}

	private void Init()
	{
		m_transform = this.transform;
		m_originalScale = this.transform.localScale;
		m_originalPos = this.transform.localPosition;
	}

	public delegate void VoidDelegate1();
    public event VoidDelegate1 OnDown;
	public override void BeginEffect ()
	{
		if (is_click) return;
		is_click = true;
		base.BeginEffect ();
		// m_transform is only set by Init, so a press before Start has run only sets the latch and
		// calls the base effect.
		if (!m_transform) {
			return;
		}
		// Stops the looping jump and tilt started by ShakeAndJump so they do not fight the scale
		// tweens.
		m_transform.DOKill ();
		Sequence btnSound = DOTween.Sequence();
		btnSound.AppendCallback (()=>{
			AudioManager.Instance.PlaySoundEffect (SoundConfig.Sound_open_glass_cover, 1, 0 ,true);
		});

		// With a zero resting scale every multiple below would also be zero; with the fallback of
		// one, X goes to 0.8, 1.1, 0.8, 1.1 and then 1.0.
		if (m_originalScale == Vector3.zero) {
			m_originalScale = Vector3.one;
		}

		Sequence mySequence = DOTween.Sequence ();
		mySequence.Append (m_transform.DOScaleX (m_originalScale.x * 0.8f, 0.2f));
		mySequence.Append (m_transform.DOScaleX (m_originalScale.x * 1.1f, 0.2f));
		mySequence.Append (m_transform.DOScaleX (m_originalScale.x * 0.8f, 0.2f));
		mySequence.Append (m_transform.DOScaleX (m_originalScale.x * 1.1f, 0.2f));
		mySequence.Append (m_transform.DOScaleX (m_originalScale.x * 1.0f, 0.2f));


		// OnDown follows the X sequence only: five 0.2 s steps, about 1 s after the press.
		mySequence.Play ().OnComplete (()=>{
			if(OnDown != null)
			{
				OnDown();
			}
		});

		Sequence mySequence2 = DOTween.Sequence ();
		// The Y tweens scale from the Y component of the original scale.
		mySequence2.Append (m_transform.DOScaleY (m_originalScale.y * 1.15f, 0.2f));
		mySequence2.Append (m_transform.DOScaleY (m_originalScale.y * 0.9f, 0.2f));
		mySequence2.Append (m_transform.DOScaleY (m_originalScale.y * 1.15f, 0.2f));
		mySequence2.Append (m_transform.DOScaleY (m_originalScale.y * 0.9f, 0.2f));
		mySequence2.Append (m_transform.DOScaleY (m_originalScale.y * 1.0f, 0.2f));

		mySequence2.Play ();

		Sequence btnJump = DOTween.Sequence ();
	}

	public override void EndEffect ()
	{
		base.EndEffect ();
	}


	public void ShakeAndJump()
	{
		// Re-reads the pose here so that m_transform is set even if Start has not run yet.
		Init ();
		m_transform.DOKill ();
		Sequence mySequence = DOTween.Sequence ();
		Sequence mySequence2 = DOTween.Sequence ();
		// One random duration is shared: each jump lasts time seconds, and so does each of the
		// four tilt steps, so one tilt cycle lasts 4 × time.
		float time = Random.Range (1f, 2f);
		mySequence.Append (m_transform.DOLocalJump (m_originalPos,Random.Range(10f,20f), 1, time, false));
		mySequence.SetLoops (-1);
		mySequence.Play ();

		mySequence2.Append (m_transform.DOLocalRotate (new Vector3 (0f, 0f, 3f), time));
		mySequence2.Append (m_transform.DOLocalRotate (new Vector3 (0f, 0f, 0f), time));
		mySequence2.Append (m_transform.DOLocalRotate (new Vector3 (0f, 0f, -3), time));
		mySequence2.Append (m_transform.DOLocalRotate (new Vector3 (0f, 0f, 0f), time));
		mySequence2.SetLoops (-1,LoopType.Restart);
		mySequence2.Play ();
	}

}
