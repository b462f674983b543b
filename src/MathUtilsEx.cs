using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MathUtilsEx
{
    /// <summary>
    /// Solves point = x·a + y·b + z·c with z taken as 1 − x − y. triple_product is a·(b×c).
    /// </summary>
    public static Vector3 GetBarycentricCoordinates(Vector3 a, Vector3 b, Vector3 c, Vector3 point)
    {
        float x = a.x;
        float x2 = b.x;
        float x3 = c.x;
        float y = a.y;
        float y2 = b.y;
        float y3 = c.y;
        float z = a.z;
        float z2 = b.z;
        float z3 = c.z;
        float x4 = point.x;
        float y4 = point.y;
        float z4 = point.z;
        // If a, b and c are coplanar with the origin, triple_product is 0 and the result is infinite or NaN.
        float triple_product = x * (y2 * z3 - y3 * z2) + x2 * (y3 * z - z3 * y) + x3 * (y * z2 - y2 * z);
        Vector3 result=default(Vector3);
        result.x = ((x2 * y3 - x3 * y2) * z4 + x4 * (y2 * z3 - y3 * z2) + y4 * (x3 * z2 - x2 * z3)) / triple_product;
        result.y = ((x3 * y - x * y3) * z4 + x4 * (y3 * z - z3 * y) + y4 * (x * z3 - x3 * z)) / triple_product;
        result.z = 1f - result.x - result.y;
        return result;
    }
}
