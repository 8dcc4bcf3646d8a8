/*
 * Checks the game's start. The first run opens the main window under Camera0 with its guide and
 * records FirstInGameMain, so a restarted run hides the guide. Escape on the main window opens a
 * single exit window whose button quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartTests : World
    {
        [Fact]
        public void FirstRunOpensMainWindowUnderCamera0WithGuideAndKeepsPrefsForNextRun()
        {
            StartGame();
            Assert.Equal("1_main", SceneManager.GetActiveScene().name);
            GameObject main = GameObject.Find("Camera0/UIMainScene(Clone)");
            Assert.NotNull(main.GetComponent<UIAdapter>());
            // Layer 5 is Unity's built-in UI layer.
            Assert.Equal(5, GameObject.Find("Camera0").layer);
            Assert.Equal(20, GameObject.Find("Camera1").layer);
            Assert.True(main.transform.Find("Guide").gameObject.activeSelf);
            // With FirstInGameMain left at 1, the guide stays hidden after Restart.
            Assert.Equal(1, PlayerPrefs.GetInt("FirstInGameMain"));

            Restart();
            StartGame();
            Assert.False(Window("UIMainScene").transform.Find("Guide").gameObject.activeSelf);
        }

        [Fact]
        public void EscapeOnMainWindowPopsExitOnceAndExitQuits()
        {
            StartGame();
            // Escape is pressed twice with a release between; only one UIExit may appear under
            // Camera1.
            Input.Press(KeyCode.Escape);
            Step(2);
            Input.Release(KeyCode.Escape);
            Input.Press(KeyCode.Escape);
            Step(2);
            GameObject camera1 = GameObject.Find("Camera1");
            int exits = 0;
            foreach (Transform child in camera1.transform) if (child.name == "UIExit(Clone)") exits++;
            Assert.Equal(1, exits);

            Click(Window("UIExit"), "BtnExit");
            Assert.True(Application.hasQuit);
        }
    }
}
