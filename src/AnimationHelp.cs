using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A frame animation that swaps the SpriteRenderer sprite. The frames (Resources paths ending in
/// ".png") come from SetAnimationList or from the prefab. finishCallback runs at the end of a run
/// that does not loop.
/// </summary>
public class AnimationHelp : MonoBehaviour
{
    public List<string> frames = new List<string>();
    public bool loop;

    const float FrameTime = 0.1f;

    public System.Action finishCallback;

    bool m_isPlaying;
    int m_frame;
    float m_timer;

    public void SetAnimationList(string prefix, int first, int last, bool loop = false)
    {
        frames.Clear();
        for (int i = first; i <= last; i++)
        {
            frames.Add(prefix + i + ".png");
        }
        this.loop = loop;
    }

    public void PlayAnimation()
    {
        if (frames.Count == 0)
        {
            return;
        }
        m_isPlaying = true;
        m_frame = 0;
        m_timer = 0;
        ShowFrame();
    }

    /// <summary>
    /// Stops the run; true also puts the first frame back.
    /// </summary>
    public void StopAnimation(bool rewind = false)
    {
        m_isPlaying = false;
        if (rewind && frames.Count > 0)
        {
            m_frame = 0;
            ShowFrame();
        }
    }

    void Update()
    {
        if (!m_isPlaying)
        {
            return;
        }
        m_timer += Time.deltaTime;
        if (m_timer < FrameTime)
        {
            return;
        }
        m_timer -= FrameTime;
        m_frame++;
        if (m_frame >= frames.Count)
        {
            if (!loop)
            {
                m_isPlaying = false;
                if (finishCallback != null)
                {
                    finishCallback();
                }
                return;
            }
            m_frame = 0;
        }
        ShowFrame();
    }

    void ShowFrame()
    {
        string path = frames[m_frame];
        GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(path.EndsWith(".png") ? path.Substring(0, path.Length - 4) : path);
    }
}
