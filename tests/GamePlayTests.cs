/*
 * xUnit tests that play the example scene through the GameTest base class's helpers and then check
 * the resulting game state. A test first sets PlayerPrefs, AudioListener.volume or input where it
 * needs to, then drives the game with Host commands, mouse drags and steps of game time.
 * Host.Frames lets a stretch of time pass. Engine.Step with Host.FrameTime advances one frame so
 * that a value can be watched as it changes. Results are read back from screens, texts, balls and
 * blocks, and from PlayerPrefs, Social.reportedScores, the log and Application.quitRequested.
 */
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>One test for each thing the game does, driven through the example's scene as a player drives it.</summary>
public class GamePlayTests : GameTest
{
    [Fact]
    public void MainMenuShowsSavedCoinsAndSoundIconsFollowTheVolume()
    {
        // The saved coins and a zero volume are set before the game loads, so the menu must pick
        // them up on start: the coin text shows 7 and both sound buttons wear SoundOff.
        PlayerPrefs.SetInt("numberOfCoins", 7);
        AudioListener.volume = 0;
        Host.LoadGame();
        Assert.True(gm.MainMenu.activeSelf);
        Assert.Equal("7", gm.MainMenuCoinsText.text);
        // The main menu is the only screen showing; the four others start hidden.
        Assert.False(gm.GamePlayScreen.activeSelf || gm.LevelSelectionObejct.activeSelf || gm.ShopScreen.activeSelf || gm.GameOverScreen.activeSelf);
        Assert.Same(gm.SoundOff, gm.SoundButton.sprite);
        Assert.Same(gm.SoundOff, gm.SoundButton1.sprite);
    }

    [Fact]
    public void LockedLevelDoesNothingAndUnlockedLevelStarts()
    {
        Host.LoadGame();
        Host.Run("OpenLevelSelection");
        Assert.True(gm.LevelSelectionObejct.activeSelf);
        // Level 3 has no is3unlocked key yet, so selecting it keeps level selection open with
        // gameplay hidden; once the key is 1, the same command starts play.
        Host.Run("SelectThisLevel 3");
        Assert.True(gm.LevelSelectionObejct.activeSelf);
        Assert.False(gm.GamePlayScreen.activeSelf);
        PlayerPrefs.SetInt("is3unlocked", 1);
        Host.Run("SelectThisLevel 3");
        Assert.True(gm.GamePlayScreen.activeSelf);
        // Level 3 begins with 75 both as the shown score and as numberOfBalls.
        Assert.Equal("75", gm.currentScoreText.text);
        Assert.Equal(75, gm.numberOfBalls);
    }

    [Fact]
    public void PlayStartsWithTheLevelsScoreAndBallAndALoweredRow()
    {
        PlayerPrefs.SetInt("numberOfCoins", 4);
        PlayerPrefs.SetInt("highScore", 9);
        Play();
        // The four texts are checked in order: level 1, score 1, the saved high score 9 and the
        // saved 4 coins.
        Assert.Equal(new[] { "1", "1", "9", "4" }, new[] { gm.CurrentLevelText.text, gm.currentScoreText.text, gm.HighScoreText.text, gm.GamePlayCoinsText.text });
        Assert.Equal(1, gm.numberOfBalls);
        // -6.8 is the y at which the first ball waits; a regrouped volley must come back to the
        // same y.
        Assert.Equal(-6.8f, gm.FirstBall.transform.position.y);
        Assert.Equal("x1", gm.OnlyNumberOfTextUsed.GetComponent<TextMesh>().text);
        Assert.Equal(gm.yPositions[0], gm.InstantiatedRowPrefabs[0].transform.position.y);
    }

    [Fact]
    public void AimShowsTurnedDotsSpacedByTheDragAndAShortDragLaunchesNothing()
    {
        Play();
        // After holding the button at 0 and then at -100, the arrow and its Balls child are
        // showing, the arrow is turned to -90 about z, and neighbouring path dots are 0.5 apart in
        // x.
        Mouse(true, 0);
        Mouse(true, -100);
        Transform dots = gm.Arrow.transform.FindChild("Balls");
        Assert.True(gm.Arrow.activeSelf && dots.gameObject.activeSelf);
        Assert.Equal(-90, gm.Arrow.transform.eulerAngles.z, 3);
        Assert.Equal(-0.5f, gm.PathInArrow[1].transform.localPosition.x - gm.PathInArrow[0].transform.localPosition.x, 3);
        // A drag of -1000 widens the gap between dots to 0.9.
        Mouse(true, -1000);
        Assert.Equal(-0.9f, gm.PathInArrow[1].transform.localPosition.x - gm.PathInArrow[0].transform.localPosition.x, 3);
        // Back at -10 the dots hide. Releasing there must launch nothing: half a second later the
        // first ball is still at rest and a new drag is allowed.
        Mouse(true, -10);
        Assert.False(dots.gameObject.activeSelf);
        Mouse(false, -10);
        Host.Frames(0.5f);
        Assert.Equal(Vector2.zero, gm.FirstBall.GetComponent<Rigidbody2D>().velocity);
        Assert.True(gm.canDragAndRelease);
    }

    [Fact]
    public void LaunchFiresOppositeTheDragAndTheVolleyFollowsCountingDown()
    {
        Play();
        // Two IncreaseBallCount calls make a volley of three balls, as the Ball count below
        // confirms.
        gm.IncreaseBallCount();
        gm.IncreaseBallCount();
        // A drag of +100 in x and -300 in y must launch the first ball left and up, opposite to
        // the drag.
        Host.Drag(100, -300);
        Vector2 velocity = gm.FirstBall.GetComponent<Rigidbody2D>().velocity;
        Assert.True(velocity.x < 0 && velocity.y > 0);
        var shown = new List<string> { gm.OnlyNumberOfTextUsed.GetComponent<TextMesh>().text };
        // One frame is stepped at a time and only changes are kept, so a text held for several
        // frames is listed once. The count text must go x1, x2, x1, then empty.
        for (int frame = 0; frame < 30; frame++)
        {
            Engine.Step(Host.FrameTime);
            string text = gm.OnlyNumberOfTextUsed.GetComponent<TextMesh>().text;
            if (text != shown.Last()) shown.Add(text);
        }
        Assert.Equal(new[] { "x1", "x2", "x1", "" }, shown);
        // By then all three balls exist, and the third launched one is also moving up.
        Assert.Equal(3, Object.FindObjectsOfType<Ball>().Length);
        Assert.True(gm.InstantiatedBallsInDragAndRelease[2].GetComponent<Rigidbody2D>().velocity.y > 0);
    }

    [Fact]
    public void HitsTakeOneFromABlockAndShadeItAndAtZeroItBreaksAndHides()
    {
        Row row = PlayStrongRow();
        // The first visible block of the strong row is used, with its hit count and colour read
        // before one shot is fired straight up at its x.
        GameObject block = row.InstantiatedObjectsInRow.First(b => b.activeSelf);
        int hits = Hits(block);
        Color colour = block.GetComponent<Row>().Obstacle.color;
        ShootUpFrom(block.transform.position.x);
        Host.Frames(1.1f);
        // After 1.1 seconds the single hit must have taken one from the count and changed the
        // Obstacle colour.
        Assert.Equal(hits - 1, Hits(block));
        Assert.NotEqual(colour, block.GetComponent<Row>().Obstacle.color);
        // The remaining hits are taken directly, leaving zero. One frame later the particle object
        // is active and the x scale is below 1, and one second after that the block is hidden.
        for (int i = 1; i < hits; i++) block.GetComponent<Row>().DecrementHits();
        Engine.Step(Host.FrameTime);
        Assert.True(block.GetComponent<Row>().particle.gameObject.activeSelf);
        Assert.True(block.transform.localScale.x < 1);
        Host.Frames(1);
        Assert.False(block.activeSelf);
        // ToArray fixes the set of visible blocks before any is emptied. Emptying them all must
        // destroy the row, and row == null relies on a destroyed Object comparing equal to null.
        foreach (Row other in row.InstantiatedObjectsInRow.Where(b => b.activeSelf).Select(b => b.GetComponent<Row>()).ToArray())
            for (int i = Hits(other.gameObject); i > 0; i--) other.DecrementHits();
        Engine.Step(Host.FrameTime);
        Assert.True(row == null);
    }

    [Fact]
    public void LandedVolleyRegroupsWhereTheFirstLandedAndTheNextTurnComes()
    {
        Play();
        // With a second ball, the turn is played out over eight seconds so that the whole volley
        // can land.
        gm.IncreaseBallCount();
        GameObject firstRow = gm.InstantiatedRowPrefabs[0];
        Host.Drag(150, -300);
        Host.Frames(8);
        // The score rises from 1 to 2 after the turn, and the high score is saved with it.
        Assert.Equal(2, gm.currentScore);
        Assert.Equal(2, PlayerPrefs.GetInt("highScore"));
        // Only FirstBall remains as a Ball. It waits at y -6.8 at its own x, and the tank and the
        // arrow have moved to that x.
        Assert.Same(gm.FirstBall, Object.FindObjectsOfType<Ball>().Single().gameObject);
        Assert.Equal(new Vector3(gm.FirstBall.transform.position.x, -6.8f, 0), gm.FirstBall.transform.position);
        Assert.Equal(gm.FirstBall.transform.position.x, gm.TankObject.transform.position.x);
        Assert.Equal(gm.FirstBall.transform.position.x, gm.Arrow.transform.position.x);
        Assert.Equal("x2", gm.OnlyNumberOfTextUsed.GetComponent<TextMesh>().text);
        Assert.True(gm.canDragAndRelease);
        // The first row has moved down to yPositions[1], and a newer row now fills yPositions[0].
        Assert.Equal(gm.yPositions[1], firstRow.transform.position.y);
        Assert.Equal(gm.yPositions[0], gm.InstantiatedRowPrefabs[1].transform.position.y);
    }

    [Fact]
    public void NewRowsFillHiddenPlacesWithBallCoinAndDifferentPowerUps()
    {
        Host.LoadGame();
        // Score 5 and one ball are set before NewRow makes ten rows in turn.
        gm.currentScore = 5;
        gm.numberOfBalls = 1;
        for (int i = 0; i < 10; i++)
        {
            Row row = NewRow(i);
            GameObject[] hidden = row.InstantiatedObjectsInRow.Where(b => !b.activeSelf).ToArray();
            GameObject[] items = row.InstantiatedItems.Where(item => item != null).ToArray();
            // Each row holds 7 blocks, at least one of them hidden, and has a BallPlus item. Every
            // item stands at the x of a hidden block, and no tag other than BallPlus and Coin
            // appears twice in a row.
            Assert.Equal(7, row.InstantiatedObjectsInRow.Count(b => b != null));
            Assert.NotEmpty(hidden);
            Assert.Contains(items, item => item.tag == "BallPlus");
            Assert.All(items, item => Assert.Contains(hidden, b => b.transform.position.x == item.transform.position.x));
            string[] powerUps = items.Select(item => item.tag).Where(tag => tag != "BallPlus" && tag != "Coin").ToArray();
            Assert.Equal(powerUps.Distinct().Count(), powerUps.Length);
        }
        // Over the ten rows, at least one Coin and one SpreadBall must turn up.
        Assert.Contains(gm.InstantiatedRowPrefabs.Take(10), r => r.GetComponent<Row>().InstantiatedItems.Any(item => item != null && item.tag == "Coin"));
        Assert.Contains(gm.InstantiatedRowPrefabs.Take(10), r => r.GetComponent<Row>().InstantiatedItems.Any(item => item != null && item.tag == "SpreadBall"));
    }

    [Fact]
    public void PickUpsGiveABallACoinAndASpreadCourse()
    {
        Play();
        // Three items are placed in the path of a shot fired up from x 0.
        GameObject ballPlus = Spawn(0, 0, -5), coin = Spawn(4, 0, -4.5f);
        Spawn(3, 0, -3);
        ShootUpFrom(0);
        Host.Frames(0.5f);
        // Half a second later the pick-ups have given a second ball and one saved coin, which the
        // coin text shows, and both of those items are destroyed.
        Assert.Equal(2, gm.numberOfBalls);
        Assert.Equal(1, PlayerPrefs.GetInt("numberOfCoins"));
        Assert.Equal("1", gm.GamePlayCoinsText.text);
        Assert.True(ballPlus == null && coin == null);
        // The ball is now moving up at a slant, its speed still 12 to two decimals.
        Vector2 course = gm.FirstBall.GetComponent<Rigidbody2D>().velocity;
        Assert.True(course.y > 0 && course.x != 0);
        Assert.Equal(12, course.magnitude, 2);
    }

    [Fact]
    public void LasersHitEveryBlockOnTheirLineAndGoOnceTheVolleyRegrouped()
    {
        Row row = PlayStrongRow();
        // The row's own items are switched off so that only the placed item can act on the shot.
        foreach (GameObject item in row.InstantiatedItems) if (item) item.SetActive(false);
        GameObject[] blocks = row.InstantiatedObjectsInRow.Where(b => b.activeSelf).ToArray();
        int[] hits = blocks.Select(Hits).ToArray();
        // A hidden place gives an x where the shot meets no block. The item is parented to the row
        // so that it moves with the row.
        GameObject place = row.InstantiatedObjectsInRow.First(b => !b.activeSelf);
        GameObject horizontal = Spawn(2, place.transform.position.x, row.transform.position.y);
        horizontal.transform.parent = row.transform;
        ShootUpFrom(place.transform.position.x);
        Host.Frames(1.05f);
        // Every visible block of the row loses exactly one hit, even though the shot went through
        // the gap.
        Assert.Equal(hits.Select(h => h - 1), blocks.Select(Hits));
        Host.Frames(5);
        // Five seconds later, once the volley has regrouped, the item is hidden.
        Assert.False(horizontal.activeSelf);

        hits = blocks.Select(Hits).ToArray();
        // A second item is placed at the first block's x; this time only that block loses a hit.
        Spawn(1, blocks[0].transform.position.x, -3);
        ShootUpFrom(blocks[0].transform.position.x);
        Host.Frames(0.5f);
        Assert.Equal(hits.Select((h, i) => i == 0 ? h - 1 : h), blocks.Select(Hits));
    }

    [Fact]
    public void RowReachingTheTankEndsTheGame()
    {
        PlayUntilGameOver();
        Assert.True(gm.isDead);
        Assert.False(gm.FirstBall.activeSelf);
        // Exactly one "Advertisement: video" entry is logged. The game-over screen shows the saved
        // coins and "BEST 12", and 12 is reported under highScore.
        Assert.Equal(1, Logged("Advertisement: video"));
        Assert.True(gm.GameOverScreen.activeSelf);
        Assert.Equal("" + PlayerPrefs.GetInt("numberOfCoins"), gm.GameOverScreenCoinsText.text);
        Assert.Equal("BEST 12", gm.HighScoreTextInGameOver.text);
        Assert.Equal(12, Social.reportedScores["highScore"]);
    }

    [Fact]
    public void WatchedAdGivesOneMoreChanceAndPlayGoesOn()
    {
        PlayUntilGameOver();
        // Exactly one rewarded video is logged, and the game-over screen, the chance button and
        // isDead are all cleared.
        Host.Run("OneMoreChance");
        Assert.Equal(1, Logged("Advertisement: rewardedVideo"));
        Assert.False(gm.GameOverScreen.activeSelf || gm.OneMoreChanceButton.activeSelf || gm.isDead);
        // The bool test lets a destroyed or missing row pass as well as a hidden one.
        Assert.False(gm.RowThatReachedTank && gm.RowThatReachedTank.activeSelf);
        Assert.True(gm.FirstBall.activeSelf);
        Host.Drag(0, -300);
        // A new drag must launch the ball upward again.
        Assert.True(gm.FirstBall.GetComponent<Rigidbody2D>().velocity.y > 0);
    }

    [Fact]
    public void ReachingTheTargetCompletesTheLevelAndTheNextLevelLoadsIntoPlay()
    {
        Play();
        // At 24, one turn brings the score to 25. That completes level 1, unlocks level 2 and
        // reports 25.
        gm.currentScore = 24;
        Host.Drag(0, -300);
        Host.Frames(8);
        Assert.True(gm.LevelCompletedPanel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("is2unlocked"));
        Assert.Equal(25, Social.reportedScores["highScore"]);
        // LoadNewLevel goes straight into play on level 2, keeping the score of 25.
        Host.Run("LoadNewLevel");
        Assert.True(gm.GamePlayScreen.activeSelf && !gm.MainMenu.activeSelf);
        Assert.Equal("2", gm.CurrentLevelText.text);
        Assert.Equal(25, gm.currentScore);
    }

    [Fact]
    public void PauseAndHelpStopTimeAndSwapScreens()
    {
        Play();
        Host.Drag(0, -300);
        // Pausing right after the launch must hold the ball in place through half a second of
        // frames, and unpausing lets it move again.
        Host.Run("TogglePauseAndPlay");
        Vector3 held = gm.FirstBall.transform.position;
        Host.Frames(0.5f);
        Assert.Equal(held, gm.FirstBall.transform.position);
        Assert.True(gm.PauseScreen.activeSelf && !gm.GamePlayScreen.activeSelf);
        Host.Run("TogglePauseAndPlay");
        Assert.NotEqual(held, gm.FirstBall.transform.position);
        Assert.True(!gm.PauseScreen.activeSelf && gm.GamePlayScreen.activeSelf);
        // The help screen sets Time.timeScale to 0, and closing it restores 1.
        Host.Run("OpenHelpScreen");
        Assert.Equal(0, Time.timeScale);
        Assert.True(gm.HelpScreen.activeSelf && !gm.GamePlayScreen.activeSelf);
        Host.Run("CloseHelpScreen");
        Assert.Equal(1, Time.timeScale);
        Assert.True(!gm.HelpScreen.activeSelf && gm.GamePlayScreen.activeSelf);
    }

    [Fact]
    public void SoundToggleSwitchesVolumeAndBothIcons()
    {
        Host.LoadGame();
        // The first toggle must give volume 0 and the second volume 1, with both icons following
        // each time.
        Host.Run("ToggleSound");
        Assert.Equal(0, AudioListener.volume);
        Assert.True(gm.SoundButton.sprite == gm.SoundOff && gm.SoundButton1.sprite == gm.SoundOff);
        Host.Run("ToggleSound");
        Assert.Equal(1, AudioListener.volume);
        Assert.True(gm.SoundButton.sprite == gm.SoundOn && gm.SoundButton1.sprite == gm.SoundOn);
    }

    [Fact]
    public void ShopUnlocksAndSelectsABallThatTheNextGameWears()
    {
        PlayerPrefs.SetInt("numberOfCoins", 100);
        Host.LoadGame();
        Host.Run("OpenShopScreen");
        ShopSet[] tiles = gm.ShopSets.Select(t => t.GetComponent<ShopSet>()).ToArray();
        Assert.Equal("100", gm.NumberOfCoinsText.text);
        // With 100 coins, tile 0 starts selected and tile 2 is locked at a price of 100.
        Assert.True(tiles[0].Selected.enabled && tiles[2].LockedObject.activeSelf);
        Assert.Equal("100", tiles[2].NumberOfCoinsRequiredToUnlockText.text);
        // Selecting a locked ball changes nothing.
        Host.Run("shop 2 SelectThisBall");
        Assert.True(tiles[0].Selected.enabled && !tiles[2].Selected.enabled);
        // Unlocking tile 1 costs 50 of the 100 coins; both the saved value and the shop text drop
        // to 50.
        Host.Run("shop 1 UnlockThisBall");
        Assert.Equal(50, PlayerPrefs.GetInt("numberOfCoins"));
        Assert.Equal("50", gm.NumberOfCoinsText.text);
        Assert.False(tiles[1].LockedObject.activeSelf);
        Host.Run("CloseShopScreen");
        Assert.True(gm.MainMenu.activeSelf);
        Host.Run("OpenShopScreen");
        // On reopening the shop, tile 1 is selected instead of tile 0.
        Assert.True(tiles[1].Selected.enabled && !tiles[0].Selected.enabled);
        Host.Run("CloseShopScreen");
        Host.Run("SelectThisLevel 1");
        // The next game's first ball wears BallSprites[1].
        Assert.Same(gm.BallSprites[1], gm.FirstBall.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void EscapeAndRReloadToTheMenuAndEscapeThereQuits()
    {
        Play();
        // Key R during play goes back to the menu.
        Host.Run("key R");
        Assert.True(gm.MainMenu.activeSelf && !gm.GamePlayScreen.activeSelf);
        Host.Run("SelectThisLevel 1");
        // Holding Escape for 0.1 seconds and then releasing it during play also returns to the
        // menu without quitting. Pressed again at the menu, Escape requests quit.
        Input.keys.Add(KeyCode.Escape);
        Host.Frames(0.1f);
        Input.keys.Remove(KeyCode.Escape);
        Host.Frames(0.1f);
        Assert.True(gm.MainMenu.activeSelf && !gm.GamePlayScreen.activeSelf);
        Assert.False(Application.quitRequested);
        Host.Run("key Escape");
        Assert.True(Application.quitRequested);
    }
}
