/// <summary>
/// Holds a diver's stats as a serializable value type; the constructor defaults rate fields to 1.0
/// and the slot and punch-length extras to 0. Being a struct, it is copied on assignment, so
/// changes to a copy do not reach the original.
/// </summary>
[System.Serializable]
public struct DeepleParam
{
    public int Hp;
    /// <summary>
    /// Float field, though the constructor takes the stamina as an int.
    /// </summary>
    public float Stamina;
    public float DownSpeedRate;
    public float UpSpeedRate;
    public float RopeTech;
    /// <summary>
    /// DeepleLight divides its turn tween time by this rate, so 2 halves the turn time.
    /// </summary>
    public float TurnSpeedRate;
    public float CoolTimeRate;
    public int AddBackPackSlot;
    public float AddDropItemRate;
    /// <summary>
    /// DeepleLight uses it as the closed light-mask scale.
    /// </summary>
    public float NightViewSize;
    public float AddRateExp;
    public float AddBombRate;
    public float AddLightningRate;
    public float AddPunchLength;
    public float AddSellValueRate;

    /// <summary>
    /// new DeepleParam() with no arguments binds to the implicit parameterless struct constructor
    /// and yields all zeros, not these defaults.
    /// </summary>
    public DeepleParam(
        int _hp = 10,
        int _stamina = 100,
        float _downSpeedRate = 1.0f,        // 潜行速度
        float _upSpeedRate = 1.0f,          // 浮上速度
        float _ropeTech = 1.0f,             // ロープの延長率
        float _turnSpeedRate = 1.0f,        // 方向転換速度
        float _coolTime = 1.0f,             // 錠剤効果の延長率
        int _addSlot = 0,                   // スロット増加量
        float _addPopItemRate = 1.0f,       // アイテムのドロップ上昇率
        float _nightViewSize = 1.0f,        // 暗闇視界サイズ
        float _addRateExp = 1.0f,           // 経験値増加量
        float _addbombRate = 1.0f,          // 爆弾の威力
        float _addLightningRate = 1.0f,     // ライトニングの威力
        float _addPunchLength = 0.0f,       // パンチの距離
        float _addSellValueRate = 1.0f      // 回収物売却額
        )
    {
        Hp = _hp;
        Stamina = _stamina;
        DownSpeedRate = _downSpeedRate;
        UpSpeedRate = _upSpeedRate;
        RopeTech = _ropeTech;
        TurnSpeedRate = _turnSpeedRate;
        CoolTimeRate = _coolTime;
        AddBackPackSlot = _addSlot;
        AddDropItemRate = _addPopItemRate;
        NightViewSize = _nightViewSize;
        AddRateExp = _addRateExp;
        AddBombRate = _addbombRate;
        AddLightningRate = _addLightningRate;
        AddPunchLength = _addPunchLength;
        AddSellValueRate = _addSellValueRate;
    }
}
