using System.Collections.Generic;
using System;
using UnityEngine;


namespace JalsaZo.Numbers
{
    public static class xRandom
    {
        public enum VectorLimit { None, X, Y}

        /// <summary>
        /// Randomize Collection
        /// </summary>
        public static void Randomize<T>(this IList<T> Value)
        {
            System.Random rng = new System.Random();
            int count = Value.Count;
            while (count > 1)
            {
                count--;
                // Next(count + 1) returns 0..count, so an element may stay where it is.
                int random = rng.Next(count + 1);
                T value = Value[random];
                Value[random] = Value[count];
                Value[count] = value;
            }
        }

        /// <summary>
        /// Get random item from collection
        /// </summary>
        public static T RandomItem<T>(this IList<T> Value)
        { return Value[UnityEngine.Random.Range(0, Value.Count)]; }

        /// <summary>
        /// Set random 2d rotation for object
        /// </summary>
        public static void Random2DRotation(this GameObject Value)
        {
            Value.transform.eulerAngles = new Vector3(Value.transform.eulerAngles.x, Value.transform.eulerAngles.y, UnityEngine.Random.Range(0.0f, 360.0f));
        }

        /// <summary>
        /// Return true value depends on chance
        /// </summary>
        public static bool Chance(this float Value)
        { return UnityEngine.Random.Range(0, 100) < Value; }
        
        /// <summary>
        /// Return vector point at circle
        /// </summary>
        public static Vector2 GetPointAtCircle(float MinRadius, float MaxRadius, VectorLimit Limits = VectorLimit.None, float LimitValue = 0.5f, float LimitChance = 50.0f)
        {
            Vector2 BaseVector = UnityEngine.Random.insideUnitCircle;

            if (Limits == VectorLimit.X)
            {
                if (Chance(LimitChance))
                {
                    // This pins y to -1 or 1 and clamps x, so |v| can exceed 1 and the point can
                    // land beyond MaxRadius. (0.5, 1) has length about 1.118.
                    BaseVector = new Vector2(Mathf.Clamp(BaseVector.x, -LimitValue, LimitValue), UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1);
                }
            }

            if (Limits == VectorLimit.Y)
            {
                if (Chance(LimitChance))
                {
                    BaseVector = new Vector2(UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1, Mathf.Clamp(BaseVector.y, -LimitValue, LimitValue));
                }
            }

            // A zero vector normalizes to zero and gives the origin, not MinRadius.
            return BaseVector.normalized * MinRadius + BaseVector * (MaxRadius - MinRadius);
        }

        /// <summary>
        /// Range random with special case
        /// </summary>
        public static int Range(int Min, int Max, int Exception)
        {
            int ExceptionCache = Exception;
            int Result = Exception;

            do
            {
                Result = UnityEngine.Random.Range(Min, Max);
            }
            while (ExceptionCache == Result);

            return Result;
        }
    }

    public static class xShrink
    {
        /// <summary>
        /// Convert a number to human readable short value.
        /// Example: 1AA, 100M, 5B, 5K and etc.
        /// </summary>
        public static string Shrink<T>(this T Value)
        {
            return ShrinkWorker(Convert.ToInt64(Value));
        }

        /// <summary>
        /// Convert a number to special formated value with dot.
        /// Example: 1.000.000, 10.000.000 and etc.
        /// </summary>
        public static string Format<T>(this T Value)
        {
            return string.Format("{0:N0}", Value);
        }

        /// <summary>
        /// Worker for Shrink<T> extension
        /// </summary>
        public static string ShrinkWorker(long Value)
        {
            if (Value >= 10000000000000000) // 10 q
                return ((double)Value / 1e15).ToString("0.#AA");
            else if (Value >= 1000000000000000) // 1 q
                return ((double)Value / 1e15).ToString("0.##AA");

            else if (Value >= 10000000000000) // 10 t
                return ((double)Value / 1e012).ToString("0.#BB");
            else if (Value >= 1000000000000) // 1 t
                return ((double)Value / 1e012).ToString("0.##BB");

            else if (Value >= 10000000000) // 10 b
                return ((double)Value / 1e9).ToString("0.#B");
            else if (Value >= 1000000000) // 1 b
                return ((double)Value / 1e9).ToString("0.##B");

            else if (Value >= 100000000) // 100 m
                return ((double)Value / 1e6).ToString("0.#M");
            else if (Value >= 1000000) // 1 m
                return ((double)Value / 1e6).ToString("0.##M");

            else if (Value >= 100000) // 100 k
                return ((double)Value / 1e3).ToString("0.#K");
            else if (Value >= 1000) // 1 k
                return ((double)Value / 1e3).ToString("0.##K");

            else
                return Value.ToString("#,0");
        }
    }

    public static class xMathf
    {
        /// <summary>
        /// Return value of argument, in compare with total
        /// </summary>
        public static float PercentFromNumber<T>(this T Value, T MaxNumber, bool ClampToOne = false)
        {
            return Convert.ToSingle(Value) / Convert.ToSingle(MaxNumber) * (ClampToOne ? 1.0f : 100.0f);
        }

        /// <summary>
        /// Cycling multiple numbers
        /// </summary>
        public static float CycleSum(this float Value, int Count)
        {
            float Result = 1.0f;

            for (int i = 0; i < Count; i++)
                Result *= Value;

            return Result;
        }
    }
}
