using UnityEngine;

public static class VectorTools
{
    /// <summary>
    /// This works per component, so the length is unchanged and only signs differ.
    /// </summary>
    public static Vector2 Abs(Vector2 vector)
    {
        return new Vector2(Mathf.Abs(vector.x), Mathf.Abs(vector.y));
    }
}
