/*
 * Drives the game through the host as a player would: each test loads a scene, issues the host's
 * typed commands, and checks texts, clips, hit points, gauges and the current scene among the live
 * objects. Engine, input, time scale and settings are static, so parallel runs are off. The
 * constructor gives each test a fresh temporary settings file, clears any quit request and
 * registers the scene builders. Timings are whole frames of 0.02 s, so a wait of 0.1 s is five
 * frames.
 */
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

    /// <summary>
    /// One frame after loading lets every script's Start run, as Main does.
    /// </summary>
    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    static string[] Texts() => Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();

    static T One<T>() => Object.FindObjectsOfType<T>().First();

    static float Fill(BulletGauge gauge) => gauge.gauge.Sum(s => s.transform.localScale.x);

    /// <summary>
    /// Waits one second for orcs to spawn, then moves the first plain orc found to the given spot.
    /// First throws if none has spawned by then.
    /// </summary>
    static Monster1 GameWithOrcAt(float x, float z)
    {
        Load("Game");
        Host.Do("wait 1");
        var orc = One<Monster1>();
        orc.transform.position = new Vector3(x, 1, z);
        return orc;
    }

    [Fact]
    public void TitleFreesTheCursorAndStartsOrEndsTheGame()
    {
        // Both are set the opposite way so that the asserts show the title scene itself restores
        // time and frees the cursor.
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
        // Each clip must hold through 3.9 s (195 frames) and be replaced 0.1 s later, so the
        // showcase moves on every 200 frames, in this order.
        foreach (var clip in new[] { "orcattack", "orcwalk", "orcdamage", "orcdie" })
        {
            Assert.Equal(clip, orc.clip);
            Host.Do("wait 3.9");
            Assert.Equal(clip, orc.clip);
            Host.Do("wait 0.1");
        }
    }

    [Fact]
    public void ShotOrcFlinchesThenPaysItsPointsOnlyWhenItsDeathClipEnds()
    {
        var orc = GameWithOrcAt(0, -12);
        var player = One<gamemanager>().player;
        // Yaw 180 faces -z, toward the orc six units behind the player's spot at z = -6.
        Host.Do("look 180 0");
        Host.Do("fire 0.1");
        Host.Do("wait 0.3");
        Assert.Equal(45, orc.hp);
        Assert.Equal("orcdamage", orc.monsterAnimation.clip);

        Host.Do("fire 0.1");
        Host.Do("wait 0.3");
        Assert.Equal("orcdie", orc.monsterAnimation.clip);
        // No points are paid while the 2 s death clip plays. Two seconds later the orc is
        // destroyed and its points have arrived.
        Assert.Equal(0, player.GetPoint());
        Host.Do("wait 2");
        Assert.False(orc);
        Assert.Equal(orc.haspoint, player.GetPoint());
        Assert.Equal(1, player.GetKillmonsterCount());
    }

    [Fact]
    public void OrcAtTheHouseHitsItOncePerAttackClip()
    {
        // The house box ends at z = 3, so an orc at z = 4.7 stands 1.7 units from it.
        var orc = GameWithOrcAt(0, 4.7f);
        var house = One<gamemanager>().house;
        // After 1.9 s one hit has landed, and after another 0.3 s the second has, one per 2 s
        // attack clip.
        Host.Do("wait 1.9");
        Assert.Equal("orcattack", orc.monsterAnimation.clip);
        Assert.Equal(house.maxhp - orc.damage, house.hp);
        Host.Do("wait 0.3");
        Assert.Equal(house.maxhp - 2 * orc.damage, house.hp);
    }

    [Fact]
    public void WavesBringMoreOrcsAndRaiseTheLevelAfterEachCycle()
    {
        Load("Game");
        var game = One<gamemanager>();
        game.house.maxhp = game.house.hp = 1000000;
        Host.Do("wait 20.1");
        Assert.Equal(4, Object.FindObjectsOfType<Monster1>().Count(m => m.name == "Orc"));
        Assert.Equal(0, game.levelCount);
        Host.Do("wait 60");
        Assert.Equal(1, game.levelCount);
    }

    [Fact]
    public void FallenHouseEndsTheGameAndItsBestScoreIsKept()
    {
        Load("Game");
        var game = One<gamemanager>();
        game.player.AddPoint(2000);
        game.house.AddDamage(game.house.maxhp);
        Host.Do("wait 0.1");
        Assert.Equal(new[] { "討伐数 : 1", "スコア : 2000", "ハイスコア : 2000", "世界は救えたが、日本は制圧されてしまった。もう少し頑張って欲しかった" }, Texts().Skip(3));
        Assert.Equal(0, Time.timeScale);
        Assert.False(game.gameAudioSource.isPlaying);
        Assert.Null(game.player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>());

        // Assigning the path to itself drops the cached values, so the next read comes from the
        // file. The best score must therefore have been saved.
        PlayerPrefs.path = PlayerPrefs.path;
        Load("Game");
        One<gamemanager>().house.AddDamage(1000000);
        Host.Do("wait 0.1");
        Assert.Contains("ハイスコア : 2000", Texts());
        Host.Do("click BackTitle");
        Assert.Equal("Title", SceneManager.current);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseStopsTimeAndTheOrcsUntilResumed()
    {
        var orc = GameWithOrcAt(20, 20);
        Host.Do("click pauseStart");
        Host.Do("wait 1");
        Assert.Equal(new Vector3(20, 1, 20), orc.transform.position);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Contains("PAUSE", Texts());

        Host.Do("click pauseEnd");
        Host.Do("wait 1");
        Assert.NotEqual(new Vector3(20, 1, 20), orc.transform.position);
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("PAUSE", Texts());
    }

    [Fact]
    public void TurretOnNearGroundShootsOrcsAndDrainsThePlayer()
    {
        var orc = GameWithOrcAt(6, -2);
        var player = One<gamemanager>().player;
        var gauge = One<weapon_battery>().bulletGauge;
        // A negative pitch looks up, so no turret is placed and the gauge stays full. The later
        // pitch of 45 looks down and places one.
        Host.Do("look 0 -30");
        Host.Do("turret");
        Assert.Empty(Object.FindObjectsOfType<Battery>());
        Assert.Equal(1, Fill(gauge));

        Host.Do("look 0 45");
        Host.Do("turret");
        Assert.Single(Object.FindObjectsOfType<Battery>());
        Assert.Equal(0, Fill(gauge), 2);
        Host.Do("wait 2.1");
        Assert.InRange(orc.hp, 1, orc.maxhp - 10);
        Assert.Equal(0, orc.hp % 5);
        Assert.Equal(98, player.hp);

        // At 1 hp, 1.1 s more must leave neither weapon script live.
        player.hp = 1;
        Host.Do("wait 1.1");
        Assert.Empty(Object.FindObjectsOfType<weapon>());
        Assert.Empty(Object.FindObjectsOfType<weapon_battery>());
    }

    [Fact]
    public void GunFiresWhileItsGaugeHoldsAShotAndMissedBulletsBurst()
    {
        Load("Game");
        var gauge = One<weapon>().bulletGauge;
        // Right after loading, 0.4 s of firing yields no bullet. After a one-second wait, a short
        // burst fires exactly one.
        Host.Do("look 0 -60");
        Host.Do("fire 0.4");
        Assert.Empty(Object.FindObjectsOfType<SuikaBullet>());

        Host.Do("wait 1");
        float full = Fill(gauge);
        Host.Do("fire 0.1");
        Assert.Single(Object.FindObjectsOfType<SuikaBullet>());
        Assert.Equal(full - 1 + 0.2f, Fill(gauge), 2);
        // A missed bullet is gone within 5 s and leaves three pieces, which are themselves gone 3
        // s later.
        Host.Do("wait 5");
        Assert.Empty(Object.FindObjectsOfType<SuikaBullet>());
        Assert.Equal(3, Object.FindObjectsOfType<Rigidbody>().Count(r => r.name == "Piece"));
        Host.Do("wait 3");
        Assert.DoesNotContain(Object.FindObjectsOfType<Rigidbody>(), r => r.name == "Piece");
    }
}
