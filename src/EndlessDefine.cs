/*
 * Maps an endless-labyrinth stage number onto a layer and a level, ten stages per layer, and
 * derives difficulty values from the layer. LevelInEndless and LayerInEndless perform the split.
 * The enemy rate uses the layer directly. Boss HP and boss spawn time shift the layer by five and
 * reuse DiveDefine's tables up to the final layer from master data; past that they grow with each
 * extra layer within clamps. Two converters find a master stage row whose Layer equals the endless
 * layer or level.
 */
using UnityEngine;

//迷宮で使用される値を定義しているクラス
public static class EndlessDefine
{
    public static int STAGE_NUM_ENDLESS
    {
        get { return 10; }
    }

    /// <summary>
    /// 無限迷路のゴール深度
    /// </summary>
    public static uint GOAL_DEEP_ENDLESS
    {
        get { return 340; }
    }


    public static int LevelInEndless(int _stageNo)
    {
        // Adding STAGE_NUM_ENDLESS before the modulo keeps results non-negative for stage numbers
        // down to -10, and a remainder of 0 becomes 10, so levels run from 1 to 10. For example,
        // stage 23 gives level 3 and stage 30 gives 10.
        int level = (_stageNo + STAGE_NUM_ENDLESS) % STAGE_NUM_ENDLESS;
        if (level == 0)
        {
            level = STAGE_NUM_ENDLESS;
        }

        return level;
    }
    public static int LayerInEndless(int _stageNo)
    {
        // Stages 0 to 9 give layer 1 and stages 10 to 19 give layer 2; stage 23 gives (23 + 10) /
        // 10 = 3.
        int layer = (_stageNo + STAGE_NUM_ENDLESS) / STAGE_NUM_ENDLESS;

        return layer;
    }

    private static float ENEMY_RATE_DEFAULT_ENDLESS = 1.5f;
    private static float ADD_ENEMY_RATE = 0.2f;
    private static float ENEMY_RATE_MAX = 5f;
    /// <summary>
    /// 無限迷宮用の
    /// 敵出現頻度割合
    /// </summary>
    public static float ENEMY_RATE_ENDLESS(int _stageNo)
    {
        float rate = ENEMY_RATE_DEFAULT_ENDLESS;
        int layer = LayerInEndless(_stageNo);
        // For example, layer 3 gives 1.5 + 0.2 * 3 = 2.1. From layer 18 on, the sum passes 5, and
        // the clamp holds it at 5.
        rate = ENEMY_RATE_DEFAULT_ENDLESS + ADD_ENEMY_RATE * layer;
        rate = Mathf.Clamp(rate, ENEMY_RATE_DEFAULT_ENDLESS, ENEMY_RATE_MAX);
        return rate;
    }



    /// <summary>
    /// 無限迷路の宝生成数
    /// </summary>
    public static int ITEM_NUM_ENDLESS_DIVE(int _stageNo)
    {
        return 3;
    }


    /// <summary>
    /// 無限迷路のボスの
    /// （敵生成時間）
    /// 
    /// 潜るごとに敵の出現頻度が増える
    /// </summary>
    /// <returns></returns>
    public static float GetTimeEnemySpawnInEndlessBoss(int _stageNo)
    {
        float time = 4f;

        int layer = LayerInEndless(_stageNo);
        // With a final layer of 10, layer 3 shifts to 8 and takes DiveDefine's 2.9. Layer 7 shifts
        // to 12, takes the layer-10 value 2.5 and subtracts 0.2, giving 2.3. The clamp keeps
        // deeper layers between 0.5 and 6.
        layer += 5;
        if (layer <= CommonDefine.LAST_LAYER_NO)
        {
            time = DiveDefine.TimeEnemySpawnInBossBattle(layer);
        }
        else
        {
            time = DiveDefine.TimeEnemySpawnInBossBattle(CommonDefine.LAST_LAYER_NO);
            int layerAdd = layer - CommonDefine.LAST_LAYER_NO;
            float reduceTime = layerAdd * 0.1f;     //1層深くなるごとに時間を少しずつ減らす

            time -= reduceTime;

            time = Mathf.Clamp(time, 0.5f, 6f);
        }

        return time;
    }
    /// <summary>
    /// 無限迷路のボスのHP
    /// </summary>
    public static int BossHP(int _stage)
    {
        int layer = LayerInEndless(_stage);
        int hp = 100;
        // With a final layer of 10, layer 3 shifts to 8 and gets DiveDefine's 280. Layer 7 shifts
        // to 12 and gets 330 + 2 * 25 = 380. Past the final layer the clamp to 150–500 caps
        // growth, and the cap is reached from shifted layer 17 on.
        layer += 5;
        if (layer <= CommonDefine.LAST_LAYER_NO)
        {
            hp = DiveDefine.BossHP(layer);
        }
        else
        {
            hp = DiveDefine.BossHP(CommonDefine.LAST_LAYER_NO);
            int layerAdd = layer - CommonDefine.LAST_LAYER_NO;
            int addHp = layerAdd * 25;
            hp += addHp;

            hp = Mathf.Clamp(hp, 150, 500);
        }

        return hp;
    }
    /// <summary>
    /// 無限迷宮での敵一体あたりの経験値
    /// </summary>
    /// <returns></returns>
    public static int ExpPerEnemyInEndless()
    {
        int exp = 50;

        int lastStageId = MasterData.I.GetAllStageParam().param.Count - 1;
        // The row at the middle id, (Count - 1) / 2 with integer division, stands in for the whole
        // table's ExpPerEnemy; 41 rows give id 20. If no row comes back, the default 50 stays.
        uint middleStageId = (uint)lastStageId / 2;

        Entity_StageParam.Param param = MasterData.I.GetStageParamFromId(middleStageId);
        if (param != null)
        {
            exp = param.ExpPerEnemy;
        }

        return exp;
    }

    /// <summary>
    /// endlessStageNoから
    /// StageParam.ParamをGetするメソッド
    /// 
    /// DBはLayer10まで
    /// そのままGetしてしまうと存在しないレイヤー
    /// となってしまう
    /// 
    /// DBが作成されているLayerに補正をかける
    /// y=1:y=11
    /// </summary>
    /// <param name="_stageNo"></param>
    /// <returns></returns>
    public static Entity_StageParam.Param ConvertStageParamFromEndlessStage(int _stageNo)
    {
        int layer = LayerInEndless(_stageNo);
        int maxId = MasterData.I.GetAllStageParam().param.Count;
        int maxLayer = MasterData.I.GetStageParamFromId((uint)(maxId - 1)).Layer;
        // The layer wraps into 1 to maxLayer. Layer maxLayer + 1 maps to 1, and maxLayer stays.
        layer = (layer + maxLayer) % maxLayer;
        if (layer == 0)
        {
            layer = maxLayer;
        }
        // Returns the first row, from id 1 upward, whose Layer matches. Id 0 is never searched,
        // and if nothing matches, row 1 is returned.
        for(uint i = 1; i < maxId; i++)
        {
            if (MasterData.I.GetStageParamFromId(i).Layer == layer)
            {
                return MasterData.I.GetStageParamFromId(i);
            }
        }

        return MasterData.I.GetStageParamFromId(1);
    }


    /// <summary>
    /// endlessStageNoから
    /// EndlessStageが何Levelに相当するか算出するメソッド
    /// LEVELが同じなら出現モンスターの種類は同じなので、
    /// DBで定義されたStringImage/SpriteNoなら
    /// いくらレイヤーが違っても何レベルであるかだけ伝えれば
    /// どのレイヤーが担当するステージでも正常にスプライトが変更される
    /// </summary>
    /// <param name="_stageNo"></param>
    /// <returns></returns>
    public static Entity_StageParam.Param ConvertEndlessLevelForLayerData(int _stageNo)
    {
        Entity_StageParam.Param param = MasterData.I.GetStageParamFromId(1);

        int maxId = MasterData.I.GetAllStageParam().param.Count;
        // Unlike ConvertStageParamFromEndlessStage, this compares each row's Layer with the
        // endless level (1 to 10), so it returns the first row of the layer numbered like that
        // level. If no row matches, it returns row 1.
        int level = LevelInEndless(_stageNo);
        for (uint i = 1; i < maxId; i++)
        {
            if (MasterData.I.GetStageParamFromId(i).Layer == level)
            {
                return MasterData.I.GetStageParamFromId(i);
            }
        }

        return param;
    }
}
