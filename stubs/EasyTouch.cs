// Stand-in for the EasyTouch plug-in (an asset-store plug-in that can't be had here): recognises a
// two-finger pinch and twist from the touches Input reports each frame.
using System;
using UnityEngine;

/// <summary>
/// What a gesture did since the last frame.
/// </summary>
public class Gesture
{
    /// <summary>
    /// How far the fingers' distance changed, in pixels.
    /// </summary>
    public float deltaPinch;
    /// <summary>
    /// How far the line between the fingers turned, in degrees, counter-clockwise positive.
    /// </summary>
    public float twistAngle;
}

/// <summary>
/// Raises On_PinchIn, On_PinchOut and On_Twist each frame two fingers move.
/// </summary>
public class EasyTouch : MonoBehaviour
{
    public static event Action<Gesture> On_PinchIn;
    public static event Action<Gesture> On_PinchOut;
    public static event Action<Gesture> On_Twist;
    private Vector2 lastA, lastB;
    private bool tracking;

    private void Update()
    {
        if (Input.touchCount < 2)
        {
            tracking = false;
            return;
        }
        Vector2 a = Input.GetTouch(0).position, b = Input.GetTouch(1).position;
        if (tracking)
        {
            float pinch = (b - a).magnitude - (lastB - lastA).magnitude;
            float twist = (Angle(b - a) - Angle(lastB - lastA) + 540) % 360 - 180;
            if (pinch < 0) On_PinchIn?.Invoke(new Gesture { deltaPinch = -pinch });
            else if (pinch > 0) On_PinchOut?.Invoke(new Gesture { deltaPinch = pinch });
            if (twist != 0) On_Twist?.Invoke(new Gesture { twistAngle = twist });
        }
        lastA = a;
        lastB = b;
        tracking = true;
    }

    private static float Angle(Vector2 v) => MathF.Atan2(v.y, v.x) * 180 / MathF.PI;
}
