/*
 * Lets subclasses place UI over a world object: the target's position is projected to screen
 * pixels with the world camera, then mapped into the canvas rectangle's local space with the UI
 * camera.
 */
using UnityEngine;

/// <summary>
/// ワールドの物にUIを合わせるための共通処理
/// </summary>
public class SelnobexMonoBehaviour : MonoBehaviour
{
    /// <summary>
    /// ワールドカメラ→キャンバスという順番で座標変換し、キャンバス内の位置を返す
    /// </summary>
    protected Vector2 ConvertTransfToCameraRect(Transform _target, Camera _worldCamera, Camera _uiCamera, RectTransform _canvasRect)
    {
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(_worldCamera, _target.position);

        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasRect, screenPos, _uiCamera, out localPos);

        return localPos;
    }
}
