using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a new scene that the example builds, with the best score in a file of its own.
/// </summary>
public abstract class ArenaTest : IDisposable
{
    protected static readonly Color Highlight = new Color(0.7215f, 1, 0);
    protected Arena arena;

    protected ArenaTest()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        arena = new Arena();
    }

    public void Dispose() => File.Delete(PlayerPrefs.path);

    protected GameObject MenuRoot => arena.stateObjects[0];

    protected GameObject GameRoot => arena.stateObjects[1];

    protected void Type(params string[] lines)
    {
        foreach(var line in lines)
        {
            Assert.DoesNotContain("unknown", arena.Command(line) ?? "");
        }
    }

    /// <summary>
    /// Space on PLAY, then the camera turn.
    /// </summary>
    protected void StartGame()
    {
        Type("key Space", "run 63");
        Assert.True(GameRoot.activeSelf);
    }

    protected static T[] Active<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    protected static Bullet Shoot(Vector3 at, bool isPlayerBullet, int damage, int stage = 0) =>
        BulletManager.inst.Shoot(at, Quaternion.LookRotation(Vector3.up, Vector3.forward), isPlayerBullet, damage, stage, Color.yellow);

    protected static Enemy Spawn(float x, float y, Enemy.EnemyType type)
    {
        var at = new Vector3(x, y, Arena.PlayPlane);
        EnemySpawner.inst.SpawnEnemy(at, type);
        return Active<Enemy>().First(e => Vector3.Distance(e.transform.position, at) < 1e-4f);
    }
}
