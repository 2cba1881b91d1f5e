/// <summary>
/// Static extension helpers for Unity vectors and bounds: clamping, squared distances, scaling,
/// per-component approximate comparison, random jitter and sampling, inclusive containment, and
/// normalizing while returning the length. The methods share no state. Each one works on its own
/// by-value copy, except NormalizeWithLength, which rewrites its argument through ref.
/// </summary>
public static class VectorExtensions
{
    public static UnityEngine.Vector3 ClampRange(this UnityEngine.Vector3 obj, UnityEngine.Vector3 min, UnityEngine.Vector3 max)
    {
        UnityEngine.Vector3 newPos = obj;
        // Minimum checks run before maximum checks, so if min exceeds max on an axis, max wins:
        // x=5, min.x=10, max.x=3 gives 3.
        if (obj.x < min.x)
        {
            newPos.x = min.x;
        }
        if (obj.y < min.y)
        {
            newPos.y = min.y;
        }
        if (obj.z < min.z)
        {
            newPos.z = min.z;
        }
        if (obj.x > max.x)
        {
            newPos.x = max.x;
        }
        if (obj.y > max.y)
        {
            newPos.y = max.y;
        }
        if (obj.z > max.z)
        {
            newPos.z = max.z;
        }
        return newPos;
    }


    /// <summary>
    /// Skips the square root, so results must be compared against squared thresholds.
    /// </summary>
    public static float SquaredDistance(this UnityEngine.Vector3 obj, UnityEngine.Vector3 other)
    {
        float x = obj.x - other.x;
        float y = obj.y - other.y;
        float z = obj.z - other.z;

        return x * x + y * y + z * z;
    }

    /// <summary>
    /// Ignores z entirely.
    /// </summary>
    public static float SquaredDistanceXY(this UnityEngine.Vector3 obj, UnityEngine.Vector3 other)
    {
        float x = obj.x - other.x;
        float y = obj.y - other.y;
        return x * x + y * y;
    }

    public static float SquaredDistanceXZ(this UnityEngine.Vector3 obj, UnityEngine.Vector3 other)
    {

        float x = obj.x - other.x;
        float z = obj.z - other.z;
        return x * x + z * z;
    }

    public static UnityEngine.Vector3 Scale(this UnityEngine.Vector3 obj, float scale)
    {
        // Vector3 is a struct, so this changes only the local copy and the caller's vector is
        // untouched.
        obj.x *= scale;
        obj.y *= scale;
        obj.z *= scale;

        return obj;
    }

    public static bool Approximately(this UnityEngine.Vector3 obj, UnityEngine.Vector3 other)
    {
        return UnityEngine.Mathf.Approximately(obj.x, other.x) &&
               UnityEngine.Mathf.Approximately(obj.y, other.y) &&
               UnityEngine.Mathf.Approximately(obj.z, other.z);
    }

    /// <summary>
    /// Compares only x and y; other.z is ignored.
    /// </summary>
    public static bool Approximately(this UnityEngine.Vector2 obj, UnityEngine.Vector3 other)
    {
        return UnityEngine.Mathf.Approximately(obj.x, other.x) &&
               UnityEngine.Mathf.Approximately(obj.y, other.y);
    }

    public static UnityEngine.Vector3 RandomRange(this UnityEngine.Vector3 obj, float xRandomRange, float yRandomRange, float zRandomRange)
    {
        // The ranges are full widths, so halving gives a symmetric offset: a width of 4 adds a
        // value in [-2, 2]. A zero or negative width leaves that axis unchanged.
        xRandomRange *= 0.5f;
        yRandomRange *= 0.5f;
        zRandomRange *= 0.5f;
        UnityEngine.Vector3 pos = obj;
        if (xRandomRange > 0f)
        {
            pos.x += UnityEngine.Random.Range(-xRandomRange, xRandomRange);
        }
        if (yRandomRange > 0f)
        {
            pos.y += UnityEngine.Random.Range(-yRandomRange, yRandomRange);
        }
        if (zRandomRange > 0f)
        {
            pos.z += UnityEngine.Random.Range(-zRandomRange, zRandomRange);
        }
        return pos;
    }

    public static UnityEngine.Vector3 RandomPos(this UnityEngine.Bounds obj)
    {
        UnityEngine.Vector3 pos = UnityEngine.Vector3.zero;
        pos.x = UnityEngine.Random.Range(obj.min.x, obj.max.x);
        pos.y = UnityEngine.Random.Range(obj.min.y, obj.max.y);
        pos.z = UnityEngine.Random.Range(obj.min.z, obj.max.z);
        return pos;
    }

    public static bool Contains(this UnityEngine.Bounds obj, UnityEngine.Vector3 pos)
    {
        // Inclusive on every face, so points lying exactly on the boundary count as inside.
        return obj.min.x <= pos.x && obj.min.y <= pos.y && obj.min.z <= pos.z &&
               obj.max.x >= pos.x && obj.max.y >= pos.y && obj.max.z >= pos.z;
    }

    public static float NormalizeWithLength(ref UnityEngine.Vector3 obj)
    {
        float magnitude = obj.magnitude;
        // Near-zero vectors are zeroed rather than divided, which avoids division by zero. For
        // example, (3,0,4) becomes (0.6,0,0.8) and the call returns 5.
        if (magnitude < float.Epsilon)
        {
            obj = UnityEngine.Vector3.zero;
            return 0f;
        }

        obj.x /= magnitude;
        obj.y /= magnitude;
        obj.z /= magnitude;
        return magnitude;
    }
}
