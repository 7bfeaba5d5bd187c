/*
 * Runs the boss attack banner: the text starts ten times larger below centre and slides up while
 * shrinking to normal size, then a glass overlay appears with a crack sound, the text shakes for
 * two seconds, and both flatten into a horizontal line and hide. Each step starts from the
 * previous tween's completion callback, so the order is fixed.
 */
using DG.Tweening;
using UnityEngine;

public class UiBossAttack : MonoBehaviour
{
    [SerializeField] RectTransform m_BossAttackTextRect;
    [SerializeField] Transform m_GlassTransf;

    public void StartShowBossAttack()
    {
        // Scale, position and visibility are reset on every call, so each replay starts from the
        // same pose.
        m_BossAttackTextRect.transform.localScale = Vector3.one * 10f;
        m_BossAttackTextRect.anchoredPosition = new Vector3(0f, -700f, 0f);
        m_BossAttackTextRect.gameObject.SetActive(true);
        m_GlassTransf.localScale = Vector3.one;     // undo the last run's squash
        //Shout
        m_BossAttackTextRect.DOAnchorPos(new Vector2(0f , -170f), 1f)
        .SetEase(Ease.Linear);
        m_BossAttackTextRect.transform.DOScale(1f, 1f)
                     .SetEase(Ease.InExpo)
                     .OnComplete(() => {
                        //ShakeText and break
                        m_GlassTransf.gameObject.SetActive(true);
                        SoundMgr.I.PlaySe(SeType.GlassCrack, 2f , 0.8f );
                         m_BossAttackTextRect.DOShakePosition(2f ,0.1f ,120,90f, false , false)
                        .OnComplete(()=>{
                            // Stretching X to 10 while Y goes to 0 collapses the glass into a thin
                            // line, which is why the next run resets its scale first.
                            m_GlassTransf.DOScale(new Vector3(10f , 0f ,1f) , 0.2f);
                            m_BossAttackTextRect.DOScale(new Vector3(10f ,0f ,1f) , 0.2f)
                            .OnComplete(()=>
                            {
                                // Both objects are hidden only after the text's flattening
                                // completes.
                                m_GlassTransf.gameObject.SetActive(false);
                                m_BossAttackTextRect.gameObject.SetActive(false);
                            });
                        });
                     });
    }
}
