/*
 * Controls the diver's light and darkness overlays through a scene-wide singleton: it turns the
 * light cone left or right, scales a mask that sets how much of the dark is visible, fades dark
 * sprites and sun rays by depth, and shows or hides a blind filter. Most changes are DOTween
 * tweens. Night vision sets a flag that makes the turn, mask-scaling and cone-width calls return
 * early until StartDeath clears it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// ディーブルのライトに関するスクリプト
/// </summary>
public class DeepleLight : MonoBehaviour
{
    public static DeepleLight I { get; private set; }

    public enum SIDE
    {
		RIGHT,
        LEFT,
    }

    [SerializeField, Header("Spriteそれぞれ")]
    private Transform[] m_SpriteObjs;

    [SerializeField]
    private SpriteRenderer[] m_DarkImage;
    [SerializeField, Header("これのTransform")]
    private Transform m_LightTransf;
    [SerializeField,Header("Mask用のTransform")]
    private Transform m_MaskTrans;
    [SerializeField, Header("NightVision用のImage")]
    private Image m_NightVisionImage;
    [SerializeField]
    private SpriteRenderer m_HeadAccRendr;
    [SerializeField]
    private Sprite m_NightVisionSprite;
    [SerializeField]
    private ParticleSystem m_HeadLightEffect;
    [SerializeField]
    private ParticleSystem m_SunRaysEffect;
    [SerializeField]
    private GameObject m_BlindGroupObj;

    /// <summary>
    /// 暗視の最大値
    /// </summary>
    [SerializeField]
    private float m_LightWideDefaultRange = 100;
    /// <summary>
    /// 拡大時に何倍ズームするか
    /// </summary>
    private int m_LightOpenSize = 15;

    private Vector3 m_RightSideRotation = new Vector3(0, 0, 270);

    private Vector3 m_LeftSideRotation = new Vector3(0, 0, 90);

    private Vector3 m_TargetSide = new Vector3(0, 0, 270); 

    private bool m_IsNightVision = false;

    [SerializeField]
    private SpriteRenderer m_BlindFilterSpriteR;

    void Awake()
    {
        if (I != null)
        {
            // Destroy(this) removes only this component and leaves its GameObject; the first
            // instance stays the singleton.
            Destroy(this);

            return;
        }

        I = this;

        m_MaskTrans.localScale = new Vector3(m_LightOpenSize, m_LightOpenSize, 1);
    }

    public void SetLightSide(SIDE _side,float _time)
    {
        if(m_IsNightVision)
        {
            return;
        }

		float turnRate = DiveManager.I.m_NowParam.TurnSpeedRate;

        switch (_side)
        {
            case SIDE.RIGHT:
                m_TargetSide = m_RightSideRotation;
                break;
            case SIDE.LEFT:
                m_TargetSide = m_LeftSideRotation;
                break;
        }

        // Higher turn rates shorten the tween: a 0.5 s turn with rate 2 takes 0.25 s.
        m_LightTransf.DOLocalRotate(m_TargetSide, _time / turnRate);
    }

    public void SetDarkColor()
    {
        Color color = Color.Lerp(StageManager.I.m_CurrentStageColor, Color.black, 0.7f);
        // Alpha starts at 0 so the overlays stay clear until ChangeDark sets it by depth.
        color.a = 0;

        for (int i = 0; i < m_DarkImage.Length; ++i)
        {
            m_DarkImage[i].color = color;
        }
    }

    public void SetBlind(bool _act)
    {
        if(_act)
        {
            m_BlindGroupObj.SetActive(true);
            m_BlindFilterSpriteR.DOFade(1, 0.5f);
        }
        else
        {
            // The group is hidden only after the fade ends, so the fade-out stays visible.
            m_BlindFilterSpriteR.DOFade(0, 0.5f).OnComplete(()=> 
            {
                m_BlindGroupObj.SetActive(false);
            });
        }
    }

    public void ChangeDark()
    {
        float nowAlpha = 0;

        float nowDeepInStage = DiveManager.I.GetNowDeepInStage();

        if(nowDeepInStage > -50)
        {
            nowAlpha = 0;
        }
        else
        {
            // Alpha grows linearly past -50; with a goal of -400, a depth of -150 gives -100 /
            // -200 = 0.5, and -250 gives 1.
            nowAlpha = (nowDeepInStage + 50f) / (DiveManager.I.GetGoalDeepInStage() / 2);
        }

        // The colour of the first overlay is reused for all of them, so m_DarkImage needs at least
        // one entry.
        Color nowColor = m_DarkImage[0].color;

        for (int i = 0; i < m_DarkImage.Length; i++)
        {
            nowColor.a = nowAlpha;

            m_DarkImage[i].color = nowColor;
        }

        Color effectColor = m_SunRaysEffect.startColor;
        // Sun rays fade as the dark grows: alpha 0 gives 0.2, alpha 0.5 gives 0.1.
        effectColor.a = (1 - nowAlpha) / 5;

        m_SunRaysEffect.startColor = effectColor;
    }

    public void LightOpenOrClose(bool _open)
    {
        if (m_IsNightVision)
        {
            return;
        }

        if (_open)
        {
            // SetUpdate(true) makes the tween ignore Time.timeScale, so it also plays while the
            // game is paused or slowed.
            m_MaskTrans.DOScale(m_LightOpenSize, 1).SetUpdate(true);
        }
        else
        {
			float viewRate = DiveManager.I.m_NowParam.NightViewSize;
		
            m_MaskTrans.DOScale(viewRate, 1).SetUpdate(true);
        }
    }

    public void SetNightViewSize(float _size)
    {
        if (m_IsNightVision)
        {
            return;
        }

        m_MaskTrans.DOScale(_size, 1);
    }

    public void DeleteDarkSprite()
    {
        for (int i = 0; i < m_DarkImage.Length; i++)
        {
            m_DarkImage[i].enabled = false;
        }
    }

    /// <summary>
    /// 見れる範囲を変化させる
    /// </summary>
    public void ChangeLightView()
    {
        if (m_IsNightVision)
        {
            return;
        }

        float lightWideDefaultRange = m_LightWideDefaultRange + DiveManager.I.m_AddWideLight;

        int chengeSide = 1;

        for (int i = 0; i < m_SpriteObjs.Length; i++)
        {
            if (i == 1)
            {
                // chengeSide stays -1 from index 1 on, so the first sprite turns one way and every
                // later one the mirror way.
                chengeSide = -1;
            }
            // With range 100 the angles are 45 + 5 = 50 and 45 - 5 = 40 degrees; range 120 gives
            // 60 and 30.
            m_SpriteObjs[i].DOLocalRotateQuaternion(
                Quaternion.Euler(
                    0,
                    0,
                    45 + ((lightWideDefaultRange - 90) / 2) * chengeSide),
                1);
        }
    }

    /// <summary>
    /// 死んだときにズームインするように
    /// </summary>
    public void StartDeath()
    {
        // The flag is cleared first, or LightOpenOrClose would return without opening.
        m_IsNightVision = false;

        LightOpenOrClose(true);
    } 

    /// <summary>
    /// 暗視装置を使ったときにズームアウトするようになるので、フラグ化し拡大できないようにする
    /// </summary>
    public void StartNightVision()
    {
		// アイコン変更
		m_HeadAccRendr.sprite = m_NightVisionSprite;
		// ヘッドライドを消す
		m_HeadLightEffect.Stop();

        m_NightVisionImage.transform.DOScale(Vector2.one, 1);

        // Opened before the flag is set, since afterwards LightOpenOrClose returns early.
        LightOpenOrClose(true);

        m_IsNightVision = true;
    }
}
