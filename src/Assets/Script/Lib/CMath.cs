using System;

public class CMath
{
    // 兩個區間 [aMin, aMax] 與 [bMin, bMax] 是否重疊
    public static bool IsInside(float aMin, float aMax, float bMin, float bMax)
    {
        return aMin <= bMax && bMin <= aMax;
    }

    // 注意參數順序: (value, max, min)
    public static T Clamp<T>(T value, T max, T min) where T : IComparable<T>
    {
        if (value.CompareTo(min) < 0)
            return min;
        if (value.CompareTo(max) > 0)
            return max;
        return value;
    }
}
