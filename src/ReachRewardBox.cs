/*
 * Drives one reach-reward box. SetBox fills its contents by reward type, shows the lock if asked
 * and instantiates the rare effect prefab. The other methods play separate tweens in unscaled
 * time: VisibleBox grows the box, OpenBox fades the box image and pops the contents out, and
 * Unlock fades the lock away. SetBox has to run before OpenBox for the rare effect to play.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// =================================================================================================
/// <summary>
/// 踏破報酬で落ちてくるボックスのコンポ
/// </summary>
/// =================================================================================================
public class ReachRewardBox : MonoBehaviour
{

    [SerializeField]
    private Image m_BoxImage;
    [SerializeField]
    private Image m_RewardIconImage;
    [SerializeField]
    private ParticleSystem m_OpenEffect;
    [SerializeField]
    private Image m_LockImage;
    [SerializeField]
    private Transform m_RareEffectParent;
    private ParticleSystem m_RareEffect;
    [SerializeField]
    private Transform m_BaseObj;
    [SerializeField]
    private Text m_ValueText;
    [SerializeField]
    private Image m_SkillIconImage;
    [SerializeField]
    private GameObject m_SkillObj;
    [SerializeField]
    private GameObject m_RescueObj;
    [SerializeField]
    private DeepleSpriteSetter m_LostDeepleSetter;

    public void SetBox(REACH_REWARD _rewardType, Sprite _sprite, GameObject _rareEffect, bool _lock = false)
    {
        // The lock is never hidden here; Unlock fades it out.
        if (_lock)
        {
            m_LockImage.enabled = true;
        }

        // Any unlisted type shows only the icon. Dep also shows the count text set
        // by SetValueText. Skill uses the skill frame, and Rescue ignores _sprite.
        switch (_rewardType)
        {
            default:
                m_RewardIconImage.sprite = _sprite;
                m_RewardIconImage.gameObject.SetActive(true);
                break;
            case REACH_REWARD.Dep:
                m_RewardIconImage.sprite = _sprite;
                m_RewardIconImage.gameObject.SetActive(true);
                m_ValueText.gameObject.SetActive(true);
                break;
            case REACH_REWARD.Skill:
                m_SkillObj.SetActive(true);
                m_SkillIconImage.sprite = _sprite;
                break;
            case REACH_REWARD.Rescue:
                m_RescueObj.SetActive(true);
                break;
        }

        // Each call adds another effect under the parent, and m_RareEffect keeps the latest one.
        // With false, the instance keeps local coordinates relative to the parent.
        GameObject _effectObj = Instantiate(_rareEffect, m_RareEffectParent, false);
        m_RareEffect = _effectObj.GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// ボックスを可視状態にして、ボックスが徐々に広がっていくアニメーション
    /// </summary>
    public void VisibleBox()
    {
        // Tweens from the current scale, so the box must start below 1 to visibly grow.
        transform.DOScale(1f, 2f).SetUpdate(true).SetEase(Ease.OutElastic);
    }
    /// <summary>
    /// 報酬テキストの値を更新する
    /// </summary>
    public void SetValueText(int _value)
    {
        m_ValueText.text = "x" + _value;
    }
    /// <summary>
    /// LostDeepleの見た目をセットする
    /// </summary>
    public void SetLostDeepleLooks(int[] _looksArray)
    {
        m_LostDeepleSetter.SetSprite(_looksArray, 0);
    }

    /// <summary>
    /// ボックスを開く演出
    /// </summary>
    public void OpenBox()
    {
        SoundMgr.I.PlaySe(SeType.Button_Buy, 1f, 1f, 0f);
        m_OpenEffect.Play();
        m_BoxImage.DOFade(0f, 0.5f).SetUpdate(true);
        // Zero scale is set before activation so the contents never show at full size.
        m_BaseObj.localScale = Vector3.zero;
        m_BaseObj.gameObject.SetActive(true);

        // Null when SetBox has not run or the prefab has no ParticleSystem.
        if (m_RareEffect)
        {
            m_RareEffect.Play();
        }

        m_BaseObj.GetComponent<RectTransform>().DOAnchorPosY(50f, 0.5f).SetUpdate(true);
        // The rise to y 50 takes 0.5s, while the elastic scale-up runs for 2s.
        m_BaseObj.DOScale(1f, 2f).SetUpdate(true).SetEase(Ease.OutElastic);

    }
    /// <summary>
    /// ロック画像を外す
    /// </summary>
    public void Unlock()
    {
        m_LockImage.DOFade(0f, 1f).SetUpdate(true);
        // The lock fades out and slides to 100 units below its anchor, both over 1s.
        m_LockImage.GetComponent<RectTransform>().DOAnchorPosY(-100f, 1f).SetUpdate(true);
    }
}
