using UnityEngine;

//------------------------------------------------------------------------------------------------
/// <summary>
/// アイテム効果を一時オブジェクトへ踊らせて経過時間で削除するスクリプト
/// </summary>
public class ItemActBase : MonoBehaviour
{
    public float m_ItemEffectTimer;   //アイテム効果のタイマー
    private bool m_haveTimer;         //タイマーを使っているかどうか

    private void Update()
    {
        if (m_haveTimer)
        {
            if (m_ItemEffectTimer > 0)
            {
                // Counts down by SelnobexTime.GetWorldSpeed() each frame, so its unit follows that
                // value rather than seconds.
                m_ItemEffectTimer -= SelnobexTime.GetWorldSpeed();
            }
            else
            {
                TimeOut();

            }
        }
    }

    public virtual void SetParam(float _value, int _timer)
    {
        // A timer of zero or less never starts, so the effect never times out.
        if (_timer > 0)
        {
            m_haveTimer = true;
            m_ItemEffectTimer = _timer;
        }
    }

    //タイムアウト
    public virtual void TimeOut()
    {
        // Destroys the whole GameObject. Subclasses can override this.
        Destroy(this.gameObject);
    }
}
