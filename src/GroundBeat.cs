/*
 * Makes an object pulse forever with a DOTween sequence: a 1 second pause, a quick 0.05 second
 * swell to 1.5 times its size, then a 0.5 second linear shrink back. SetLoops(-1) repeats the
 * sequence without end.
 */
using DG.Tweening;
using UnityEngine;

public class GroundBeat : MonoBehaviour
{
    private Transform m_ThisTransf;

    private Vector3 m_BaseScale;

    void Start()
    {
        m_ThisTransf = transform;
        // The base scale keeps x and y but forces z to 1, so each pulse returns z to 1 whatever
        // its starting value.
        m_BaseScale = new Vector3(m_ThisTransf.localScale.x, m_ThisTransf.localScale.y, 1.0f);

        Sequence seq = DOTween.Sequence()
            .PrependInterval(1f)
            .Append(m_ThisTransf.DOScale(m_ThisTransf.localScale * 1.5f, 0.05f).SetEase(Ease.Linear))
            .Append(m_ThisTransf.DOScale(m_BaseScale, 0.5f).SetEase(Ease.Linear));
        seq.Play().SetLoops(-1);
    }
}
