// Stand-in for the RenderTexturePainter paint/erase canvas component: keeps its canvas size, pen and strokes, draws nothing.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A painting canvas over the object's area, centred on its position. The canvas is sourceTexture's
/// size after Init, else canvasSize (local units), else the sprite's size. Each ClickDraw or
/// Drawing call adds one stroke point (a disc of the pen's radius) until ShowScribbleComplete.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    public Vector2 canvasSize;

    private Texture2D m_sourceTexture;
    private Texture m_penTex;
    private RenderTexture m_renderTexture;
    private readonly List<Vector2> m_strokes = new List<Vector2>();
    private bool m_isComplete;

    public Texture2D sourceTexture
    {
        get { return m_sourceTexture; }
        set { m_sourceTexture = value; }
    }

    public Texture penTex
    {
        get { return m_penTex; }
        set { m_penTex = value; }
    }

    public RenderTexture renderTexture
    {
        get
        {
            if (m_renderTexture == null)
            {
                Vector2 size = CanvasLocalSize();
                m_renderTexture = new RenderTexture(Mathf.RoundToInt(size.x * 100f), Mathf.RoundToInt(size.y * 100f), 0);
            }
            return m_renderTexture;
        }
    }

    /// <summary>Builds the canvas from sourceTexture.</summary>
    public void Init()
    {
        if (m_sourceTexture != null)
        {
            canvasSize = new Vector2(m_sourceTexture.width / 100f, m_sourceTexture.height / 100f);
        }
        m_renderTexture = null;
        ResetCanvas();
    }

    /// <summary>Back to the untouched picture.</summary>
    public void ResetCanvas()
    {
        m_strokes.Clear();
        m_isComplete = false;
    }

    public void ClickDraw(Vector3 screenPos)
    {
        Draw(screenPos);
    }

    public void Drawing(Vector3 screenPos)
    {
        Draw(screenPos);
    }

    /// <summary>Shows the finished state; later strokes are ignored.</summary>
    public void ShowScribbleComplete()
    {
        m_isComplete = true;
    }

    private void Draw(Vector3 screenPos)
    {
        if (m_isComplete)
        {
            return;
        }
        m_strokes.Add(Camera.main.ScreenToWorldPoint(screenPos));
    }

    /// <summary>The canvas area in world space (rotation is ignored).</summary>
    internal Rect WorldRect()
    {
        Vector2 size = CanvasLocalSize();
        Vector3 scale = transform.lossyScale;
        Vector2 world = new Vector2(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y));
        Vector3 centre = transform.position;
        return new Rect(centre.x - world.x / 2f, centre.y - world.y / 2f, world.x, world.y);
    }

    /// <summary>The pen's radius in world units: half the pen texture's width at 100 px per unit.</summary>
    internal float BrushRadius()
    {
        float penWidth = m_penTex != null ? m_penTex.width : 100f;
        return penWidth / 200f * Mathf.Abs(transform.lossyScale.x);
    }

    private Vector2 CanvasLocalSize()
    {
        if (canvasSize != Vector2.zero)
        {
            return canvasSize;
        }
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null && sr.sprite != null)
        {
            return sr.sprite.rect.size / sr.sprite.pixelsPerUnit;
        }
        return Vector2.one;
    }
}
