/*
 * Plays the game through Host.Play lines and checks the text of the reports, one scenario per
 * test. Each test instance builds a fresh Host, which resets the static world; tests that need
 * several runs assign a new Host midway. Play returns only the last line's report, so assertions
 * see what that final step printed, with the sounds and removals since the previous report.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in is one world shared by every run of the game.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job played through the start's lines, from a fresh main menu.</summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from its own fresh main menu.
    /// </summary>
    Host host = new();

    /// <summary>Plays the lines and returns what the last one shows.</summary>
    string Play(params string[] lines) => lines.Select(host.Play).ToList().Last();

    /// <summary>
    /// Starts Level 1 from the menu before the given lines.
    /// </summary>
    string Level(params string[] lines) => Play(lines.Prepend("click StartLoadGame").ToArray());

    [Fact]
    public void MainMenuStartsLevelOneAndQuits()
    {
        Assert.Contains("scene: Level 1\ntexts: Life - 3 | Score - 0 | 0\n", Play("click StartLoadGame"));
        host = new();
        // Application.quit is static; the next Host's Engine.Reset clears it again.
        Play("click ExitGame");
        Assert.True(Application.quit);
    }

    [Fact]
    public void OneAudioPlayerLastsAcrossScenesAndPlaysTheSounds()
    {
        // Each wait 1 is ten frames: the exit leads from Level 1 to Level 2, then to Game Over UI,
        // whose button returns to a second main menu.
        Play("volume 0.3", "click StartLoadGame", "touch Player Exit", "wait 1", "touch Player Exit", "wait 1");
        var menu = Play("click LoadMainMenu");
        // Filling the main menu again adds a new AudioPlayer; the report must show one removed
        // while the volume set in the first menu remains.
        Assert.Contains("gone: AudioPlayer", menu);
        Assert.Contains("music: 0.3", menu);
        Assert.Contains("music: 0.6", Play("volume 0.6"));
        Assert.Contains("sound: gunshot 1", Play("click StartLoadGame", "fire"));
    }

    [Fact]
    public void RunningSetsSpeedAnimationAndFacing()
    {
        Assert.Contains("Player: velocity (-7, 0) facing -1 gravity 1 anim isRunning\n", Level("move -1 0"));
        Assert.Contains("Player: velocity (0, 0) facing -1 gravity 1 anim \n", Play("move 0 0"));
    }

    [Fact]
    public void JumpingNeedsTheFeetOnGround()
    {
        Assert.Contains("Player: velocity (0, 0)", Level("jump"));
        // Jumping changes velocity only once the feet touch the Ground layer.
        Assert.Contains("Player: velocity (0, 20)", Play("touch Player.feet Ground", "jump"));
    }

    [Fact]
    public void LadderIsGrabbedByVerticalInputLeapedWithZAndLeft()
    {
        // Touching the ladder alone changes nothing; vertical input then grabs it, and gravity
        // drops to 0.
        Assert.Contains("Player: velocity (0, 0) facing 1 gravity 1 anim \n", Level("touch Player.body Ladder"));
        Assert.Contains("Player: velocity (0, 5) facing 1 gravity 0 anim isClimbing\n", Play("move 0 1"));
        Assert.Contains("Player: velocity (0, 10)", Play("z down"));
        Assert.Contains("Player: velocity (0, 5) facing 1 gravity 1 anim \n", Play("z up", "leave Player.body Ladder"));
    }

    [Fact]
    public void BulletFliesTheWayThePlayerFacesAndKillsASlime()
    {
        // Moving left then stopping leaves the player facing -1, so the bullet flies at -20.
        var shot = Level("move -1 0", "move 0 0", "fire");
        Assert.Contains("Bullet: velocity (-20, 0)", shot);
        Assert.Contains("sound: gunshot 1", shot);
        Assert.Contains("gone: Slime, Bullet", Play("touch Bullet Slime.body"));
    }

    [Fact]
    public void BulletHittingAnythingElseRemovesOnlyItself()
    {
        var hit = Level("fire", "touch Bullet Ground");
        Assert.Contains("gone: Bullet\n", hit);
        Assert.Contains("Slime:", hit);
    }

    [Fact]
    public void CoinAddsScoreOnceAndDisappears()
    {
        // One action makes two contacts with the coin, yet score and coin count rise once.
        var coin = Level("touch Coin1 Player.body Player.feet");
        Assert.Contains("texts: Life - 3 | Score - 100 | 1\n", coin);
        Assert.Contains("sound: coin 1\ngone: Coin1", coin);
    }

    [Fact]
    public void SlimePatrolsTurnsAndDiesWhenStomped()
    {
        Assert.Contains("Slime: velocity (1, 0) facing 1", Level("wait 0.1"));
        Assert.Contains("Slime: velocity (-1, 0) facing -1", Play("touch Slime.box Ground", "leave Slime.box Ground"));
        var stomp = Play("touch Player.feet Slime.body");
        Assert.Contains("gone: Slime", stomp);
        Assert.DoesNotContain("isDead", stomp);
    }

    [Fact]
    public void SlimeTouchedByAnythingButThePlayerLives()
    {
        Assert.Contains("Slime:", Level("touch Slime.body Ground"));
    }

    [Fact]
    public void SpikesSlimeAndWaterKillThePlayer()
    {
        var spikes = Level("touch Player Spikes");
        Assert.Contains("Player: velocity (0, 20) facing 1 gravity 1 anim isDead\n", spikes);
        Assert.Contains("sound: impaled 1", spikes);
        host = new();
        // Slime and spikes touched in one action: only the slime hit's sound plays.
        var slime = Level("touch Player.body Slime.body Spikes");
        Assert.Contains("anim isDead\nSlime:", slime);
        Assert.Contains("sound: slime-hit 1\n", slime);
        Assert.DoesNotContain("impaled", slime);
        host = new();
        Assert.Contains("Player: velocity (0, -0.25) facing 1 gravity 0 anim isDead\n", Level("touch Player Water"));
    }

    [Fact]
    public void DeadPlayerTakesNoInput()
    {
        var dead = Level("touch Player.feet Ground", "touch Player.body Spikes", "move 1 0", "jump", "fire");
        // Velocity stays what the spikes set: move, jump and fire change nothing and no bullet
        // appears.
        Assert.Contains("Player: velocity (0, 20)", dead);
        Assert.DoesNotContain("Bullet", dead);
    }

    [Fact]
    public void DeathWithLivesLeftReloadsTheLevelKeepingScoreAndTakenCoins()
    {
        var dead = Level("touch Coin1 Player", "touch Player Spikes");
        Assert.Contains("texts: Life - 2 | Score - 100 | 1\n", dead);
        Assert.Contains("scene: Level 1\ntexts: Life - 2 | Score - 100 | 1\nPlayer: velocity (0, 0) facing 1 gravity 1 anim \n", Play("wait 1"));
        // After the reload Coin1 is no longer in the world, so its name finds no collider and Play
        // answers with the usage text.
        Assert.StartsWith("usage", Play("touch Coin1 Player"));
    }

    [Fact]
    public void WaterAndSpikesInOneFrameCostOneLife()
    {
        var dead = Level("touch Player Water Spikes");
        Assert.Contains("Life - 2", dead);
        Assert.Contains("scene: Level 1\ntexts: Life - 2", Play("wait 1"));
    }

    [Fact]
    public void DeathOnTheLastLifeEndsTheGame()
    {
        // Three deaths by water, each followed by a reload, use up the three lives.
        var end = Level("touch Player Water", "wait 1", "touch Player Water", "wait 1", "touch Player Water");
        Assert.Contains("scene: Game Over UI\ntexts: Life - 0 | Score - 0 | 0 | Game Over | It remains a mystery | 0\n", end);
    }

    [Fact]
    public void ExitLoadsTheNextLevelWithFreshCoinsAndTheLastSavesTheHighScore()
    {
        // Neither a bullet nor a slime at the exit loads the next level.
        Assert.Contains("scene: Level 1\n", Level("fire", "touch Bullet Exit", "touch Slime.box Exit", "wait 1"));
        Assert.Contains("scene: Level 2", Play("touch Coin1 Player", "touch Player Exit", "wait 1"));
        Assert.Contains("Score - 200 | 2", Play("touch Coin1 Player"));
        // The high score shows only after the wait, not in the frame that touches the exit.
        Assert.DoesNotContain("highScore", Play("touch Player Exit"));
        var end = Play("wait 1");
        Assert.Contains("scene: Game Over UI\ntexts: Life - 3 | Score - 200 | 2 | Victory | you did it! | 200\n", end);
        Assert.Contains("highScore: 200", end);
    }

    [Theory]
    [InlineData("LoadMainMenu", "Main Menu UI")]
    [InlineData("TryAgain", "Level 1")]
    public void EndScreenButtonsResetTheSession(string button, string scene)
    {
        // Reaches Game Over UI with a life lost and a coin taken, so the buttons must restore
        // three lives and zero score.
        Level("touch Coin1 Player", "touch Player Spikes", "wait 1", "touch Player Exit", "wait 1", "touch Player Exit", "wait 1");
        Assert.Contains($"scene: {scene}\ntexts: Life - 3 | Score - 0 | 0\n", Play("click " + button));
    }
}
