/// <summary>
/// 値のチェック
/// </summary>
public static class SelnobexCheck
{
    /// <summary>
    /// _min～_max（両端を含む）に収める。_useOutValue なら範囲外は端ではなく _outValue にする
    /// </summary>
    public static int Clamp(int _value, int _min, int _max, bool _useOutValue, int _outValue)
    {
        // In-range values, the two ends included, come back unchanged.
        if (_value >= _min && _value <= _max)
        {
            return _value;
        }

        if (_useOutValue)
        {
            return _outValue;
        }

        // For example, Clamp(7, 0, 5, false, -1) returns 5, while with _useOutValue set it returns
        // -1.
        return (_value < _min) ? _min : _max;
    }
}
