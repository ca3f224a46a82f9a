/*
 * Classifies a width and height as one of a few named screen ratios. Each GetAspectRatio overload
 * divides width by height and searches for the smallest whole multiplier that makes the quotient a
 * whole number to two decimal places. It then builds an enum name such as ASPECT16BY9 from the
 * result, and RatioToOption parses that name, falling back to ASPECT_UNKNOWN. The overloads differ
 * only in taking ints or a Vector2 and in optionally logging the ratio.
 */
using System;
using UnityEngine;

public static class AspectRatio {
    /// <summary>
    /// The member names are matched as text by RatioToOption, so renaming one changes which ratios
    /// can be returned.
    /// </summary>
    public enum AspectRatioOptions {
        ASPECT4BY3, 
        ASPECT3BY2, 
        ASPECT5BY3, 
        ASPECT16BY9, 
        ASPECT16BY10, 
        ASPECT_UNKNOWN
    };

    /// <summary>
    /// Formats the pair as ASPECT{width}BY{height}; whole floats such as 16 and 9 print without
    /// decimals, giving ASPECT16BY9, and any name not in AspectRatioOptions yields ASPECT_UNKNOWN.
    /// </summary>
    private static AspectRatioOptions RatioToOption(Vector2 ratio) {
        return String.Format("ASPECT{0}BY{1}", ratio.x, ratio.y).ToEnum(AspectRatioOptions.ASPECT_UNKNOWN);
    }

    /// <summary>
    /// <para>Calculates common aspect ratio.</para>
    /// <para>Common aspect ratio types are:</para>
    /// <para>ASPECT4BY3, ASPECT3BY2, ASPECT5BY3, ASPECT16BY9, ASPECT16BY10, ASPECT_UNKNOWN</para>
    /// <para>All other resolution ratios are considered non-common.</para>
    /// </summary>
    /// <param name="x">Your width, e.g. 1920</param>
    /// <param name="y">Your height, e.g. 1080</param>
    /// <returns>Type of ratio from provided 'AspectRatioOptions'</returns>
    public static AspectRatioOptions GetAspectRatio(int x, int y) {
        // For 1920x1080 the quotient is about 1.7778; multiplier 1 gives 1.78 against 2, and the
        // first match is 9, where 16.00 equals 16, so the ratio becomes 16 by 9.
        float aspect = (float)x/y;

        int i = 0;
        while (true) {
            i++;
            // Rounding to two decimals absorbs float error, so 1024x768 still matches at
            // multiplier 3 even if the product is a hair off 4.
            if (Math.Round(aspect * i, 2) == Mathf.RoundToInt(aspect * i))
                break;
        }

        // The rounded product and the multiplier become the two numbers in the enum name.
        return RatioToOption(new Vector2((float)Math.Round(aspect * i, 2), i));
    }

    /// <summary>
    /// <para>Calculates common aspect ratio.</para>
    /// <para>Common aspect ratio types are:</para>
    /// <para>ASPECT4BY3, ASPECT3BY2, ASPECT5BY3, ASPECT16BY9, ASPECT16BY10, ASPECT_UNKNOWN</para>
    /// <para>All other resolution ratios are considered non-common.</para>
    /// </summary>
    /// <param name="xy">Vector2 of your width and height, e.g. Vector2(1920, 1080)</param>
    /// <returns>Type of ratio from provided 'AspectRatioOptions'</returns>
    public static AspectRatioOptions GetAspectRatio(Vector2 xy) {
        // Same search as the int overload, applied to the vector's components.
        float aspect = xy.x/xy.y;

        int i = 0;
        while (true) {
            i++;
            if (Math.Round(aspect * i, 2) == Mathf.RoundToInt(aspect * i))
                break;
        }

        return RatioToOption(new Vector2((float)Math.Round(aspect * i, 2), i));
    }

    /// <summary>
    /// <para>Calculates common aspect ratio.</para>
    /// <para>Common aspect ratio types are:</para>
    /// <para>ASPECT4BY3, ASPECT3BY2, ASPECT5BY3, ASPECT16BY9, ASPECT16BY10, ASPECT_UNKNOWN</para>
    /// <para>All other resolution ratios are considered non-common.</para>
    /// </summary>
    /// <param name="x">Your width, e.g. 1920</param>
    /// <param name="y">Your height, e.g. 1080</param>
    /// <param name="debug">Log to console / debug window</param>
    /// <returns>Type of ratio from provided 'AspectRatioOptions'</returns>
    public static AspectRatioOptions GetAspectRatio(int x, int y, bool debug) {
        float aspect = (float)x/y;

        int i = 0;
        while (true) {
            i++;
            if (Math.Round(aspect * i, 2) == Mathf.RoundToInt(aspect * i))
                break;
        }

        // The log prints the unrounded product, which can differ in its last digits from the
        // rounded value used for the enum name.
        if (debug)
            Debug.Log("Aspect ratio is " + aspect*i + ":" + i + " (Resolution: " + x + "x" + y + ")");

        return RatioToOption(new Vector2((float)Math.Round(aspect * i, 2), i));
    }

    /// <summary>
    /// <para>Calculates common aspect ratio.</para>
    /// <para>Common aspect ratio types are:</para>
    /// <para>ASPECT4BY3, ASPECT3BY2, ASPECT5BY3, ASPECT16BY9, ASPECT16BY10, ASPECT_UNKNOWN</para>
    /// <para>All other resolution ratios are considered non-common.</para>
    /// </summary>
    /// <param name="xy">Vector2 of your width and height, e.g. Vector2(1920, 1080)</param>
    /// <param name="debug">Log to console / debug window</param>
    /// <returns>Type of ratio from provided 'AspectRatioOptions'</returns>
    public static AspectRatioOptions GetAspectRatio(Vector2 xy, bool debug) {
        float aspect = xy.x/xy.y;

        int i = 0;
        while (true) {
            i++;
            if (Math.Round(aspect * i, 2) == Mathf.RoundToInt(aspect * i))
                break;
        }

        if (debug)
            Debug.Log("Aspect ratio is " + aspect*i + ":" + i + " (Resolution: " + xy.x + "x" + xy.y + ")");

        return RatioToOption(new Vector2((float)Math.Round(aspect * i, 2), i));
    }

    /// <summary>
    /// Enum.IsDefined checks the exact, case-sensitive name first, so Enum.Parse is only reached
    /// for a defined member.
    /// </summary>
    static TEnum ToEnum<TEnum>(this string strEnumValue, TEnum defaultValue) {
        if (!Enum.IsDefined(typeof(TEnum), strEnumValue))
            return defaultValue;

        return (TEnum)Enum.Parse(typeof(TEnum), strEnumValue);
    }
}
