/*
 * Hooks the in-game menu to DemoTimer.DemoTimeUp. When demo time runs out, it stops
 * click-to-advance and shows an alert whose OK returns to the main menu.
 */
using UnityEngine;

public class GameMenu : SceneBase {

    private const string END_DEMO_MESSAGE = "Thank you for visiting us!\nGet LongStory on IOS, Android,\nand soon on Steam\nto enjoy the whole story.";

    [Header("References")]
    public GameController game;

	public void Start () {
        androidBackButtonCallback = GoToOptions;
        // Removing the handler before adding it prevents a double subscription. OnDestroy
        // unsubscribes so the static event drops this object.
        DemoTimer.DemoTimeUp -= EndDemo;
        DemoTimer.DemoTimeUp += EndDemo;
    }

    void OnDestroy () {
        DemoTimer.DemoTimeUp -= EndDemo;
    }

    private void EndDemo() {
        game.allowClickToAdvance = false;
        AlertBox.Show( END_DEMO_MESSAGE, () => { GoToMainMenu(); }, "OK" );
    }

}
