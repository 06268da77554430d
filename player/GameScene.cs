// Builder of the Game scene (to be written).
using System;
using UnityEngine;

public static class GameScene
{
    public static GameObject Build() { throw new NotImplementedException(); }
}

public static class GamePrefabs
{
    public static GameObject PhoneMessage(string in_name) { throw new NotImplementedException(); }
    public static GameObject PhoneImage(string in_name) { throw new NotImplementedException(); }
    public static GameObject RawImagePrefab() { throw new NotImplementedException(); }
    public static GameObject DebugVarField() { throw new NotImplementedException(); }
    public static GameObject DebugScriptsButton() { throw new NotImplementedException(); }
    public static GameObject ScrollViewSpacer() { throw new NotImplementedException(); }
}
