using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// A bowl, sieve or pot holding stacked food sprites. m_foodTextureArr and m_foodTexturePos are
/// filled by the previous step; on start one food is made per (url, position) pair.
/// </summary>
public class Container : MonoBehaviour
{
    public List<string> m_foodTextureArr = new List<string>();
    public List<Vector2> m_foodTexturePos = new List<Vector2>();

    List<GameObject> m_foods = new List<GameObject>();

    void Start()
    {
        for (int i = 0; i < m_foodTextureArr.Count; i++)
        {
            AddFood(m_foodTextureArr[i], null, false, false, 0, m_foodTexturePos[i]);
        }
    }

    /// <summary>
    /// Adds a child sprite above the ones already in, at offset, fading in over duration when
    /// fadeIn is set. A zero scale keeps the default scale. p2 and b4 are not used.
    /// </summary>
    public GameObject AddFood(string url, Object p2 = null, bool fadeIn = true, bool b4 = false, float duration = 1f, Vector2 offset = default(Vector2), Vector3 scale = default(Vector3))
    {
        GameObject food = new GameObject("food" + m_foods.Count);
        food.transform.SetParent(transform, false);
        food.transform.localPosition = new Vector3(offset.x, offset.y, 0);
        food.transform.localScale = scale == Vector3.zero ? Vector3.one : scale;

        SpriteRenderer sr = food.AddComponent<SpriteRenderer>();
        SpriteRenderer containerRenderer = GetComponent<SpriteRenderer>();
        if (containerRenderer)
        {
            sr.sortingLayerName = containerRenderer.sortingLayerName;
            sr.sortingOrder = containerRenderer.sortingOrder + 1 + m_foods.Count;
        }
        food.AddComponent<DynamicAsset>().url = url;

        if (fadeIn)
        {
            Color c = sr.color;
            c.a = 0;
            sr.color = c;
            sr.DOFade(1, duration);
        }
        m_foods.Add(food);
        return food;
    }

    /// <summary>
    /// Fades the foods in it down to remainAlpha over duration; remove deletes them afterwards.
    /// </summary>
    public void PourFood(bool fade, float duration, float remainAlpha = 0f, bool remove = true)
    {
        foreach (GameObject food in m_foods)
        {
            if (food == null)
            {
                continue;
            }
            SpriteRenderer sr = food.GetComponent<SpriteRenderer>();
            if (fade)
            {
                sr.DOFade(remainAlpha, duration);
            }
            else
            {
                Color c = sr.color;
                c.a = remainAlpha;
                sr.color = c;
            }
            if (remove)
            {
                Destroy(food, fade ? duration : 0);
            }
        }
        if (remove)
        {
            m_foods.Clear();
        }
    }
}
