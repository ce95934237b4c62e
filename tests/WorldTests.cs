using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// World keeps its instance and the engine its input in static fields: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Small worlds run frame by frame through the stand-in engine. A map is given as rows, row y
/// holding cells (x, y), one character a cell: the character's index in Ids is the cell's ID,
/// and '?' is a colour that no type loads from.
/// </summary>
public class WorldTests
{
    private const string Ids = "?.~3456789abc";

    // Kinds 3 to 12 are active and invadable; kind 3 starts with power 1, everything else with 0.
    private static readonly Cell[] Types = Enumerable.Range(0, Ids.Length).Select(id => new Cell
    {
        Name = Ids[id].ToString(),
        StartPower = id == 3 ? 1 : 0,
        Invadable = id >= 3,
        IsActive = id >= 3,
        color = new Color(id / 255f, 1f, 1f, 1f),
        LoadColour = new Color(id / 255f, 1f, 1f, 1f)
    }).ToArray();

    private World world;
    private Engine engine;

    private void Start(params string[] rows)
    {
        int n = rows.Length;
        World.WorldSize = n;
        typeof(World).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Texture2D map = new Texture2D(n, n);
        map.SetPixels32(Enumerable.Range(0, n * n).Select(k => (Color32)Types[Ids.IndexOf(rows[k / n][k % n])].LoadColour).ToArray());
        world = new World { Map = map, CellTypes = Types, TickSpeed = 0 };
        engine = new Engine(world);
        Frame();
    }

    private void Frame(params KeyCode[] keys) => engine.RunFrame(keys, 0);

    private void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Frame();
    }

    private string[] Grid()
    {
        int n = World.WorldSize;
        return Enumerable.Range(0, n).Select(y => new string(Enumerable.Range(0, n).Select(x => Ids[world.GetCellAt(x, y).CellID]).ToArray())).ToArray();
    }

    private static Texture2D Screenshot()
    {
        string path = Path.GetTempFileName();
        ScreenCapture.CaptureScreenshot(path);
        Texture2D shot = new Texture2D(1, 1);
        shot.LoadImage(File.ReadAllBytes(path));
        File.Delete(path);
        return shot;
    }

    private static (int x, int y)[] Find(Texture2D shot, Color colour) =>
        Enumerable.Range(0, shot.width * shot.height).Select(k => (x: k % shot.width, y: k / shot.width)).Where(p => shot.GetPixel(p.x, p.y) == colour).ToArray();

    [Fact]
    public void StartLoadsTheMapIntoTheGridAndDrawsIt()
    {
        Start(".~~",
              "~~~",
              "3c?");

        // An unknown colour loads as 2, like water.
        Assert.Equal(new[] { ".~~", "~~~", "3c~" }, Grid());
        // The screen's top-left pixel shows the map's top-left cell, (0, 2); row 0 is at the bottom.
        Texture2D shot = Screenshot();
        Assert.Equal(Types[3].color, shot.GetPixel(0, 2));
        Assert.Equal(Types[12].color, shot.GetPixel(1, 2));
    }

    [Fact]
    public void PeaceSpreadsOverLandWithBonusAndGeneration()
    {
        Start(Enumerable.Range(0, 32).Select(y => y == 16 ? new string('.', 16) + "4" + new string('.', 15) : new string('.', 32)).ToArray());
        Frames(800);

        Assert.All(Grid(), row => Assert.Equal(new string('4', 32), row));
        CellState[] taken = world.WorldMap.Cast<CellState>().Where(c => c.x != 16 || c.y != 16).ToArray();
        Assert.All(taken, c => Assert.True(c.Generation >= 1));
        Assert.Contains(taken, c => c.Power >= 0.1f);
    }

    [Fact]
    public void EveryDiagonalSpreadsAtTheSameRate()
    {
        Start("...",
              ".4.",
              "...");
        int towardsMinusOnePlusOne = 0, towardsPlusOneMinusOne = 0;
        for (int trial = 0; trial < 10000; trial++)
        {
            // R loads the map again, then the frame's tick runs once.
            Frame(KeyCode.R);
            towardsMinusOnePlusOne += world.GetCellAt(0, 2).CellID == 4 ? 1 : 0;
            towardsPlusOneMinusOne += world.GetCellAt(2, 0).CellID == 4 ? 1 : 0;
            Frame();
        }

        // About 667 each (1 in 15); a diagonal at the orthogonal rate, 1 in 30, gets about 333.
        Assert.InRange(towardsMinusOnePlusOne - towardsPlusOneMinusOne, -150, 150);
    }

    [Fact]
    public void PeaceNeverTakesWaterOrAnotherKind()
    {
        Start("3~",
              "4~");
        Frames(300);

        Assert.Equal(new[] { "3~", "4~" }, Grid());
    }

    [Fact]
    public void WarTakesLandAndWeakerKinds()
    {
        Start("3.",
              "44");
        Frame(KeyCode.W);
        Frames(600);

        Assert.True(world.War);
        Assert.Equal(new[] { "33", "33" }, Grid());
    }

    [Fact]
    public void WarNeverTakesEqualPowers()
    {
        Start("45",
              "54");
        Frame(KeyCode.W);
        Frames(300);

        Assert.Equal(new[] { "45", "54" }, Grid());
    }

    [Fact]
    public void PauseStopsTheSpreadButNotTheDrawing()
    {
        // The land is row 7, the picture's top, which the starting view shows.
        Start("~~~~~~~~", "~~~~~~~~", "~~~~~~~~", "~~~~~~~~", "~~~~~~~~", "~~~~~~~~", "~~~~~~~~", "..~~~~~~");
        Frame(KeyCode.P);
        Frame(KeyCode.Alpha1);
        Frames(200);

        Assert.True(world.Paused);
        Assert.Single(Grid()[7], c => c == '3');
        Assert.NotEmpty(Find(Screenshot(), Types[3].color));

        Frame(KeyCode.P);
        Frames(600);
        Assert.Equal("33~~~~~~", Grid()[7]);
    }

    [Fact]
    public void RestartLoadsTheMapAgain()
    {
        Start("..",
              "~~");
        Frame(KeyCode.P);
        Frame(KeyCode.Alpha1);
        Frame(KeyCode.R);
        Assert.Equal(new[] { "..", "~~" }, Grid());

        // The free land is listed anew, not twice: two seeds take it all and a third finds none.
        Frame(KeyCode.Alpha2);
        Frame(KeyCode.Alpha3);
        Frame(KeyCode.Alpha4);
        Assert.Equal("45", string.Concat(Grid()[0].OrderBy(c => c)));
    }

    [Fact]
    public void OnlyOneOfRestartWarAndPauseActsInAFrame()
    {
        Start("..",
              "..");
        Frame(KeyCode.R, KeyCode.W, KeyCode.P);
        Assert.False(world.War);
        Assert.False(world.Paused);

        Frame();
        Frame(KeyCode.W, KeyCode.P);
        Assert.True(world.War);
        Assert.False(world.Paused);
    }

    [Fact]
    public void SeedsDropOneAFrameOnFreeLandUntilNoneIsLeft()
    {
        Start("~~..",
              "....",
              "....",
              "~~~~");
        Frame(KeyCode.P);
        Frame(KeyCode.Alpha1, KeyCode.Alpha2);
        Frame();
        foreach (KeyCode key in new[] { KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0 })
            Frame(key);

        string seeded = string.Concat(Grid());
        Assert.Equal("3456789abc", string.Concat(seeded.Where(c => c != '~').OrderBy(c => Ids.IndexOf(c))));

        // With no land left, a seed changes nothing.
        Frame();
        Frame(KeyCode.Alpha1);
        Assert.Equal(seeded, string.Concat(Grid()));
    }

    [Fact]
    public void ArrowsPanAndTheWheelZoomsThePicture()
    {
        string[] rows = Enumerable.Repeat(new string('.', 16), 16).ToArray();
        rows[13] = "..~.............";
        Start(rows);
        (int x, int y)[] before = Find(Screenshot(), Types[2].color);

        Frame(KeyCode.LeftArrow, KeyCode.UpArrow);
        (int x, int y)[] panned = Find(Screenshot(), Types[2].color);
        Assert.True(panned.Min(p => p.x) > before.Max(p => p.x));
        // Panning only moves the picture: shifted by movespeed each way (down is -y in the shot).
        Assert.Equal(before.Select(p => (p.x + world.movespeed, p.y - world.movespeed)), panned);

        engine.RunFrame(new KeyCode[0], 1);
        Assert.True(Find(Screenshot(), Types[2].color).Length > panned.Length);
    }

    [Fact]
    public void ZoomStopsAtMinusWorldSize()
    {
        Start(Enumerable.Repeat(new string('.', 16), 16).ToArray());
        for (int i = 0; i < 100; i++)
            engine.RunFrame(new KeyCode[0], -1);
        engine.RunFrame(new KeyCode[0], 1);

        // Clamped at -16, one step up draws the world again; unclamped it would still be far below.
        Assert.NotEmpty(Find(Screenshot(), Types[1].color));
    }

    [Fact]
    public void GridCallsFindCellsAndNeighbours()
    {
        Start("345",
              "678",
              "9ab");

        Assert.Equal(5, world.GetCellAt(2, 0).CellID);
        Assert.Null(world.GetCellAt(3, 0));
        Assert.Null(world.GetCellAt(0, -1));
        Assert.True(world.IsCellInWorld(2, 2));
        Assert.False(world.IsCellInWorld(-1, 2));
        Assert.False(world.IsCellInWorld(2, 3));

        CellState corner = world.GetCellAt(0, 0);
        int?[] neighbours = Enumerable.Range(0, 8).Select(i => corner.GetNeighbours(i)?.CellID).ToArray();
        Assert.Equal(new int?[] { 6, null, null, 4, null, 7, null, null }, neighbours);
    }
}
