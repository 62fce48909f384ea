using UnityEngine;

/// <summary>
/// World is transform.position; Scene is the screen normalized to 0..1, bottom-left 0,0 and top-right
/// 1,1. On a screen-space canvas a UI world position is in pixels.
/// </summary>
public enum CoordinateSystem
{
    World,
    Scene
}

public static class RectTransformExtensions
{
    public static Vector2 GetPosition(this RectTransform rectTransform, CoordinateSystem coordinateSystem = CoordinateSystem.World)
    {
        return ToSystem(rectTransform.position, coordinateSystem);
    }

    public static void SetPosition(this RectTransform rectTransform, Vector2 position, CoordinateSystem coordinateSystem = CoordinateSystem.World)
    {
        if (coordinateSystem == CoordinateSystem.Scene)
            position = Vector2.Scale(position, new Vector2(Screen.width, Screen.height));
        rectTransform.position = new Vector3(position.x, position.y, rectTransform.position.z);
    }

    public static void SetPositionY(this RectTransform rectTransform, float y, CoordinateSystem coordinateSystem = CoordinateSystem.World)
    {
        rectTransform.SetPosition(new Vector2(rectTransform.GetPosition(coordinateSystem).x, y), coordinateSystem);
    }

    /// <summary>
    /// The rect's size as drawn, scaled by lossyScale.
    /// </summary>
    public static Vector2 GetSize(this RectTransform rectTransform, CoordinateSystem coordinateSystem = CoordinateSystem.World)
    {
        Rect rect = rectTransform.rect;
        return ToSystem(Vector2.Scale(new Vector2(rect.width, rect.height), rectTransform.lossyScale), coordinateSystem);
    }

    private static Vector2 ToSystem(Vector2 world, CoordinateSystem coordinateSystem)
    {
        return coordinateSystem == CoordinateSystem.Scene ? new Vector2(world.x / Screen.width, world.y / Screen.height) : world;
    }
}
