using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from nothing saved, level and reload flags cleared, a fixed random
/// sequence and Unity's log captured.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter error = Console.Error;

    static GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "playerprefs-tests-" + Environment.ProcessId + ".txt"));
    }

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        GameManager.reloadGame = false;
        GameManager.currentLevel = 0;
        AudioListener.volume = 1;
        Social.reportedScores.Clear();
        UnityEngine.Random.InitState(7);
        Console.SetError(log);
    }

    public void Dispose() { Console.SetError(error); }

    protected static GameManager gm { get { return GameManager.instance; } }

    /// <summary>Level 1 from the menu, with the first row down in place.</summary>
    protected static void Play()
    {
        Host.LoadGame();
        Host.Run("SelectThisLevel 1");
    }

    /// <summary>Level 1 whose blocks start at 20 or 40 hits.</summary>
    protected static Row PlayStrongRow()
    {
        Host.LoadGame();
        gm.SelectThisLevel(1);
        gm.currentScore = 20;
        Host.Frames(0.5f);
        return gm.InstantiatedRowPrefabs[0].GetComponent<Row>();
    }

    /// <summary>Row i, as the game makes it at the start of a turn.</summary>
    protected static Row NewRow(int i)
    {
        gm.InstantiateAtInitialPosition();
        Engine.Step(Host.FrameTime);
        return gm.InstantiatedRowPrefabs[i].GetComponent<Row>();
    }

    protected static int Hits(GameObject block) { return int.Parse(block.GetComponent<Row>().NumberText.text); }

    protected static GameObject Spawn(int item, float x, float y)
    {
        return UnityEngine.Object.Instantiate(gm.RowPrefab.GetComponent<Row>().Items[item], new Vector3(x, y, 0), Quaternion.identity);
    }

    /// <summary>Launches the first ball straight up from x.</summary>
    protected static void ShootUpFrom(float x)
    {
        gm.FirstBall.transform.position = new Vector3(x, -6.8f, 0);
        Host.Drag(0, -300);
    }

    protected static void Mouse(bool held, float dy)
    {
        Input.mouseButton = held;
        Input.mousePosition = new Vector3(400, 400 + dy, 0);
        Engine.Step(Host.FrameTime);
    }

    /// <summary>Turns ended without a volley until the first row is one step above the tank,
    /// then a volley up a place that row left empty, whose return brings the row down.</summary>
    protected static void PlayUntilGameOver()
    {
        Play();
        while (gm.currentScore < gm.yPositions.Length - 1)
        {
            gm.IncreaseScore();
            Host.Frames(0.3f);
        }
        ShootUpFrom(gm.InstantiatedRowPrefabs[0].GetComponent<Row>().InstantiatedObjectsInRow.First(b => !b.activeSelf).transform.position.x);
        Host.Frames(8);
    }

    protected int Logged(string text) { return log.ToString().Split('\n').Count(line => line.Contains(text)); }
}
