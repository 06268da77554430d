// Registers each scene's builder and each prefab that the game loads by name (see README.md).
using UnityEngine;

/// <summary>
/// Maps each scene name to its builder; these are the names SceneManager.LoadScene is given,
/// Program's default MainMenu included.
/// </summary>
public static class SceneRegistry
{
    public static void Register()
    {
        Engine.RegisterScene("MainMenu", MenuScenes.BuildMainMenu);
        Engine.RegisterScene("Character", MenuScenes.BuildCharacter);
        Engine.RegisterScene("SelectSaveSlot", MenuScenes.BuildSelectSaveSlot);
        Engine.RegisterScene("SaveSlots", MenuScenes.BuildSaveSlots);
        Engine.RegisterScene("Options", MenuScenes.BuildOptions);
        Engine.RegisterScene("Episodes", MenuScenes.BuildEpisodes);
        Engine.RegisterScene("EndEpisode", MenuScenes.BuildEndEpisode);
        Engine.RegisterScene("OBBDownloader", MenuScenes.BuildOBBDownloader);
        Engine.RegisterScene("Game", GameScene.Build);
    }
}

/// <summary>
/// Maps each prefab name to a builder; a name must match the string passed to Resources when that
/// prefab is loaded.
/// </summary>
public static class Prefabs
{
    public static void Register()
    {
        Resources.RegisterPrefab("AppGlobal", MenuPrefabs.AppGlobal);
        Resources.RegisterPrefab("AlertBox", MenuPrefabs.AlertBox);
        Resources.RegisterPrefab("OptionBox", MenuPrefabs.OptionBox);
        // Sent and received bubbles share one builder and differ only in the name they are given.
        Resources.RegisterPrefab("PhoneMessageSent", () => GamePrefabs.PhoneMessage("PhoneMessageSent"));
        Resources.RegisterPrefab("PhoneMessageReceived", () => GamePrefabs.PhoneMessage("PhoneMessageReceived"));
        Resources.RegisterPrefab("PhoneImageSent", () => GamePrefabs.PhoneImage("PhoneImageSent"));
        Resources.RegisterPrefab("PhoneImageReceived", () => GamePrefabs.PhoneImage("PhoneImageReceived"));
        Resources.RegisterPrefab("RawImagePrefab", GamePrefabs.RawImagePrefab);
        // These two names contain spaces and must be written that way when loaded.
        Resources.RegisterPrefab("Debug Var Field", GamePrefabs.DebugVarField);
        Resources.RegisterPrefab("Debug Scripts Button", GamePrefabs.DebugScriptsButton);
        Resources.RegisterPrefab("Scroll View Spacer", GamePrefabs.ScrollViewSpacer);
    }
}
