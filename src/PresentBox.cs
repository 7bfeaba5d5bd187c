/*
 * Shows a present box: AppearBox plays the appear animation and turns its sprites on; VisibleBox
 * sets every sprite's visibility and always disables the collider, which only SetColl turns back
 * on.
 */
using UnityEngine;

public class PresentBox : MonoBehaviour
{
    [SerializeField] private Animator m_Anim = default;
    [SerializeField] private CircleCollider2D m_Coll = default;
    [SerializeField] private SpriteRenderer[] m_SpriteR = default;
    public void AppearBox()
    {
        m_Anim.Play("PresentBoxApear");
        VisibleBox(true);
    }
    public void SetColl()
    {
        m_Coll.enabled = true;
    }
    void OffColl()
    {
        m_Coll.enabled = false;
    }
    public void VisibleBox(bool _act)
    {
        for (int i = 0; i < m_SpriteR.Length; i++)
        {
            m_SpriteR[ i ].enabled = _act;
        }
        OffColl();
    }
}
