using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        Application.quitRequested = false;
        Host.Register();
    }

    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    static string[] Texts() => Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();

    [Fact]
    public void TitleFreesTheCursorAndStartsOrEndsTheGame()
    {
        Time.timeScale = 0;
        Cursor.lockState = CursorLockMode.Locked;
        Load("Title");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        Host.Do("click LoadGame");
        Assert.Equal("Game", SceneManager.current);
        Assert.Contains("Point : 0", Texts());
        Assert.Contains("100/100", Texts());

        Load("Title");
        Host.Do("click Exit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void OrcShowcasePlaysEachClipForFourSeconds()
    {
        Load("character");
        var orc = Object.FindObjectsOfType<Animation>().Single();
        foreach (var clip in new[] { "orcattack", "orcwalk", "orcdamage", "orcdie" })
        {
            Assert.Equal(clip, orc.clip);
            Host.Do("wait 3.9");
            Assert.Equal(clip, orc.clip);
            Host.Do("wait 0.1");
        }
    }
}
