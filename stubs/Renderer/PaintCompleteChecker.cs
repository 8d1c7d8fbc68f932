// Stand-in for the PaintCompleteChecker of the painter: measures the covered share of the checked area from the strokes.
using UnityEngine;

/// <summary>
/// Lays a coarse grid over the painter's canvas. A cell whose centre lies in the checked area
/// counts; it is covered once a stroke disc (the painter's pen radius) holds its centre.
/// Progress is the covered share of the counted cells, 0..1.
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
    private const int GridSize = 32;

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
            for (int i = 0; i < GridSize * GridSize; i++)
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
        m_covered = new bool[GridSize * GridSize];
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
        for (int i = 0; i < GridSize * GridSize; i++)
        {
            if (m_covered[i] || !IsChecked(i))
            {
                continue;
            }
            Vector2 centre = new Vector2(rect.x + CellCentre(i % GridSize) * rect.width, rect.y + CellCentre(i / GridSize) * rect.height);
            if ((centre - point).sqrMagnitude <= radius * radius)
            {
                m_covered[i] = true;
                m_coveredCount++;
            }
        }
    }

    private float CellCentre(int index)
    {
        return (index + 0.5f) / GridSize;
    }

    private bool IsChecked(int i)
    {
        if (m_checkData == null || m_checkData.areas.Count == 0)
        {
            return true;
        }
        Vector2 p = new Vector2(CellCentre(i % GridSize), CellCentre(i / GridSize));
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
