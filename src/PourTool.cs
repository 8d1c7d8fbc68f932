using UnityEngine;
using DG.Tweening;

/// <summary>
/// A pouring tool. DoPourIngredient runs onPourBegin, moves the tool to target + targetOffset and
/// tilts it, runs onPouring, pours for 3 s, runs onPourFinish, tilts back, runs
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

    /// <summary>
    /// The tilt while pouring (degrees about z); a tool that turns itself in onPouring has 0.
    /// </summary>
    public float pourAngle = 45f;
    public bool autoMoveout;

    const float MoveDuration = 0.5f;
    const float RotateDuration = 0.5f;
    const float PourDuration = 3f;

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
            seq.Append(transform.DOMove(target.transform.position + targetOffset, MoveDuration));
        }
        seq.Append(transform.DOLocalRotate(rotation + new Vector3(0, 0, pourAngle), RotateDuration));
        seq.AppendCallback(() =>
        {
            if (onPouring != null)
            {
                onPouring();
            }
        });
        seq.AppendInterval(PourDuration);
        seq.AppendCallback(() =>
        {
            if (onPourFinish != null)
            {
                onPourFinish();
            }
            // Tilted back from where the callbacks left it, so their own turns stay undone by them.
            transform.DOLocalRotate(transform.localEulerAngles - new Vector3(0, 0, pourAngle), RotateDuration);
        });
        seq.AppendInterval(RotateDuration);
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
