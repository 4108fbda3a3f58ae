/*
 * Checks the game's scripts in the scene that Scene.Load builds, starting each test from a fresh
 * prefs file that holds a best score of 5. Helpers find active objects by tag, read a block's
 * number, keep the player aloft, step until the round ends, or open a round whose first wall has
 * chosen numbers. Assertions read the active screens as a five-digit string, the score labels, the
 * prefs file and the positions and counts of tagged objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test loads the game's own scene, presses buttons by calling the methods that the typed
// commands call and runs fixed steps. The scene is shared, so the tests stay in this one class.
public class GameTests
{
    static GameMgr Game => Scene.gameMgr;
    static CanvasMgr Canvas => Scene.canvasMgr;
    static DataMgr Data => Scene.dataMgr;

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every one; the file is
    /// deleted first so that the best score of 5 is the only value in it.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.path = "tests.prefs";
        File.Delete(PlayerPrefs.path);
        PlayerPrefs.SetInt("bestscore", 5);
        Scene.Load();
    }

    // Home, game, game over, pause, privacy: 1 where shown.
    static string Shown => string.Concat(Scene.Screens.Select(s => s.activeInHierarchy ? 1 : 0));

    static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    /// <summary>
    /// Child 9 is the block's number label, after the nine images that Scene.Load puts under it.
    /// </summary>
    static string Number(Transform block) => block.GetChild(9).GetComponent<Text>().text;

    // Taps up whenever the player sinks below y = 0.4, so that it stays in front of the fifth block.
    static void Fly(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Time.fixedDeltaTime); i++)
        {
            if (Tagged("Player").FirstOrDefault()?.transform.position.y < 0.4f) Game.Up();
            Loop.Step();
        }
    }

    static void Die()
    {
        // At most 300 steps, six seconds, so a round that never ends cannot hold the test forever;
        // it stops on the step that ends the round.
        for (int i = 0; i < 300 && Game.isgame; i++) Loop.Step();
    }

    // Starts a round, flies until the first wall is in and gives each of its blocks the number.
    static Limit[] Target(int nub)
    {
        Canvas.GameStart();
        Fly(2.1f);
        // The screen edges also carry the Limit tag but have no Limit component, hence the filter.
        var blocks = Tagged("Limit").Select(b => b.GetComponent<Limit>()).Where(l => l != null).ToArray();
        foreach (var block in blocks)
        {
            block.nub = nub;
            block.UpdateNub();
        }
        return blocks;
    }

    [Fact]
    public void LaunchShowsHomeAloneWithTheSavedBestScore()
    {
        Assert.Equal(("10000", 5), (Shown, Data.bestscore));
    }

    [Fact]
    public void StartShowsTheGameWithAPlayerAtTheSpawnPoint()
    {
        Canvas.GameStart();
        var player = Assert.Single(Tagged("Player")).transform.position;
        Assert.Equal(("01000", -5f, 0f), (Shown, player.x, player.y));
        Assert.Equal(("得分:0", "最高分:5"), (Game.curscore_game.text, Game.bestscore_game.text));
    }

    [Fact]
    public void AWallOfNumberedBlocksComesEveryTwoSeconds()
    {
        Canvas.GameStart();
        Fly(1.96f);
        Assert.Empty(Tagged("LimitParent"));
        Fly(0.1f);
        var wall = Assert.Single(Tagged("LimitParent")).transform;
        var blocks = Tagged("Limit").Where(b => b.transform.parent == wall).ToArray();
        // The score is still in the first band, 1 to 2.
        Assert.Equal(8, blocks.Count(b => Number(b.transform) is "1" or "2"));
        Fly(1.9f);
        Assert.Single(Tagged("LimitParent"));
        Fly(0.1f);
        Assert.Equal(2, Tagged("LimitParent").Length);
    }

    [Fact]
    public void ThePlayerFiresRisesOnUpAndSinksOtherwise()
    {
        Canvas.GameStart();
        Scene.Wait(1.2f);
        Assert.InRange(Tagged("Buttle").Length, 17, 30);
        var player = Tagged("Player")[0].transform;
        Assert.Equal(-4.2f, player.position.y, 0.05f);
        Game.Up();
        Scene.Wait(0.3f);
        Assert.Equal(-3.6f, player.position.y, 0.05f);
        Scene.Wait(0.2f);
        Assert.Equal(-4.25f, player.position.y, 0.1f);
    }

    [Fact]
    public void ABulletLowersEachBlockItHitsByOneScoresAndGoes()
    {
        var blocks = Target(2);
        var bullets = Tagged("Buttle");
        for (int i = 0; i < 100 && Data.curscore == 0; i++)
        {
            // Taken before each step, so that once the loop stops it holds the bullets from just
            // before the step that scored.
            bullets = Tagged("Buttle");
            Fly(0.02f);
        }
        Assert.Equal(Data.curscore, blocks.Count(b => b.nub == 1 && Number(b.transform) == "1"));
        Assert.All(blocks, b => Assert.InRange(b.nub, 1, 2));
        // Exactly one of those bullets is no longer found after the scoring step.
        Assert.Single(bullets.Except(Tagged("Buttle")));
        Fly(0.5f);
        Assert.Contains(blocks, b => b.nub == 0);
        // A block is found by its tag only while its number is above zero.
        Assert.All(blocks, b => Assert.Equal(b.nub > 0, Tagged("Limit").Contains(b.gameObject)));
    }

    [Fact]
    public void WallsMoveLeftAtThreeASecondAndGoPastMinusTen()
    {
        Canvas.GameStart();
        Fly(2.1f);
        var wall = Tagged("LimitParent")[0].transform;
        var x = wall.position.x;
        Fly(1);
        Assert.Equal(x - 3, wall.position.x, 0.01f);
        // Under limit_startpos at x = 10 this is world x = -9.9; at 3 a second one step moves it
        // 0.06, to -9.96, where it is kept, and the next to -10.02, where it goes.
        wall.localPosition = new Vector3(-19.9f, 0);
        Fly(0.02f);
        Assert.Single(Tagged("LimitParent"));
        Fly(0.02f);
        Assert.Empty(Tagged("LimitParent"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TouchingABlockOrAScreenEdgeEndsTheRound(bool block)
    {
        Canvas.GameStart();
        Fly(2.1f);
        var wall = Tagged("LimitParent")[0].transform;
        // Moved onto the player, or else the player sinks to the bottom edge.
        if (block) wall.localPosition = new Vector3(-15, 0);
        Die();
        Assert.Equal(("01100", false), (Shown, Game.isgame));
        var x = wall.position.x;
        // Nine steps, 0.18 seconds after the round ended, the player is still found; the tenth
        // step takes it away.
        Scene.Wait(0.18f);
        Assert.Single(Tagged("Player"));
        Loop.Step();
        Assert.Empty(Tagged("Player"));
        Scene.Wait(2.1f);
        // After the round ends the wall no longer moves and no second wall comes.
        Assert.Equal(x, Assert.Single(Tagged("LimitParent")).transform.position.x);
    }

    [Fact]
    public void TheBestScoreIsSavedWhenBeatenAndLeftAloneByALowerOne()
    {
        Target(9);
        // The loop stops at 6, one above the best of 5 that the constructor stored.
        for (int i = 0; i < 100 && Data.curscore < 6; i++) Fly(0.02f);
        Assert.Equal(6, PlayerPrefs.GetInt("bestscore"));
        Scene.Load();
        Assert.Equal(6, Data.bestscore);
        Canvas.GameStart();
        Die();
        Assert.Equal(("得分:0", "最高分:6"), (Game.curscore_gameover.text, Game.bestscore_gameover.text));
        Assert.Equal(6, PlayerPrefs.GetInt("bestscore"));
    }

    [Fact]
    public void PauseFreezesTheRoundAndResumeGoesOn()
    {
        Canvas.GameStart();
        Fly(2.3f);
        var wall = Tagged("LimitParent")[0].transform;
        var player = Tagged("Player")[0].transform;
        var bullet = Tagged("Buttle")[0].transform;
        (float wall, float player, float bullet, int bullets) Where() => (wall.position.x, player.position.y, bullet.position.x, Tagged("Buttle").Length);
        Canvas.Suspend();
        var paused = Where();
        Scene.Wait(1);
        Assert.Equal(("01010", paused), (Shown, Where()));
        Canvas.Suspend();
        Scene.Wait(0.1f);
        var moved = Where();
        Assert.Equal("01000", Shown);
        // Once resumed, the wall has moved left, the player up or down, the bullet right, and more
        // bullets have been fired.
        Assert.True(moved.wall < paused.wall && moved.player != paused.player && moved.bullet > paused.bullet && moved.bullets > paused.bullets);
    }

    [Fact]
    public void PrivacyOpensOverHomeAndCloses()
    {
        Canvas.ToPrivacy();
        Assert.Equal("10001", Shown);
        Canvas.ClosePrivacy();
        Assert.Equal("10000", Shown);
    }

    [Fact]
    public void AgainClearsTheOldRoundAndStartsANewOne()
    {
        Target(9);
        var old = Tagged("Player")[0];
        Die();
        Canvas.Again();
        Assert.Equal(("01000", true, 0, "得分:0"), (Shown, Game.isgame, Data.curscore, Game.curscore_game.text));
        Assert.Empty(Tagged("LimitParent").Concat(Tagged("Buttle")));
        // The old player is no longer found; the one that is found must be a new object.
        Assert.Single(Tagged("Player"), p => p != old);
    }

    [Fact]
    public void HomeFromGameOverShowsHomeAlone()
    {
        Canvas.GameStart();
        Die();
        Canvas.BackHome();
        Assert.Equal("10000", Shown);
    }

    [Fact]
    public void QuitTellsTheProgramToEnd()
    {
        var quit = false;
        Application.quitting += () => quit = true;
        Canvas.Quit();
        Assert.True(quit);
    }

    [Fact]
    public void RandomNubDrawsOnlyFromTheBandOfTheScore()
    {
        foreach (var (score, low, high) in new[] { (-3, 1, 2), (0, 1, 2), (10, 1, 2), (11, 2, 4), (20, 2, 4), (21, 3, 7), (30, 3, 7), (31, 5, 9), (50, 5, 9), (51, 5, 14), (100, 5, 14), (101, 5, 19) })
        {
            Data.curscore = score;
            // Both ends of each band must come up within 500 draws, so the bands read: 1 to 2 up
            // to a score of 10, 2 to 4 from 11, 3 to 7 from 21, 5 to 9 from 31, 5 to 14 from 51
            // and 5 to 19 from 101.
            var draws = Enumerable.Range(0, 500).Select(_ => Data.RandomNub()).ToList();
            Assert.Equal((score, low, high), (score, draws.Min(), draws.Max()));
        }
    }

    [Fact]
    public void UpdateNubShowsTheNumberAndTheImageOfItsValue()
    {
        // A wall is copied under limit_startpos by hand and its first block taken, with no round
        // running.
        var block = GameObject.Instantiate(Game.limitprefab, Game.limit_startpos.transform).transform.GetChild(0);
        string Images(Func<int, bool> shown) => string.Concat(Enumerable.Range(0, 9).Select(i => shown(i) ? 1 : 0));
        string Show(int nub)
        {
            // Only the image of the value above is shown, as before a hit.
            for (int i = 0; i < 9; i++) block.GetChild(i).gameObject.SetActive(i == nub % 9);
            block.GetComponent<Limit>().nub = nub;
            block.GetComponent<Limit>().UpdateNub();
            return Number(block) + " " + Images(i => block.GetChild(i).gameObject.activeInHierarchy);
        }
        for (int nub = 1; nub <= 36; nub++)
        {
            // For 1 to 36 the shown image is (nub - 1) mod 9: nub 9 shows image 8 and nub 10 image
            // 0.
            Assert.Equal(nub + " " + Images(i => i == (nub - 1) % 9), Show(nub));
        }
        // For 0 and 37 the image set above, 0 and 1, is left as it was.
        foreach (var nub in new[] { 0, 37 }) Assert.Equal(nub + " " + Images(i => i == nub % 9), Show(nub));
    }
}
