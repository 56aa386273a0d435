using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// A collection of utility functions
/// </summary>
public static class Utils
{
    /// <summary>
    /// Quaternion Rotation that is only along the y axis
    /// </summary>
    /// <returns>The random Y rotation.</returns>
    public static Quaternion GetRandomYRotation()
    {
        // The int overload of Range excludes the max, giving whole degrees from -180 to 179.
        return Quaternion.Euler(0, UnityEngine.Random.Range(-180, 180), 0);
    }

    /// <summary>
    /// Quaternion Rotation that is only along the y axis with a given Rand object
    /// </summary>
    /// <returns>The random Y rotation.</returns>
    public static Quaternion GetRandomYRotation(System.Random rand)
    {
        // Next excludes the upper bound, so this gives whole degrees from -180 to 179.
        return Quaternion.Euler(0, rand.Next(-180, 180), 0);
    }

    /// <summary>
    /// Return a point on a normalized circle (r is between 0 and 1)
    /// </summary>
    /// <param name="rand"></param>
    /// <returns></returns>
    public static Vector2 GetRandomPointInCircle(System.Random rand)
    {
        // Angle in radians, from 0 up to a full turn.
        var t = rand.NextDouble() * Mathf.PI * 2;
        // The square root of the radius fraction keeps points from bunching near the centre, so
        // they spread over the area of the unit disc.
        var u = Mathf.Sqrt(rand.NextFloat(0f, 1f));

        var x = u * Mathf.Cos((float)t);
        var y = u * Mathf.Sin((float)t);

        return new Vector2(x, y);
    }
    /// <summary>
    /// Return a point on a normalized circle (r is 1)
    /// </summary>
    /// <param name="rand"></param>
    /// <returns></returns>
    public static Vector2 GetRandomPointOnCircle(System.Random rand)
    {
        // Whole degrees 0..359, applied as a turn of the x axis about z.
        var angle = rand.Next(0, 360);
        var point = (Quaternion.Euler(0, 0, angle) * Vector2.right);

        return point;
    }

    /// <summary>
    /// Return a random point on a normalized circle (r is 1)
    /// </summary>
    /// <returns></returns>
    public static Vector2 GetRandomPointOnCircle()
    {
        var angle = UnityEngine.Random.Range(0, 360);
        var point = (Quaternion.Euler(0, 0, angle) * Vector2.right);

        return point;
    }

    /// <summary>
    /// Bounces an int between two values (min and max) and allows an infinite bounds by oscillating the mod of the current value between min and max twice the input (connecting the min and max modes)
    /// </summary>
    /// <param name="input"></param>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static int Oscillate(int input, int min, int max)
    {
        int n = max - min;
        // With min 0 and max 3, n is 3 and inputs 0..6 give 0,1,2,3,2,1,0; adding n * 2 before the
        // second modulo keeps a negative input in range. When min equals max, n is 0 and the modulo
        // divides by zero.
        return min + Mathf.Abs(((input + n) % (n * 2) + n * 2) % (n * 2) - n);
    }

    /// <summary>
    /// Destroy all children of an object immediately
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="destroySelf"></param>
    public static void EditorDestroyAllChildren(this GameObject obj, bool destroySelf = false)
    {
        // Snapshot the children first, because destroying them right away detaches them from the
        // transform being iterated.
        var children = obj.transform.Cast<Transform>().ToList();
        foreach (var child in children)
        {
            GameObject.DestroyImmediate(child.gameObject);
        }
        if (destroySelf)
        {
            GameObject.DestroyImmediate(obj);
        }
    }

    /// <summary>
    /// Destroy all children of an object at the end of the frame.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="destroySelf"></param>
    public static void DestroyAllChildren(this GameObject obj, bool destroySelf = false)
    {
        // Copy the child list so the loop works on a fixed set of children.
        var children = obj.transform.Cast<Transform>().ToList();
        foreach (var child in children)
        {
            GameObject.Destroy(child.gameObject);
        }
        if (destroySelf)
        {
            GameObject.Destroy(obj);
        }
    }

    public static bool ShouldOccur(this System.Random rand, int chance)
    {
        // Rolls 0..99, so a chance of 30 passes 30 times in 100. A chance of 0 or less never
        // passes, and 100 or more always passes.
        var percent = rand.Next(0, 100);
        if (percent < chance)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A float from min up to max
    /// </summary>
    public static float NextFloat(this System.Random rand, float min, float max)
    {
        return min + (float)rand.NextDouble() * (max - min);
    }

    public static bool IsInLayerMask(this GameObject obj, LayerMask mask)
    {
        return (mask.value & (1 << obj.layer)) != 0;
    }

    public static bool ChanceOf(int chance)
    {
        // Range with ints excludes the max, so this rolls 0..99 exactly like ShouldOccur.
        var percent = UnityEngine.Random.Range(0, 100);
        if (percent < chance)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Safely destroy an object
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static T SafeDestroy<T>(T obj) where T : UnityEngine.Object
    {
        if (Application.isPlaying)
        {
            // NOTE: Destroy happens at end of frame with Destroy
            UnityEngine.Object.Destroy(obj);
        }
        else
        {
            // NOTE: Destroy at end of frame seems to crash editor sometimes trying to find the object.
            UnityEngine.Object.DestroyImmediate(obj, false);
        }

        // Returns null so a caller can clear its reference in one step, as in x = SafeDestroy(x).
        return null;
    }

    /// <summary>
    /// Removes the whole GameObject that owns the component. A null component is ignored.
    /// </summary>
    private static T SafeDestroyGameObject<T>(T component) where T : Component
    {
        if (component != null)
            SafeDestroy(component.gameObject);
        return null;
    }

    /// <summary>
    /// Set the Layer of an object and all of that object's children
    /// </summary>
    /// <param name="obj">Object to set the layerto</param>
    /// <param name="newLayer">The new layer</param>
    public static void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }

        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    /// <summary>
    /// Set the enabled state of an object and all of that object's children
    /// </summary>
    /// <param name="obj">Object to set the state of</param>
    /// <param name="enabled">The new enabled state</param>
    public static void SetEnabledRecursively(GameObject obj, bool enabled)
    {
        if (null == obj)
        {
            return;
        }

        obj.SetActive(enabled);

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetEnabledRecursively(child.gameObject, enabled);
        }
    }

    /// <summary>
    /// Get the top most object recursively
    /// </summary>
    /// <param name="baseObject"></param>
    /// <param name="layerToFind"></param>
    /// <returns></returns>
    public static GameObject GetTopMostObjectWithLayerRecursively(GameObject baseObject, LayerMask layerToFind)
    {
        if (null == baseObject)
        {
            return null;
        }

        var parent = baseObject.transform.parent;

        // Climbs only while the parent passes the layer check. The base object itself is returned
        // even if it is not in the mask.
        if (parent && parent.gameObject.IsInLayerMask(layerToFind))
        {
            return GetTopMostObjectWithLayerRecursively(parent.gameObject, layerToFind);
        }

        return baseObject;
    }

    /// <summary>
    /// Can you draw a straight line to an object (not blocked by anything else)
    /// </summary>
    /// <param name="origin"></param>
    /// <param name="target"></param>
    /// <param name="maxDistance"></param>
    /// <returns></returns>
    public static bool CanSeeDirectly(Vector3 origin, GameObject target, float maxDistance)
    {
        RaycastHit hit;

        Vector3 targetCenter = target.transform.position;
        Vector3 originalDirection = targetCenter - origin;

        // Normalize Direction - Should not be the case but according to docs "The direction parameter must be normalized."
        originalDirection.Normalize();

        if (Physics.Raycast(new Ray(origin, originalDirection), out hit, maxDistance))
        {

            // Only the first collider hit counts, and it must belong to the target GameObject
            // itself, not to one of its children.
            return hit.collider.gameObject.Equals(target);
        }
        return false;
    }

    /// <summary>
    /// One shared start time, so only one measurement can run at a time. Before ResetDurationCheck
    /// is called it holds the default DateTime.
    /// </summary>
    private static DateTime before;

    public static void ResetDurationCheck()
    {
        before = System.DateTime.Now;
    }

    /// <summary>
    /// Get the Milliseconds since DurationCheck set
    /// </summary>
    /// <returns></returns>
    public static float GetDuration()
    {
        var after = System.DateTime.Now;
        var duration = (float)after.Subtract(before).TotalMilliseconds;
        return duration;
    }
}
