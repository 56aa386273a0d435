/*
 * Shared key bindings read by other scripts, such as ColorSelection reading colorChangeKey; the
 * fields are static rather than const, so they can be reassigned at runtime and every reader sees
 * the change.
 */
using UnityEngine;

public struct PlayerControls {
    public static KeyCode alternatePaintKey = KeyCode.F;
    public static KeyCode colorChangeKey = KeyCode.Q;
    public static KeyCode runKey = KeyCode.LeftShift;
    public static KeyCode jumpKey = KeyCode.Space;
    public static KeyCode holdObjectKey = KeyCode.E;
    public static KeyCode menuButton = KeyCode.Escape;
}
