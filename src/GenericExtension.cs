/*
 * Null-guarded helpers: TryGet applies a function to a value, and returns a default instead when
 * that value is null.
 */
using System;

public static class GenericExtension
{
    public static TSecond TryGet<TFirst, TSecond>(this TFirst item1, Func<TFirst, TSecond> getItem2)
    {
        return item1.TryGet(getItem2, default(TSecond));
    }

    public static TSecond TryGet<TFirst, TSecond>(this TFirst item1, Func<TFirst, TSecond> getItem2, TSecond defaultValue)
    {
        return item1 == null ? defaultValue : getItem2(item1);
    }
}
