using System;

namespace GameRules
{
    /// <summary>
    /// Static numeric helpers: factorial, half-up rounding, linear remapping with optional
    /// clamping, int and float clamps, and a ZocType minimum that treats NoZoc as absent.
    /// </summary>
    public static class WBMath
    {
        public static int Factoriel(int n)
        {
            // Negative input logs an error and returns 0, and 0 returns 1. From 13 upward the
            // product no longer fits in an int.
            if (n < 0)
            {
                WBDebug.LogError("Factoriel of negative value");
                return 0;
            }
            else if (n == 0)
                return 1;
            else
            {
                int factoriel = 1;
                for (int i = n; i > 1; --i)
                {
                    factoriel *= i;
                }
                return factoriel;
            }
        }

        [Obsolete("Use Math.Round(double) instead.")]
        public static int Round(double value)
        {
            double floorValue = Math.Floor(value);
            // Halves round up: 2.5 gives 3 and -2.5 gives -2. Math.Round(double) rounds halves to
            // even, so 2.5 gives 2 there.
            if (value - floorValue < 0.5)
                return (int)floorValue;
            else
                return (int)(floorValue + 1);
        }

        public static float Lerp(float value, float min, float max, float minResult = 0f, float maxResult = 1f)
        {
            // Maps value linearly from [min, max] onto [minResult, maxResult] without clamping:
            // with min 10 and max 20, value 15 gives 0.5 and value 25 gives 1.5. Equal min and max
            // divide by zero.
            float result = (value - min) / (max - min);
            result *= (maxResult - minResult);
            result += minResult;
            return result;
        }

        public static float LerpClamped(float value, float min, float max, float minResult = 0f, float maxResult = 1f)
        {
            float result = Lerp(value: value, min: min, max: max, minResult: minResult, maxResult: maxResult);
            // Clamps into the result range whichever bound is larger. For minResult 100 and
            // maxResult 0, value 5 on [10, 20] first gives 150 and is brought back to 100.
            if (maxResult > minResult)
            {
                result = Math.Min(result, maxResult);
                result = Math.Max(result, minResult);
            }
            else
            {
                result = Math.Min(result, minResult);
                result = Math.Max(result, maxResult);
            }
            return result;
        }

        public static float Clamp(float value, float min, float max)
        {
            float result = value;
            result = Math.Min(result, max);
            // Max is applied last, so min wins when min exceeds max.
            result = Math.Max(result, min);
            return result;
        }

        public static int Clamp(int value, int min, int max)
        {
            int result = value;
            result = Math.Min(result, max);
            result = Math.Max(result, min);
            return result;
        }

        public static ZocType MinZocType(ZocType a, ZocType b)
        {
            // NoZoc yields the other argument, so two NoZoc give NoZoc; otherwise the lower
            // underlying value wins.
            if (a == ZocType.NoZoc)
                return b;
            else if (b == ZocType.NoZoc)
                return a;
            else if ((int)a < (int)b)
                return a;
            else
            {
                return b;
            }
        }
    }
}
