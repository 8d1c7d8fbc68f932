using UnityEngine;
using DG.Tweening;

/// <summary>
/// A pouring tool. DoPourIngredient runs onPourBegin, moves the tool to target + targetOffset and
/// tilts it, runs onPouring, pours for pourDuration, runs onPourFinish, tilts back, runs
/// onPourFinishRotate and then onPourEnd. It does not re-enable the drag. With autoMoveout the
/// tool slides out to the right after the pour; the steps move the other tools themselves.
/// </summary>
public class PourTool : MonoBehaviour
{
    public delegate void VoidDelegate();

    public VoidDelegate onPourBegin;
    public VoidDelegate onPouring;
    public VoidDelegate onPourFinish;
    public VoidDelegate onPourFinishRotate;
    public VoidDelegate onPourEnd;

    /// <summary>
    /// Where to pour; with none the tool pours where it is.
    /// </summary>
    public GameObject target;
    public Vector3 targetOffset;

    public float moveDuration = 0.5f;
    public float pourAngle = 45f;
    public float rotateDuration = 0.5f;
    public float pourDuration = 3f;
    public bool autoMoveout;

    public void DoPourIngredient()
    {
        if (onPourBegin != null)
        {
            onPourBegin();
        }
        Vector3 rotation = transform.localEulerAngles;
        Sequence seq = DOTween.Sequence();
        if (target != null)
        {
            seq.Append(transform.DOMove(target.transform.position + targetOffset, moveDuration));
        }
        seq.Append(transform.DOLocalRotate(rotation + new Vector3(0, 0, pourAngle), rotateDuration));
        seq.AppendCallback(() =>
        {
            if (onPouring != null)
            {
                onPouring();
            }
        });
        seq.AppendInterval(pourDuration);
        seq.AppendCallback(() =>
        {
            if (onPourFinish != null)
            {
                onPourFinish();
            }
            // Tilted back from where the callbacks left it, so their own turns stay undone by them.
            transform.DOLocalRotate(transform.localEulerAngles - new Vector3(0, 0, pourAngle), rotateDuration);
        });
        seq.AppendInterval(rotateDuration);
        seq.AppendCallback(() =>
        {
            if (onPourFinishRotate != null)
            {
                onPourFinishRotate();
            }
            if (onPourEnd != null)
            {
                onPourEnd();
            }
            if (autoMoveout)
            {
                transform.DOMoveX(transform.position.x + 10f, 0.8f);
            }
        });
    }
}
