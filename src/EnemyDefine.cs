/*
 * Holds values for enemies during a dive. EnemyTargetRandomOffset gives a fresh offset on each
 * call; BatMove adds it to the dummy player's position when choosing a chase target.
 */
using UnityEngine;

/// <summary>
/// 潜水中に使用されるEnemyキャラに関する定数などが定義されているクラス
/// </summary>
public static class EnemyDefine
{
    private static float m_EnemySpawnVectMaxX = 8f;     //敵が出現するx軸座標のmax値
    public static float EnemySpawnVectMaxX
    {
        get { return m_EnemySpawnVectMaxX; }
    }
    
    /// <summary>
    /// 敵のターゲット座標をプレイヤーのキャラ座標の周辺でランダムに
    /// 決める処理で使用する値
    /// </summary>
    /// <returns></returns>
    public static Vector2 EnemyTargetRandomOffset()
    {
        Vector2 targetOffset = Vector2.zero;
        targetOffset.x = 0f;
        // Float Random.Range includes both ends, so targets sit anywhere from 2 units below the
        // player up to level with it, with x unchanged.
        targetOffset.y = Random.Range(-2f, 0f);
        return targetOffset;
    }
    /// <summary>
    /// ナイトメアエリア時の敵画像表示の拡張度
    /// </summary>
    public static float NIGHTMARE_ENEMY_SIZE_RATE_MAX = 1.8f;
}
