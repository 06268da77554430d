/// <summary>
/// Scene names loaded by SceneBase through SceneManager.LoadScene; each value must match a scene
/// included in the build.
/// </summary>
public class Scenes
{
    public const string CHARACTER = "Character";
    public const string GAME = "Game";
    public const string END_EPISODE = "EndEpisode";
    public const string EPISODES = "Episodes";
    public const string OPTIONS = "Options";
    public const string MAIN_MENU = "MainMenu";
    public const string SAVE_SLOTS = "SaveSlots";
    public const string SELECT_SLOT = "SelectSaveSlot";
}
