/*
 * Lets Lua scripts trigger a device vibration through one static call.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp (GenFlag.No)]
public class Vibrate {
    [LuaCallCSharp (GenFlag.No)]
    public static void VibrateFunc ()
    {
        Handheld.Vibrate ();
    }
}
