// Stand-in for the PaintCompleteChecker of the painter: measures the covered share of the checked area from the strokes.
using UnityEngine;

/// <summary>
/// Lays a coarse grid over the painter's canvas. A cell whose centre lies in the checked area
/// counts; it is covered once a stroke disc (the painter's pen radius) holds its centre.
/// Progress is the covered share of the counted cells, 0..1.
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
    public int gridSize = 32;

    private ScribbleCheckData m_checkData;
    private bool[] m_covered;
    private int m_coveredCount;

    public ScribbleCheckData checkData
    {
        set
        {
            m_checkData = value;
            Reset();
        }
    }

    public float Progress
    {
        get
        {
            int total = 0;
            for (int i = 0; i < gridSize * gridSize; i++)
            {
                if (IsChecked(i))
                {
                    total++;
                }
            }
            return total == 0 ? 0f : (float)m_coveredCount / total;
        }
    }

    public void Reset()
    {
        m_covered = new bool[gridSize * gridSize];
        m_coveredCount = 0;
    }

    public void ClickDraw(Vector3 screenPos)
    {
        Mark(screenPos);
    }

    public void Drawing(Vector3 screenPos)
    {
        Mark(screenPos);
    }

    private void Mark(Vector3 screenPos)
    {
        if (m_covered == null)
        {
            Reset();
        }
        RenderTexturePainter painter = GetComponent<RenderTexturePainter>();
        Vector2 point = Camera.main.ScreenToWorldPoint(screenPos);
        Rect rect = painter.WorldRect();
        float radius = painter.BrushRadius();
        for (int i = 0; i < gridSize * gridSize; i++)
        {
            if (m_covered[i] || !IsChecked(i))
            {
                continue;
            }
            Vector2 centre = new Vector2(rect.x + CellCentre(i % gridSize) * rect.width, rect.y + CellCentre(i / gridSize) * rect.height);
            if ((centre - point).sqrMagnitude <= radius * radius)
            {
                m_covered[i] = true;
                m_coveredCount++;
            }
        }
    }

    private float CellCentre(int index)
    {
        return (index + 0.5f) / gridSize;
    }

    private bool IsChecked(int i)
    {
        if (m_checkData == null || m_checkData.areas.Count == 0)
        {
            return true;
        }
        Vector2 p = new Vector2(CellCentre(i % gridSize), CellCentre(i / gridSize));
        foreach (Rect area in m_checkData.areas)
        {
            if (area.Contains(p))
            {
                return true;
            }
        }
        return false;
    }
}
