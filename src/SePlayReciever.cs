/*
 * Receives sound-effect requests and plays them through SoundMgr with volume and pitch set by
 * type. Footsteps also call RndBagShake, which adds two quiet bag sounds and, two times in three,
 * a shake sound.
 */
using UnityEngine;

/// <summary>
/// AnimatorからSe用イベントを受け付けるコンポーネント
/// </summary>
public class SePlayReciever : MonoBehaviour
{
	/// <summary>
	/// SEを再生
	/// </summary>
	public void RcvPlaySe(SeType _type)
	{
		float volume = 1.0f;
		float pitch = 1.0f;
		// Types without a case play at volume 1 and pitch 1.
		switch(_type)
		{
		case SeType.DeepleFootStep:
			// Footsteps play at 0.7 volume with a slightly raised pitch between 1.05 and 1.15.
			pitch = UnityEngine.Random.Range(1.05f, 1.15f);
			volume = 0.7f;
			RndBagShake();
			break;
		case SeType.OpenBag:
			pitch = UnityEngine.Random.Range(0.7f, 1.0f);
			break;

		}

		SoundMgr.I.PlaySe(_type, volume, pitch);

	}

	/// <summary>
	/// バッグを開く音を再生し、数秒後にバッグが揺れる音をピッチとランダムで再生
	/// </summary>
	private void RndBagShake()
	{
		float rndPitch = 1.0f;
		//バッグが開く音を再生
		rndPitch = UnityEngine.Random.Range(0.7f, 1.0f);
		SoundMgr.I.PlaySe(SeType.OpenBag, 0.3f, rndPitch,0.04f);

		//バッグが閉まる音を再生
		rndPitch = UnityEngine.Random.Range(0.7f, 1.0f);
		SoundMgr.I.PlaySe(SeType.OpenBag, 0.3f, rndPitch, 0.28f);

		//バッグのシェイク音をランダムで再生
		switch (UnityEngine.Random.Range(0, 3))
		{
			case 0:
                rndPitch = UnityEngine.Random.Range(1.4f, 1.7f);
				SoundMgr.I.PlaySe(SeType.DeepleBagShake01, 1.0f, rndPitch, 0.28f);
				break;
			case 1:
                rndPitch = UnityEngine.Random.Range(1.2f, 1.5f);
                SoundMgr.I.PlaySe(SeType.DeepleBagShake02, 1.0f, rndPitch, 0.28f);
                break;
            case 2:
                //Nothing
                break;
		}
   
	}
}
