// Stand-in for the RenderTexturePainter paint/erase canvas component: keeps its canvas size and pen, draws nothing.
using UnityEngine;

/// <summary>
/// A painting canvas over the object's area, centred on its position. The canvas is sourceTexture's
/// size after Init, else canvasSize (local units), else the sprite's size. Strokes are not kept:
/// PaintCompleteChecker measures them.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    public Vector2 canvasSize;

    private Texture2D m_sourceTexture;
    private Texture m_penTex;
    private RenderTexture m_renderTexture;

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
    }

    public void ClickDraw(Vector3 screenPos)
    {
    }

    public void Drawing(Vector3 screenPos)
    {
    }

    /// <summary>Shows the finished state.</summary>
    public void ShowScribbleComplete()
    {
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
