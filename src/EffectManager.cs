/*
 * Spawns visual effects by type, each type with its own capped pool of instances reused in
 * rotation, an optional sound with random pitch and an optional start color. PlayEffect turns the
 * effect enum into an index into the serialized data array, then creates or reuses an object,
 * places it under its parent and enables it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;


/// <summary>
/// Per-effect settings plus pool state; m_PoolObjs and m_Count are edited in place through the
/// array element, since working on a copy of the struct would lose the changes.
/// </summary>
[System.Serializable]
public struct EffectData
{
    public DIVE_EFFECT m_EffectType; // かぶってたらどっちか消される仕様に気づいたので注意
    public EffectManager.EffectParent m_Parent;
    public GameObject m_EffectPrefab;
    public SeType m_EffectSe;

    public List<GameObject> m_PoolObjs;
    public bool m_ChangeColor;

    /// <summary>
    /// Pool cap; m_Count is the next pooled object to reuse once the cap is reached.
    /// </summary>
    public int m_CanPoolNum;
    public int m_Count;

    public EffectData(DIVE_EFFECT _type, EffectManager.EffectParent _parent, GameObject _prefab, SeType _seType,
        bool _chnageColor, int _poolNum)
    {
        m_EffectType = _type;
        m_Parent = _parent;
        m_EffectPrefab = _prefab;
        m_EffectSe = _seType;
        m_CanPoolNum = _poolNum;
        m_ChangeColor = _chnageColor;

        m_PoolObjs = new List<GameObject>();
        m_Count = 0;
    }
}

public class EffectManager : MonoBehaviour
{
    public enum EffectParent
    {
        Free,
        PlayerBody
    }

    #region publicクラス変数

    public static EffectManager I { get; private set; }

    #endregion

    #region private変数

    private int m_EnemyDeadCount;
    private int m_GetCoinCount;

    /// <summary>
    /// Indexed by DIVE_EFFECT value, so entry order must match the enum.
    /// </summary>
    [SerializeField] private EffectData[] m_EffectDataArray;

    /// <summary>
    /// Indexed by EffectParent value: Free, then PlayerBody.
    /// </summary>
    [SerializeField] private Transform[] m_EffectParents;

    [SerializeField] private ParticleSystem[] m_EnemyDeadEffects = new ParticleSystem[5];
    [SerializeField] private ParticleSystem[] m_GetCoinEffects = new ParticleSystem[3];

    #endregion

    #region public関数

    // シングルトン
    private void Awake()
    {
        if (I) { Destroy(this); return; }
        I = this;
    }

    public void Start()
    {
        m_EnemyDeadCount = 0;
    }

    /// <summary>
    /// 座標とカラーを指定できるタイプのエフェクト
    /// </summary>
    public void PlayEffect(DIVE_EFFECT _effect, Vector2 _pos = default, Color _color = default)
    {
        // Typeから配列の番号にキャストする
        int index = (int)_effect;

        // エフェクトのプレハブがなければ終了
        if (m_EffectDataArray[index].m_EffectPrefab == null)
        {
            return;
        }

        // プールの上限に達していなければ
        bool inPool = m_EffectDataArray[index].m_PoolObjs.Count < m_EffectDataArray[index].m_CanPoolNum;

        GameObject spawnEffect;

        // 生成
        if (inPool)
        {
            // 生成
            spawnEffect = Instantiate(m_EffectDataArray[index].m_EffectPrefab,
                m_EffectParents[(int)m_EffectDataArray[index].m_Parent], false);
            // プールにいれる
            m_EffectDataArray[index].m_PoolObjs.Add(spawnEffect);
        }
        // 再利用
        else
        {
            // すでにプールされてるものを使用する
            spawnEffect = m_EffectDataArray[index].m_PoolObjs[m_EffectDataArray[index].m_Count];

            // 再利用
            spawnEffect.SetActive(false);

            m_EffectDataArray[index].m_Count++;
            if (m_EffectDataArray[index].m_Count >= m_EffectDataArray[index].m_CanPoolNum)
            {
                m_EffectDataArray[index].m_Count = 0;
            }
        }


        // SEの設定がされていれば
        if (m_EffectDataArray[index].m_EffectSe != SeType.None)
        {
            // Se再生
            float randomPitch = Random.Range(0.8f, 1.2f);
            // Pitch varies between 0.8 and 1.2 so repeated plays sound less alike.
            SoundMgr.I.PlaySe(m_EffectDataArray[index].m_EffectSe, 1, randomPitch);
        }


        // Local to the chosen parent; the default argument puts it at the parent's origin.
        spawnEffect.transform.localPosition = _pos;

        // 色変え
        if (m_EffectDataArray[index].m_ChangeColor)
        {
            // With no color passed, the default Color is transparent black.
            ChangeEffectColor(spawnEffect, _color);
        }

        // A reused object was disabled above, so it goes through a disable and enable cycle at its
        // new position and color.
        spawnEffect.SetActive(true);
    }

    #endregion

    #region private関数

    /// <summary>
    /// エフェクトのカラーの変更
    /// </summary>
    private void ChangeEffectColor(GameObject _targetObj, Color _color)
    {
        // パーティクルがない場合処理を抜ける
        ParticleSystem particle = _targetObj.GetComponent<ParticleSystem>();
        // Only the root object's particle system is recolored.
        if (particle == null)
        {
            return;
        }

        // メインの色を変更
        ParticleSystem.MainModule particleMain = particle.main;
        // MainModule is a struct, but setting a property through it writes to the particle system.
        particleMain.startColor = _color;
    }

    #endregion
}
