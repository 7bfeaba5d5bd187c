/*
 * Owns one BGM track, one environment track and a ring of eight SE sources, all added to its own
 * object in Awake. Each track keeps data volume, fade and user volume as separate factors, so a
 * fade or a settings change recomputes the volume without losing the others. An SE takes its
 * volume once, when it starts. User volumes are read from PlayerPrefs at start and only written
 * back by SaveSoundSetting.
 */
using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// BGM・環境音・SE の再生。シーンをまたいで残るシングルトン。
/// 鳴る音量 = データの音量 (BGM_DEFAULT_VOL, SeParam.DefaultVol/100) × 呼び出し側の音量 × ユーザー音量/100。
/// </summary>
public class SoundMgr : MonoBehaviour
{
    public static SoundMgr I
    {
        get;
        private set;
    } = null;

    // ユーザーが設定した音量 (0..100)
    public int m_BgmUserVol = 100;
    public int m_SeUserVol = 100;
    public int m_EnvUserVol = 100;

    // 音量設定のセーブ用キー
    private const string BGM_VOL_KEY = "BGM_VOL";
    private const string SE_VOL_KEY = "SE_VOL";
    private const string ENV_VOL_KEY = "ENV_VOL";

    // 同時に鳴らせる SE の数
    private const int SE_SOURCE_NUM = 8;

    private Track m_Bgm;
    private Track m_Env;
    private AudioSource[] m_SeSources = new AudioSource[SE_SOURCE_NUM];
    /// <summary>
    /// Index of the SE source to use next; it wraps, so the ninth call reuses the first source and
    /// cuts off its sound.
    /// </summary>
    private int m_NextSeSource = 0;

    /// <summary>
    /// BGM か環境音の一本。フェードは倍率 m_Fade (0..1) を動かし、ユーザー音量はいつ変えても効く。
    /// </summary>
    private class Track
    {
        private AudioSource m_Source;
        /// <summary>
        /// Read on every volume update, so changing the manager's field and then calling
        /// UpdateVolume is enough.
        /// </summary>
        private Func<int> m_UserVol;
        private float m_Vol = 1f;       // データの音量 × 呼び出し側の音量
        private float m_Fade = 1f;      // フェードの倍率
        /// <summary>
        /// The running fade tween, killed before any new fade starts.
        /// </summary>
        private Tween m_Tween = null;

        public Track(AudioSource _source, Func<int> _userVol)
        {
            m_Source = _source;
            m_UserVol = _userVol;
        }

        public void Play(AudioClip _clip, float _vol, bool _loop, float _fade)
        {
            m_Vol = _vol;
            m_Source.loop = _loop;
            // 同じ曲が鳴っていれば頭から流し直さない (低HPのBGMはダメージのたびに呼ばれる)
            if (!m_Source.isPlaying || m_Source.clip != _clip)
            {
                m_Source.clip = _clip;
                // A new clip starts silent and fades in; a clip that is already playing keeps its
                // current fade and fades back to full from there.
                m_Fade = 0f;
                m_Source.Play();
            }
            // With a _fade of 0, this sets full volume at once.
            FadeTo(1f, _fade, false);
        }

        // _time が 0 以下ならすぐに変える。_stop なら終わりで止める
        public void FadeTo(float _end, float _time, bool _stop)
        {
            if (m_Tween != null)
            {
                // Killing the old tween also drops its OnComplete, so a fade-out interrupted by
                // Play never stops the new clip.
                m_Tween.Kill();
                m_Tween = null;
            }
            if (_time <= 0f)
            {
                SetFade(_end);
                if (_stop) m_Source.Stop();
                return;
            }
            // SetUpdate(true) runs the fade on unscaled time, so fades continue while
            // Time.timeScale is 0.
            m_Tween = DOTween.To(() => m_Fade, SetFade, _end, _time).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
            {
                if (_stop) m_Source.Stop();
            });
        }

        private void SetFade(float _fade)
        {
            m_Fade = _fade;
            UpdateVolume();
        }

        public void UpdateVolume()
        {
            // Example: data volume 0.5, fade 0.8 and user volume 50 give 0.5 × 0.8 × 50 / 100 =
            // 0.2.
            m_Source.volume = m_Vol * m_Fade * m_UserVol() / 100f;
        }
    }

    private void Awake()
    {
        // 2つ目以降はオブジェクトごと消し、最初のものだけがシーンをまたいで残る
        if (I != null)
        {
            Destroy(gameObject);
            return;
        }

        I = this;
        DontDestroyOnLoad(gameObject);

        m_BgmUserVol = PlayerPrefs.GetInt(BGM_VOL_KEY, 100);
        m_SeUserVol = PlayerPrefs.GetInt(SE_VOL_KEY, 100);
        m_EnvUserVol = PlayerPrefs.GetInt(ENV_VOL_KEY, 100);

        m_Bgm = new Track(gameObject.AddComponent<AudioSource>(), () => m_BgmUserVol);
        m_Env = new Track(gameObject.AddComponent<AudioSource>(), () => m_EnvUserVol);
        for (int i = 0; i < m_SeSources.Length; i++)
        {
            m_SeSources[i] = gameObject.AddComponent<AudioSource>();
        }
    }

    public void PlaySe(SeType _type, float _vol = 1f, float _pitch = 1f, float _delay = 0f)
    {
        // SeParam は SeType の値を Id とする
        Entity_SeParam.Param param = MasterData.I.GetSeParamFromId((int)_type);

        // 順番に使い回す
        AudioSource source = m_SeSources[m_NextSeSource];
        // Example: after the source at index 7 is used, the index wraps back to 0.
        m_NextSeSource = (m_NextSeSource + 1) % m_SeSources.Length;

        source.clip = LoadResource.LoadAt<AudioClip>(ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.SeClip) + param.FileName);
        // Example: a DefaultVol of 80, a _vol of 1 and a user volume of 50 give 0.8 × 1 × 0.5 =
        // 0.4; a later change to the SE user volume does not touch sounds already playing.
        source.volume = param.DefaultVol / 100f * _vol * m_SeUserVol / 100f;
        source.pitch = _pitch;
        source.PlayDelayed(_delay);
    }

    public void PlayBgm(BgmType _type, float _vol = 1f, bool _loop = true, float _fade = 0f)
    {
        m_Bgm.Play(LoadResource.LoadAt<AudioClip>(SoundDefine.GetBgmPath(_type)), SoundDefine.BGM_DEFAULT_VOL * _vol, _loop, _fade);
    }

    public void StopBgm(float _fade = 0f)
    {
        m_Bgm.FadeTo(0f, _fade, true);
    }

    public void PlayEnvSe(EnvSoundType _type, float _vol = 1f, bool _loop = true)
    {
        // Environment sounds always start without a fade and use _vol directly, with no default
        // multiplier.
        m_Env.Play(LoadResource.LoadAt<AudioClip>(SoundDefine.GetEnvClipPath(_type)), _vol, _loop, 0f);
    }

    public void StopEnv(float _fade = 0f)
    {
        m_Env.FadeTo(0f, _fade, true);
    }

    /// <summary>
    /// 広告の前に BGM と環境音を消す (止めずに音量だけ 0 にする)
    /// </summary>
    public void FadeVolOffBgmAndEnv(float _time)
    {
        m_Bgm.FadeTo(0f, _time, false);
        m_Env.FadeTo(0f, _time, false);
    }

    /// <summary>
    /// 広告の後に音量を戻す。止まっているものは止まったまま
    /// </summary>
    public void FadeRePlayBgmAndEnv(float _time)
    {
        m_Bgm.FadeTo(1f, _time, false);
        m_Env.FadeTo(1f, _time, false);
    }

    public void ChangedBgmVolByUser(int _vol)
    {
        m_BgmUserVol = _vol;
        m_Bgm.UpdateVolume();
    }

    public void ChangedSeVolByUser(int _vol)
    {
        // There is no live update here; only SEs started after this call use the new volume.
        m_SeUserVol = _vol;
    }

    public void ChangedEnvVolByUser(int _vol)
    {
        m_EnvUserVol = _vol;
        m_Env.UpdateVolume();
    }

    public void SaveSoundSetting()
    {
        // User volumes persist only when this is called; the Changed methods do not save.
        PlayerPrefs.SetInt(BGM_VOL_KEY, m_BgmUserVol);
        PlayerPrefs.SetInt(SE_VOL_KEY, m_SeUserVol);
        PlayerPrefs.SetInt(ENV_VOL_KEY, m_EnvUserVol);
        PlayerPrefs.Save();
    }
}
