using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class SceneSelecter : MonoBehaviour
{
    // Singletonにしてシーン全体から呼び出せるようにする
    public static SceneSelecter I { get; private set; } = null;

    SCENE m_CurrentScene;

    [SerializeField]
    private Image m_FadeFilter = null;

    [SerializeField]
    private Image m_DeathImage = null;

    [SerializeField]
    private Text m_LodingText = null;

    [SerializeField]
    private Image m_LodingImage = null;

    #region DebugMirror
#if UNITY_EDITOR
    [SerializeField]
    SCENE_TYPE_DEBUG debugScene = SCENE_TYPE_DEBUG.BIOME0;

    public SCENE_TYPE_DEBUG GetDebugSceneType()
    {
        return debugScene;
    }

    public void SetDebugSceneType( SCENE_TYPE_DEBUG _scene )
    {
        debugScene = _scene;
    }

    public enum SCENE_TYPE_DEBUG
    {
        TUTORIAL = 0,
        BIOME0,
        BOSS,
        BIOME1,
        GAMEOVER,
        RESULT,
        BIOME2,
        BIOME3,
        BIOME4,
        BIOME5,
        BIOME6,
        BIOME7,
        BIOME8,
        BIOME9,
        END,
    }
#endif

    #endregion

    void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;
    }

    public void ChangeScene(SCENE _scene , float _fadeTime = 1  , bool _isDeath = false )
    {
        var _sceneName = CommonDefine.GetSceneString( _scene );
        m_FadeFilter.DOKill();
        m_FadeFilter.color = new Vector4(0, 0, 0, 0);
        m_FadeFilter.enabled = true;

        // 死亡画像
        if (_isDeath) 
        {
            m_DeathImage.transform.localScale = Vector2.zero;

            // 死亡時は同時に画像をだす処理をして、ロードまで呼び出し
            m_DeathImage.DOFade( 1f,0f );
            m_DeathImage.enabled = true;
            m_DeathImage.transform.DOScale(1f, _fadeTime).SetUpdate(true);
        }

        m_FadeFilter.DOFade( 1f , _fadeTime ).SetUpdate( true ).OnComplete(() =>
        {
            // ロード画面を表示させる
            m_LodingText.enabled = true;
            m_LodingImage.fillAmount = 0;
            m_LodingImage.enabled = true;
            // 読み込み開始
            StartCoroutine(LoadSceneAndWait(_sceneName , _fadeTime , _isDeath ));
        });

        m_CurrentScene = _scene;
    }

    private IEnumerator LoadSceneAndWait(string _sceneName , float _fadeTime , bool _isDeath = false)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(_sceneName);
        
        // 読み込みが完了するまで進捗率を表示し続ける
        while (!async.isDone)
        {
            m_LodingImage.fillAmount = async.progress;
            yield return null;
        }

        // ロード画面を非表示にする
        m_LodingText.enabled = false;
        m_LodingImage.enabled = false;
        m_FadeFilter.DOFade( 0f, _fadeTime).SetUpdate(true).OnComplete( () =>
        {
            // フィルターを非表示にする
            m_FadeFilter.enabled = false;
        });

        // 死亡時の演出はほんの少し長めに、余韻をもたせる感じ
        if(_isDeath)
        {
            m_DeathImage.DOFade( 0f , _fadeTime * 4f).SetUpdate(true).OnComplete(() =>
            {
                // 死亡画像を非表示にする
                m_DeathImage.enabled = false;
            });
        }
    }

    public SCENE GetCurrentScene()
    {
        return m_CurrentScene;
    }

    public Scene GetCurrentSceneData()
    {
        return SceneManager.GetActiveScene();
    }
}
