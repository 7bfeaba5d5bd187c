/*
 * Shows a count as green lamps, with the remaining lamps gray.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ベース画面メモリーの状態をランプで知らせる
/// </summary>
public class MemoryLampGroup : MonoBehaviour
{
	[SerializeField] private Image[] m_LampImage;

	/// <summary>
	/// 現在の水色の数を設定
	/// </summary>
	public void SetLamp(int _litCount)
    {
		// For example, 6 lights four lamps and -1 lights none; lamps past the fourth always stay
		// gray.
		_litCount = Mathf.Clamp(_litCount, 0, 4);

		for(int i = 0; i < m_LampImage.Length; i++)
        {
			if(i < _litCount)
			{
				m_LampImage[i].color = Color.green;
            }
            else
            {
				m_LampImage[i].color = Color.gray;
			}
        }
    }
}
