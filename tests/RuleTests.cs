/*
 * Checks game rules on a loaded game: how levels lead to one another and unlock, how block numbers
 * are laid out and coloured, that rows start without items at a low score, and how the shop
 * unlocks and selects balls. Block makes a single shape from the row prefab, outside any row, so
 * its hits and text depend only on the current score.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules play rests on: the level table, block numbers and colours, what rows
/// hold, and the shop's branches.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void EachLevelStartsAtThePreviousTargetWhichUnlocksTheNextAndLevel20HasNone()
    {
        Host.LoadGame();
        for (int level = 1; level < 20; level++)
        {
            // Setting the next level first makes CheckAndSetCurrentScore load that level's
            // starting score. Going back one level, that score must be enough for
            // CheckForNextLevel to advance and unlock level + 1.
            GameManager.currentLevel = level + 1;
            gm.CheckAndSetCurrentScore();
            GameManager.currentLevel = level;
            gm.CheckForNextLevel();
            Assert.Equal(level + 1, GameManager.currentLevel);
            Assert.Equal(1, PlayerPrefs.GetInt("is" + (level + 1) + "unlocked"));
        }
        // The loop leaves currentLevel at 20, so this reads level 20's starting score, 4750, while
        // level 1 starts at 1.
        gm.CheckAndSetCurrentScore();
        Assert.Equal(4750, gm.currentScore);
        GameManager.currentLevel = 1;
        gm.CheckAndSetCurrentScore();
        Assert.Equal(1, gm.currentScore);
        // At its own starting score, level 20 stays put. is21unlocked reads as GetInt's default of
        // 0.
        GameManager.currentLevel = 20;
        gm.currentScore = 4750;
        gm.CheckForNextLevel();
        Assert.Equal(20, GameManager.currentLevel);
        Assert.Equal(0, PlayerPrefs.GetInt("is21unlocked"));
    }

    /// <summary>
    /// Score 4 gives one digit and score 40 gives two, and each shape pads them with its own
    /// spaces. The check is repeated after DecrementHits because the number text is rewritten then.
    /// </summary>
    [Theory]
    [InlineData(Row.RowType.Square, 4, @"^ \d$")]
    [InlineData(Row.RowType.Square, 40, @"^ \d\d$")]
    [InlineData(Row.RowType.TriUpRight, 4, @"^\d $")]
    [InlineData(Row.RowType.TriDownRight, 40, @"^\d\d$")]
    [InlineData(Row.RowType.TriUpLeft, 4, @"^  \d$")]
    [InlineData(Row.RowType.TriDownLeft, 40, @"^ \d\d$")]
    public void BlockNumbersAreLaidOutPerShape(Row.RowType shape, int score, string layout)
    {
        Host.LoadGame();
        gm.currentScore = score;
        Row block = Block(shape);
        Assert.Matches(layout, block.NumberText.text);
        block.DecrementHits();
        Assert.Matches(layout, block.NumberText.text);
    }

    [Fact]
    public void BlockColourBandFollowsItsHits()
    {
        Host.LoadGame();
        foreach (int score in new[] { 1, 3, 6, 13, 31, 50, 71 })
        {
            gm.currentScore = score;
            Row block = Block(Row.RowType.Square);
            int hits = Hits(block.gameObject);
            // The expected colour index is worked out from the block's own hits, not from the
            // score. For example, 13 hits falls in the band of 30 or fewer and gives
            // StartColors[0].
            int band = hits <= 5 ? 4 : hits <= 12 ? 3 : hits <= 30 ? 0 : hits <= 49 ? 1 : hits <= 70 ? 2 : 5;
            Assert.Equal(gm.StartColors[band], block.Obstacle.color);
        }
    }

    [Fact]
    public void RowsGetNoBallOrCoinUnlessTheScoreExceedsTheBallsAndNoPowerUpsUntilItExceedsTwo()
    {
        Host.LoadGame();
        // A score of 2 does not exceed 2 balls, and it does not exceed two, so every item slot in
        // ten new rows must be null.
        gm.currentScore = 2;
        gm.numberOfBalls = 2;
        for (int i = 0; i < 10; i++) Assert.All(NewRow(i).InstantiatedItems, Assert.Null);
    }

    [Fact]
    public void ShopLockPulsesForTooFewCoinsOrAnUnlockedBallAndSelectsOnlyUnlockedBalls()
    {
        // With 60 coins and ball 1 already unlocked, trying to unlock tile 2 or tile 1 must make
        // the lock swell above scale 1 for a frame and settle back within half a second. Neither
        // attempt may spend coins or unlock ball 2.
        PlayerPrefs.SetInt("numberOfCoins", 60);
        PlayerPrefs.SetInt("is1unlocked", 1);
        Host.LoadGame();
        Host.Run("OpenShopScreen");
        ShopSet[] tiles = gm.ShopSets.Select(t => t.GetComponent<ShopSet>()).ToArray();
        foreach (int tile in new[] { 2, 1 })
        {
            tiles[tile].UnlockThisBall();
            Engine.Step(Host.FrameTime);
            Assert.True(tiles[tile].LockedObject.transform.localScale.x > 1);
            Host.Frames(0.5f);
            Assert.Equal(1, tiles[tile].LockedObject.transform.localScale.x);
        }
        Assert.Equal(60, PlayerPrefs.GetInt("numberOfCoins"));
        Assert.Equal(0, PlayerPrefs.GetInt("is2unlocked"));
        // Selecting tile 1 stores 1 and moves the Selected marker away from tile 0.
        Host.Run("shop 1 SelectThisBall");
        Assert.Equal(1, PlayerPrefs.GetInt("selectedSprite"));
        Assert.True(tiles[1].Selected.enabled && !tiles[0].Selected.enabled);
        Host.Run("shop 0 SelectThisBall");
        Assert.Equal(0, PlayerPrefs.GetInt("selectedSprite"));
    }

    static Row Block(Row.RowType shape)
    {
        // The shape's enum value less one picks its prefab. The block is its own Parent because it
        // belongs to no row, and a single step lets it set up its hits and text before the caller
        // reads them.
        Row row = Object.Instantiate(gm.RowPrefab.GetComponent<Row>().ObjectsInRow[(int)shape - 1], Vector3.zero, Quaternion.identity).GetComponent<Row>();
        row.Parent = row.gameObject;
        Engine.Step(Host.FrameTime);
        return row;
    }
}
