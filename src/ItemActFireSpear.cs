/*
 * Lays a trail of fires at the player's position. The item value sets how many fires there are,
 * and one appears every 0.3 seconds until all are placed. A countdown starting at 5 drops each
 * frame by the world speed. When it ends, the fires are hidden one by one at the same interval,
 * and the object destroys itself after the last one. m_ControllNo is the cursor shared by both
 * passes and is reset to 0 between them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ItemActFireSpear : ItemActBase
{
    [SerializeField]
    private GameObject m_FireEffectBase;
    private GameObject[] m_FireEffect;
    [SerializeField]
    private int m_FireNum;
    [SerializeField]
    private int m_ControllNo;

    private Coroutine m_FireCor;
    private Coroutine m_NoFireCor;

    private float m_FireTimer = 5.0f;

    private float m_TimeIntervalFire = 0.3f;

    public override void SetParam(float _value, int _timer)
    {
        // The value is truncated, so 3.7 gives three fires.
        m_FireNum = (int)_value;
        m_FireEffect = new GameObject[m_FireNum];
        // Slot 0 is the base object itself; only the later slots become new instances.
        m_FireEffect[0] = m_FireEffectBase;

        // The coroutine waits before its first call, so the direct call right after it places fire
        // 0 at once.
        m_FireCor = StartCoroutine(FireLoop());
        InstantiaceFire();
        base.SetParam(_value, _timer);
    }

    private void Update()
    {
        // Before SetParam the count is 0, so the countdown does not run.
        if (m_FireNum <= 0)
        {
            return;
        }

        if (m_FireTimer > 0)
        {
            m_FireTimer -= SelnobexTime.GetWorldSpeed();
            if (m_FireTimer <= 0)
            {
                // Setting -1 keeps the timer from passing the check above again, so the hiding
                // coroutine starts only once.
                m_FireTimer = -1.0f;
                m_NoFireCor = StartCoroutine(NoFireLoop());
            }
        }
    }

    public IEnumerator FireLoop()
    {
        while (true)
        {
            yield return new WaitForSeconds(m_TimeIntervalFire);

            InstantiaceFire();

        }
    }
    public IEnumerator NoFireLoop()
    {
        while (true)
        {
            yield return new WaitForSeconds(m_TimeIntervalFire);

            SetActiveFireFalse();

        }
    }

    private void InstantiaceFire()
    {
        //炎が付いたときのSE
        SoundMgr.I.PlaySe(SeType.EnemyDeath);

        //m_FireNo番目だけ追尾形式で
        if (m_ControllNo != 0)
        {
            // Later slots get a new copy of the base at the player's position; slot 0 is only
            // moved there.
            m_FireEffect[m_ControllNo] = Instantiate(m_FireEffectBase, DiveManager.I.GetPlayerTransF().position, Quaternion.identity);
        }
        else
        {
            m_FireEffect[m_ControllNo].transform.position = DiveManager.I.GetPlayerTransF().position;
        }

        m_ControllNo++;

        // With three fires, the third call leaves the cursor at 3, stops the placing coroutine and
        // resets the cursor to 0 for the hiding pass.
        if (m_ControllNo >= m_FireNum)
        {
            StopCoroutine(m_FireCor);
            m_ControllNo = 0;
        }
    }
    private void SetActiveFireFalse()
    {
        m_FireEffect[m_ControllNo].SetActive(false);

        m_ControllNo++;

        // Once the last fire is hidden, the item object itself is destroyed.
        if (m_ControllNo >= m_FireNum)
        {
            StopCoroutine(m_NoFireCor);
            Destroy(gameObject);
        }
    }

    public override void TimeOut()
    {
        Destroy(gameObject);
        base.TimeOut();
    }
}
