/*
 * Runs the intro step. Ingredients wait off-screen, then fly in one by one to a point on a circle
 * around the center item and start orbiting from there, while the background spins, the item light
 * pulses and bling blinks. Start works out the radius and the gap between entries and gives each
 * EnterRotation its start angle. The Enter coroutine plays a voice line chosen by SoundSelect and
 * starts the chain of IngredientEnter calls; after the last item it waits one more gap and shows
 * the start button, which stops the blinking and goes to step 1.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class Step0 : StepBase
{
    const float pi = 3.141592f;

    public CanvasScaler canvas;
    public GameObject spotLight;
    public List<GameObject> ingredientsList;
    public GameObject centerItem;
    public float angleVelocity = 0.2f;
    public GameObject bg;
    public GameObject itemlight;
    public GameObject bling;

    public int SoundSelect;//0:簡單的食材 1：馬上開始.

    /// <summary>
    /// Seconds between one ingredient entering and the next; it stays 1 when the list is empty.
    /// </summary>
    float m_interval = 1;
    Vector3 m_center = Vector3.zero;
    float m_radius = 2.3f;

    bool m_isFlickr;
    float m_FlickrTimer;
    float m_FlickrTotalTime = 0.2f;

    void Start()
    {
        if (spotLight)
        {
            spotLight.SetActive(false);
        }
        if (centerItem)
        {
            m_center = centerItem.transform.position;
        }
        // Turns the radius into world units using the canvas scale; with a scale of 0.01 it stays
        // 2.3 (2.3 × 0.01 × 100).
        m_radius = m_radius * canvas.transform.localScale.x * 100;

        if (ingredientsList.Count > 0)
        {
            // The gap is one slot's angle divided by angleVelocity; with 4 items and 0.2, that
            // gives 2π/4/0.2 ≈ 7.85 s.
            m_interval = 2 * pi / ingredientsList.Count / angleVelocity;
        }
        for (int i = 0; i < ingredientsList.Count; i++)
        {
            // Slots are spaced evenly backward from 2π; with 4 items the start angles are 2π,
            // 3π/2, π and π/2.
            ingredientsList[i].GetComponent<EnterRotation>().Init((2 * pi) - ((2 * pi) / ingredientsList.Count) * i, angleVelocity, m_center, m_radius);
            // Parks each item at x = 10 until its turn to enter.
            ingredientsList[i].transform.position = new Vector3(10, 0, 0);

        }

        if (bg)
        {
            // The background makes a full turn every 5 s at a steady speed, without end.
            bg.transform.DORotate(new Vector3(0, 0, -360), 5, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
        }
        if (itemlight)
        {
            itemlight.GetComponent<SpriteRenderer>().DOFade(0.5f, 1).SetLoops(-1, LoopType.Yoyo);
        }
        if (bling)
        {
            m_isFlickr = true;
        }
        Debug.Log("beforestep0==================");
        StartCoroutine(Enter());
    }

    void Flickr()
    {
        if (!m_isFlickr)
        {
            return;
        }
        // Toggles bling each time 0.2 s has built up; the timer goes back to 0 and then keeps
        // counting with this frame's deltaTime.
        if (m_FlickrTimer >= m_FlickrTotalTime)
        {
            m_FlickrTimer = 0;
            bling.SetActive(!bling.activeSelf);
        }
        m_FlickrTimer += Time.deltaTime;
    }
    void Update()
    {
        Flickr();
    }


    protected override void OnEnable()
    {
        base.OnEnable();
        Messenger.AddListener(AppEvent.EVENT_CLICK_START_BTN, onStartButtonClick);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener(AppEvent.EVENT_CLICK_START_BTN, onStartButtonClick);
    }

    IEnumerator Enter()
    {
        Debug.Log("enterstep0==================");

        yield return new WaitForSeconds(0.5f);

        // 0 and 1 choose a voice line; any other value plays none.
        switch (SoundSelect)
        {
            case 0:
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_These_all_we_need);
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_dont_leave_any_of_them, 1, 3);
                break;
            case 1:
                AudioManager.Instance.PlaySoundEffect(SoundConfig.Vo_before_we_get_started);

                break;
            default:
                break;
        }
        StartCoroutine(IngredientEnter(0));
    }

    IEnumerator IngredientEnter(int index)
    {
        yield return new WaitForEndOfFrame();
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_tool_slide_in_and_out);
        // Each item slides for 1 s to the point at the center's right (center x plus radius), then
        // its orbit starts.
        ingredientsList[index].transform.DOMove(new Vector3(m_center.x + m_radius, m_center.y, m_center.z), 1f).OnComplete(()  =>
        {
            ingredientsList[index].GetComponent<EnterRotation>().Play();
        });

        yield return new WaitForSeconds(m_interval);
        Debug.Log("WaitForSeconds (m_interval)========="+m_interval);

        // The chain stops at the end of the list or at the first null entry, and then the start
        // button follows one gap later.
        if ((index + 1 < ingredientsList.Count) && (ingredientsList[index + 1] != null))
        {
            StartCoroutine(IngredientEnter(index + 1));
            Debug.Log("index + 1 start========="+(index + 1));
        }
        else
        {
            yield return new WaitForSeconds(m_interval);
            showStartButton();
        }
    }

    void onStartButtonClick()
    {
        m_isFlickr = false;
        hideStartButton();
        goStep(1);
    }
}
