// Plays the example's scenes as a player does (keys, waits, buttons) and checks the scripts of src/.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Each helper searches the current scene on every use, so it follows the objects a new Play
    /// builds.
    /// </summary>
    static Player Player => Object.FindObjectOfType<Player>();
    static UI_Manager UI => Object.FindObjectOfType<UI_Manager>();
    static float Swing => Quaternion.Angle(Object.FindObjectOfType<HammerController>().hammer_02.transform.localRotation, Quaternion.identity);

    /// <summary>
    /// Registering again only overwrites the same two entries. LoadScene then drops the last test's
    /// objects, and the prepended wait runs the frame that wakes and starts the scripts.
    /// </summary>
    static string Play(string scene, params string[] commands)
    {
        Game.Register();
        SceneManager.LoadScene(scene);
        return Run(commands.Prepend("wait 0.02").ToArray());
    }

    /// <summary>
    /// Aggregate keeps only the screen line of the last command.
    /// </summary>
    static string Run(params string[] commands) => commands.Aggregate("", (_, command) => Game.Run(command));

    /// <summary>
    /// The tolerance is 0.05 units; on failure the message shows the actual position.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.05f, "at " + actual);

    static void At(float x, float y, float z) => Near(new Vector3(x, y, z), Player.transform.position);

    // A level that is not registered loads nothing.
    [Fact]
    public void MenuButtonsLoadTheLevelAndTheMenuAndQuit()
    {
        // Level 2 is not registered, so the menu stays, and its line still ends with the tutorial
        // image.
        Assert.EndsWith("tutorial hidden", Play("Main menu", "level 2"));
        Assert.StartsWith("Scene_01", Run("level 1"));
        // down walks off the edge below x 0. After the fall the lose canvas is up, so menu is
        // allowed.
        Assert.StartsWith("Main menu", Run("down", "wait 2", "menu"));
        bool quit = false;
        Application.quitting += () => quit = true;
        Run("exit");
        Assert.True(quit);
    }

    [Fact]
    public void TutorialButtonShowsThenHidesTheImage()
    {
        Assert.EndsWith("tutorial shown", Play("Main menu", "tutorial"));
        Assert.EndsWith("tutorial hidden", Run("tutorial"));
    }

    // A block centred on the next tile, or ground touching the side probe, stops a step.
    [Fact]
    public void ArrowKeysStepAlongTheirAxisUnlessBlockedAndTurnTheRig()
    {
        // Right from (0, 0, 0) would lead to z -1, where the post stands, so the player stays.
        Play("Scene_01", "right");
        At(0, 0, 0);
        // The first left reaches z 1; the wall at z 1.5..2.5 stops the second.
        Run("left", "left");
        At(0, 0, 1);
        Run("up");
        At(1, 0, 1);
        // Within the step's 0.3 s, the bit sound plays and isAction is set; 0.3 s more clears it.
        Assert.True(Player.sound_Bit.isPlaying && Player.amin.GetBool("isAction"));
        Run("wait 0.3");
        Assert.False(Player.amin.GetBool("isAction"));
        Quaternion facingUp = Player.metarig_Player.rotation;
        // From (1, 0, 1), right then down lead back to the start. Facing -x after down is 180
        // degrees from facing +x after up.
        Run("right", "down");
        At(0, 0, 0);
        Assert.Equal(180, Quaternion.Angle(facingUp, Player.metarig_Player.rotation), 1);
    }

    [Fact]
    public void JumpRisesLandsAndReachesABlockOneTileHigh()
    {
        // 15 frames (0.3 s) after the jump the player is above half a tile; a second space does
        // not lift it past 1.5.
        Play("Scene_01", "space");
        Assert.True(Player.transform.position.y > 0.5f);
        Run("space");
        Assert.True(Player.transform.position.y < 1.5f);
        Run("wait 1");
        At(0, 0, 0);
        // A step up, a jump, then a step up in the air lands on the block at x 2, whose top is at
        // y 1.
        Play("Scene_01", "up", "space", "up", "wait 1");
        At(2, 1, 0);
    }

    [Fact]
    public void CoinSpinsIsCollectedAndBecomesTheRestartPoint()
    {
        Play("Scene_01", "up");
        // One step (0.3 s) has already turned the coin at (1, 0, -1) more than 10 degrees.
        Assert.True(Quaternion.Angle(Object.FindObjectOfType<CoinController>().transform.rotation, Quaternion.identity) > 10);
        Run("right");
        Assert.True(Player.coin == 1 && Player.sound_Coin.isPlaying);
        Assert.Equal(2, Object.FindObjectsOfType<CoinController>().Length);
        // After taking the coins at z -1 and -2, two steps down leave the floor at x -1. The
        // player comes back on the last coin's tile, not the start.
        Play("Scene_01", "up", "right", "right", "down", "down", "wait 2");
        At(1, 0, -2);
    }

    /// <summary>
    /// In order, the cases are: a step off the edge; standing on the hammer's tile (1, 1); taking
    /// the gate to (6, 0, 0) and then stepping into the gun's line at x 5; and waiting 24 s for the
    /// enemy.
    /// </summary>
    [Theory]
    [InlineData("down", "wait 2")]
    [InlineData("left", "up", "wait 3")]
    [InlineData("left", "up", "up", "down", "wait 1")]
    [InlineData("wait 24")]
    public void FallHammerBulletOrEnemySendBackToRestart(params string[] commands)
    {
        Play("Scene_01", commands);
        At(0, 0, 0);
        Assert.True(Player.isFeeded && Player.feed == 1 && Player.sound_End.isPlaying);
    }

    [Fact]
    public void HudShowsCountsTheLoseCanvasUntilReturnAndTheWinCanvasOnce()
    {
        // While lost, up moves nothing: the player stays at the start.
        Play("Scene_01", "down", "wait 2", "up");
        At(0, 0, 0);
        Assert.True(UI.Feed_text.text == "Feed: 1" && UI.Lose_canva.activeSelf && !Player.sound_Level.isPlaying);
        Run("return");
        Assert.True(Player.sound_Level.isPlaying && !UI.Lose_canva.activeSelf);
        // Three rights take the coins at z -1, -2 and -3, for 3 of 3 and the win.
        Play("Scene_01", "up", "right", "right", "right");
        Assert.True(UI.Coin_text.text == "Coin: 3/3" && UI.Win_canva.activeSelf && Player.sound_Victory.isPlaying);
        // With the victory sound stopped, the check below shows it does not restart. The left key
        // after the win leaves the player on the last coin's tile.
        Player.sound_Victory.Stop();
        Run("left");
        At(1, 0, -3);
        Assert.False(Player.sound_Victory.isPlaying);
    }

    [Fact]
    public void CameraKeepsItsStartOffset()
    {
        Play("Scene_01", "up", "left");
        // The offset equals the one the camera was built with in Level.
        Near(Player.transform.position + new Vector3(-6, 7, 0), Object.FindObjectOfType<CameraController>().transform.position);
    }

    [Fact]
    public void EnemyStartsAtItsPositionAndChasesWithItsTongueSpinning()
    {
        Play("Scene_01");
        var enemy = Object.FindObjectOfType<EnemyFollow>();
        // The enemy stands at startPosition, not at the (7, 0, -3) its box was built at.
        Near(new Vector3(7, 0, 3), enemy.transform.position);
        Run("wait 2");
        // At 0.3 per second for 2 s it closes 0.6 of its √58 ≈ 7.62 distance from the origin,
        // leaving about 7.02.
        Assert.InRange(Vector3.Distance(enemy.transform.position, Vector3.zero), 6.9f, 7.1f);
        Assert.True(Quaternion.Angle(enemy.tongue.transform.rotation, Quaternion.identity) > 90);
    }

    [Fact]
    public void GateMovesThePlayerToItsDestination()
    {
        // left, up, up ends on the gate's tile (2, 0, 1), which sends the player to (6, 0, 0).
        Play("Scene_01", "left", "up", "up");
        At(6, 0, 0);
    }

    // One bullet in 0.3 s: the gun waits TimeBtwFire between shots.
    [Fact]
    public void GunFiresOnePooledBulletAtAPlayerInLineAndGetsItBack()
    {
        // After the gate, down puts the player at (5, 0, 0), in line with the gun at x 5 facing
        // -z.
        Play("Scene_01", "left", "up", "up", "down");
        var bullet = Assert.Single(Object.FindObjectsOfType<BulletController>());
        Near(new Vector3(0, 0, -5), bullet.GetComponent<Rigidbody>().velocity);
        Run("wait 1");
        // After 1 s the bullet is inactive again, and the hit counted one feed.
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Equal(1, Player.feed);
    }

    [Fact]
    public void PoolKeepsAtMostPoolSizeAndMakesABulletWhenEmpty()
    {
        Play("Scene_01");
        var pool = Object.FindObjectOfType<ObjectPool>();
        // Three gets are followed by three returns. On the next three gets the first two come back
        // and the third is a new bullet, so the pool kept only two.
        GameObject[] first = { pool.GetObject(), pool.GetObject(), pool.GetObject() };
        foreach (GameObject bullet in first)
            pool.ReturnObject(bullet);
        GameObject[] again = { pool.GetObject(), pool.GetObject(), pool.GetObject() };
        Assert.Equal(3, first.Distinct().Count());
        Assert.Equal(first.Take(2), again.Take(2));
        Assert.DoesNotContain(again[2], first);
    }

    [Fact]
    public void HammerSwingsToItsEndPausesAndSwingsBack()
    {
        // By 1.1 s the hammer has swung 90 degrees, at 1.9 s it still rests there, and by 3.1 s it
        // is back at 0.
        Play("Scene_01", "wait 1.1");
        Assert.Equal(90, Swing, 1);
        Run("wait 0.8");
        Assert.Equal(90, Swing, 1);
        Run("wait 1.2");
        Assert.Equal(0, Swing, 1);
    }

    [Fact]
    public void PlatformCarriesThePlayerUntilItStepsOff()
    {
        // The player goes through the gate to (6, 0, 0) and, after 2.3 s, steps right onto the
        // platform. 1.5 s later the player is at y 2, the platform's top at endRange.
        Play("Scene_01", "left", "up", "up", "wait 2.3", "right", "wait 1.5");
        At(6, 2, -1);
        Assert.Same(Object.FindObjectOfType<PedestalController>().transform, Player.transform.parent);
        // Stepping left onto the floor tile (6, 0, 0) ends the ride: the parent is cleared and the
        // player is back at y 0.
        Run("left", "wait 2");
        At(6, 0, 0);
        Assert.Null(Player.transform.parent);
    }
}
