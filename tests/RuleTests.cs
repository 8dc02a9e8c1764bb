/*
 * Checks the core rules on level 1 by writing hand-made layouts over its board with Play.SetBoard,
 * where a letter is a tile key and '.' is empty, inside the 6 by 6 matrix with its empty outer
 * ring. xUnit builds a new instance for each test, so the constructor gives every case a fresh,
 * revealed level 1 with its countdown running. Cases call the game methods directly or tap tiles
 * through the host, then read the board back as letters.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, on level 1's board (4 by 4 inside an empty ring).</summary>
public class RuleTests : GameTest
{
    public RuleTests()
    {
        Play.StartLevel();
    }

    /// <summary>
    /// A path lists the joined tiles and any bends between them; the U case runs through row 0, the
    /// empty ring.
    /// </summary>
    [Theory]
    [InlineData("straight row", "1,1 1,4", "......|.A..A.|......|......|......|......")]
    [InlineData("straight column", "1,2 4,2", "......|..A...|......|......|..A...|......")]
    [InlineData("one bend", "1,1 1,3 3,3", "......|.A....|......|.B.A..|......|......")]
    [InlineData("zigzag inside the box", "1,1 1,2 3,2 3,3", "......|.A.B..|......|.B.A..|......|......")]
    [InlineData("U around the border", "1,1 0,1 0,4 1,4", "......|.ABBA.|.CCCC.|......|......|......")]
    [InlineData("blocked", "", "......|.AB...|.B....|....B.|...BA.|......")]
    public void CheckEat_JoinsWithAtMostTwoBends(string shape, string path, string board)
    {
        Play.SetBoard(board.Split('|'));
        // Scanning all 36 cells in row order makes tiles[0] the first 'A' in reading order.
        Point[] tiles = Enumerable.Range(0, 36).Select(i => new Point(i / 6, i % 6))
            .Where(p => Play.Matrix[p.rowIndex, p.columnIndex]?.keyIndex == 0).ToArray();

        ArrayList found = CheckEatControl.CheckEat(Play.Matrix, new PairPoint(tiles[0], tiles[1]));

        // A null result counts as an empty path, which is what the blocked case expects; the shape
        // name is the failure message.
        Assert.True(path == string.Join(" ", (found ?? new ArrayList()).Cast<Point>().Select(p => p.rowIndex + "," + p.columnIndex)), shape);
    }

    [Theory]
    [InlineData(TypeMove.LEFT, ".AB..|.CD..|.EF..|.G...")]
    [InlineData(TypeMove.RIGHT, "...AB|...CD|...EF|....G")]
    [InlineData(TypeMove.TOP, ".ACBD|.EG.F|.....|.....")]
    [InlineData(TypeMove.BOTTOM, ".....|.....|.AC.D|.EGBF")]
    [InlineData(TypeMove.CENTER_TO_LEFT_RIGHT, ".A..B|.C..D|.E..F|.G...")]
    [InlineData(TypeMove.CENTER_TO_TOP_BOTTOM, ".ACBD|.....|.....|.EG.F")]
    [InlineData(TypeMove.LEFT_RIGHT_TO_CENTER, "..AB.|..CD.|..EF.|..G..")]
    [InlineData(TypeMove.TOP_BOTTOM_TO_CENTER, ".....|.ACBD|.EG.F|.....")]
    public void MoveItem_SlidesTheTilesIntoTheGaps(TypeMove typeMove, string expected)
    {
        // Seven tiles, A to G, scattered in the inner 4 by 4, for each move mode to slide into the
        // gaps.
        Play.SetBoard("......", ".A.B..", "..C.D.", ".E..F.", "..G...", "......");

        MatrixItemControl.Instance.MoveItem(typeMove, null);
        Play.Do("wait 0");

        // Only rows 1 to 4 and columns 0 to 4 are compared: the inner box plus the ring's left
        // column.
        Assert.Equal(expected.Split('|'), Play.Board().Skip(1).Take(4).Select(row => row.Substring(0, 5)));
        // Each tile's position must equal its new cell's slot, so the matrix and the scene agree.
        Assert.All(Play.Matrix.Cast<Item>().Where(i => i != null), i =>
            Assert.Equal(MatrixItemControl.Instance.matrixVector[i.rowIndex, i.columnIndex], (Vector2)i.transform.position));
    }

    [Fact]
    public void CalculatorStar_ThresholdsOfTimeLeft()
    {
        GameControl game = GameControl.Instance;
        // At least 0.5 of the time left gives 3 stars, at least 0.3 gives 2, at least 0.2 gives 1,
        // and anything less gives 0.
        foreach (var (amount, stars) in new[] { (0.5f, 3), (0.49f, 2), (0.3f, 2), (0.29f, 1), (0.2f, 1), (0.19f, 0) })
        {
            game.CalculatorStar(amount);
            Assert.Equal(stars, game.StarOfLevel);
        }
    }

    [Fact]
    public void Selection_ClearedByAnotherKeyTheSameTileOrNoPath()
    {
        Play.SetBoard("......", ".AB...", ".B....", "....B.", "...BA.", "......");
        Pair pair = GameControl.Instance.pair;
        // Three ways a selection clears: a tile of another key, the same tile twice, and the other
        // A with no path to it.
        foreach (var (first, second) in new[] { ((1, 1), (1, 2)), ((1, 1), (1, 1)), ((1, 1), (4, 4)) })
        {
            Play.Do($"tile {first.Item1} {first.Item2}");
            Assert.True(pair.first != null && pair.first.bgLight.gameObject.activeSelf);
            Play.Do($"tile {second.Item1} {second.Item2}");
            Assert.True(pair.first == null && pair.second == null);
            Assert.NotNull(Play.Matrix[1, 1]);
            Assert.False(Play.Matrix[1, 1].bgLight.gameObject.activeSelf);
        }

        // A tap while the mismatched second tile still scales out is not taken as a new second.
        Play.Matrix[1, 1].OnClick();
        Play.Matrix[1, 2].OnClick();
        // After only 0.1 seconds the mismatched B is still scaling out when 4,4 is tapped.
        PlayerLoop.Run(0.1f);
        Play.Matrix[4, 4].OnClick();
        Play.Do("wait 1");
        Assert.True(pair.first == null && pair.second == null);
        Assert.False(Play.Matrix[4, 4].bgLight.gameObject.activeSelf);
    }

    [Fact]
    public void Continue_DeclinedEndsInTheFailedPopup()
    {
        // A 60-second wait empties the bar.
        Play.Do("wait 60");
        Assert.True(PopupControl.Instance.popupContinue.activeSelf);

        Play.Do("PopupControl.NoContinueClick");
        Assert.False(PopupControl.Instance.popupContinue.activeSelf);
        Assert.True(PopupControl.Instance.popupFailed.activeSelf);
    }

    [Fact]
    public void SearchSuggest_ReshufflesABoardWithNoMoveLeft()
    {
        // The A and B pairs sit crosswise in a 2 by 2 block, so neither pair can join within two
        // bends.
        Play.SetBoard("......", ".AB...", ".BA...", "......", "......", "......");

        // False means no pair can join, and the call then reshuffles the board.
        Assert.False(GameControl.Instance.SearchSuggest());
        Play.Do("wait 0");

        // With the fixed seed, both rows come out as "B A". Each pair then shares a column and
        // joins straight, so the new hint has just its two ends.
        Assert.Equal(new[] { ".BA...", ".BA..." }, Play.Board().Skip(1).Take(2));
        Assert.Equal(2, GameControl.Instance.listSuggest.Count);
    }
}
