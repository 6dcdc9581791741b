/*
 * Checks in-game behaviour once StartGame has turned the camera to the play state: ship flight,
 * life stages and firing, HUD text, the bullet pool and its hits, enemy spawning and movement,
 * damage, scoring and the death particle. Tests set Player globals directly, then advance time
 * with "run" frames or one Host.Step(1/30f). Because a 1/30 step must match two 1/60 frames, these
 * tests also check that speeds are per second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : ArenaTest
{
    /// <summary>
    /// Runs before every fact, so each test begins with GameRoot active.
    /// </summary>
    public PlayTests()
    {
        StartGame();
    }

    private Vector3 ShipAt => arena.player.transform.position;

    /// <summary>
    /// This is the distance between the enemy's unit forward and the unit direction to the ship.
    /// Near 0 means the enemy faces the ship, and 2 means it faces directly away.
    /// </summary>
    private float AwayFromShip(Enemy enemy) =>
        Vector3.Distance(enemy.transform.forward, (ShipAt - enemy.transform.position).normalized);

    [Fact]
    public void FlightMovesTurnsAndTiltsTheShipInsideTheWalls()
    {
        // Holding right for 30 frames takes the ship to x 0.2–0.3 and tilts the camera rig. After
        // 120 more frames the ship stops inside the wall, at x 0.41 or less.
        Type("axis Move Horizontal 1", "run 30");
        Assert.InRange(ShipAt.x, 0.2f, 0.3f);
        Assert.NotEqual(0, arena.screenShake.transform.parent.localRotation.y);
        Type("run 120");
        Assert.InRange(ShipAt.x, 0.39f, 0.44f - 0.03f);

        // One frame of right stick turns the ship to face +x, and it keeps that heading after the
        // stick returns to 0.
        Type("axis Move Horizontal RightStick 1", "run 1", "axis Move Horizontal RightStick 0", "run 1");
        Assert.Equal(1, arena.player.transform.forward.x, 3);

        // Speeds are per second, whatever the frame time.
        var velocity = arena.player.GetComponent<Rigidbody>().velocity;
        Host.Step(1 / 30f);
        Assert.Equal(velocity, arena.player.GetComponent<Rigidbody>().velocity);
    }

    [Theory]
    [InlineData(76, 0, 1)]
    [InlineData(51, 1, 3)]
    [InlineData(50, 2, 3)]
    [InlineData(25, 3, 4)]
    public void LifeStagePicksTextureAndBulletPattern(int life, int stage, int bullets)
    {
        // Each row pairs a life amount with its stage and volley size: for example, life 51 gives
        // stage 1 and 3 bullets, while life 50 gives stage 2.
        Player.globalLifeAmount = life;
        Type("button Fire 1", "run 1");
        var shots = Active<Bullet>();
        Assert.Equal(stage, arena.player.lifeStage);
        Assert.Equal("Ship" + stage, arena.player.GetComponent<MeshRenderer>().material.GetTexture("_MainTex").name);
        Assert.Equal(bullets, shots.Length);
        // Stages 0 to 2 include a shot straight up. Stage 0 shots deal 30 damage and later stages
        // deal 20.
        Assert.Equal(stage < 3, shots.Any(b => b.transform.forward.y > 0.999f));
        Assert.All(shots, b => Assert.Equal(stage == 0 ? 30 : 20, b.damageAmount));

        // After 6 frames in total there is still one volley. By frame 8, stages 2 and 3 have fired
        // a second volley, so the count doubles.
        Type("run 5");
        Assert.Equal(bullets, Active<Bullet>().Length);
        Type("run 2");
        Assert.Equal(stage < 2 ? bullets : 2 * bullets, Active<Bullet>().Length);
    }

    [Fact]
    public void HudShowsScoreComboLifeAndSlider()
    {
        (Player.globalScore, Player.globalCombo, Player.globalLifeAmount) = (1234, 3, 85);
        Type("run 1");
        // The score uses a thousands separator, and the combo goes on a second line with an x.
        Assert.Equal("1,234\n3x", arena.player.scoreText.text);
        Assert.Equal("85%", arena.player.healthText.text);
        Assert.Equal(0.4f * 0.7f, arena.player.sliderObject.position.x, 3);
        Assert.Equal(new[] { -0.2f, 0, 0.2f, 0.4f }, arena.player.healthSliderMarkers.Select(m => (float)System.Math.Round(m.position.x, 3)));
    }

    [Fact]
    public void BulletsFlyTakeTheirSideMaterialAndFreeOnWalls()
    {
        var shot = Shoot(new Vector3(0, 0, Arena.PlayPlane), true, 10);
        var enemyShot = Shoot(new Vector3(0.2f, 0, Arena.PlayPlane), false, 10);
        var material = shot.GetComponentInChildren<MeshRenderer>().material;
        Assert.Equal(("PlayerBullet (Instance)", Color.yellow), (material.name, material.color));
        Assert.StartsWith("EnemyBullet", enemyShot.GetComponentInChildren<MeshRenderer>().material.name);
        Type("run 6");
        // At 1/60 s per frame, six frames move the player bullet 100/60 × 6/60 ≈ 0.167 and the
        // enemy bullet 30/60 × 6/60 = 0.05. A 1/30 step then adds two frames' worth of distance.
        Assert.Equal(100f / 60 / 60 * 6, shot.transform.position.y, 3);
        Assert.Equal(30f / 60 / 60 * 6, enemyShot.transform.position.y, 3);
        Host.Step(1 / 30f);
        Assert.Equal(30f / 60 / 60 * 8, enemyShot.transform.position.y, 3);

        // After 30 more frames the faster player bullet is near y 1.0 and has been switched off,
        // while the slower enemy bullet still flies.
        Type("run 30");
        Assert.False(shot.gameObject.activeSelf);
        Assert.True(enemyShot.gameObject.activeSelf);
    }

    [Fact]
    public void BulletPoolHandsOutNoneWhenAllAreOut()
    {
        // The pool hands out 250 bullets, and the 251st request returns null.
        Assert.All(Enumerable.Range(0, 250), _ => Assert.NotNull(Shoot(Vector3.zero, true, 1)));
        Assert.Null(Shoot(Vector3.zero, true, 1));
    }

    [Fact]
    public void BulletsPassTheirOwnSideAndHitTheOther()
    {
        var enemy = Spawn(0.2f, 0.2f, Enemy.EnemyType.MEDIUM);
        // Bullets pass through their own side: an enemy bullet on the enemy and a player bullet on
        // the ship. A player bullet on the enemy takes the MEDIUM enemy's 150 life to 140.
        var passing = new[] { Shoot(enemy.transform.position, false, 10), Shoot(ShipAt, true, 10) };
        var hitting = Shoot(enemy.transform.position, true, 10);
        Type("run 1");
        Assert.All(passing, b => Assert.True(b.gameObject.activeSelf));
        Assert.False(hitting.gameObject.activeSelf);
        Assert.Equal(140, enemy.lifeAmount);
        Assert.Equal(100, Player.globalLifeAmount);
    }

    [Fact]
    public void SpawnerSendsTheFirstEnemiesTwoSecondsAfterAReset()
    {
        // No enemy appears for 118 frames. By frame 121 (two seconds at 60 frames) the first wave
        // has spawned.
        Type("run 118");
        Assert.Empty(Active<Enemy>());
        Type("run 3");
        var enemies = Active<Enemy>();
        // An enemy that comes in on the ship dies at once, and counts in the combo.
        Assert.True(enemies.Length + Player.globalCombo > 0);
        Assert.All(enemies, e => Assert.Equal(Arena.PlayPlane, e.transform.position.z, 3));
        Assert.All(enemies, e => Assert.InRange(e.transform.position.x, -0.39f, 0.39f));
    }

    [Fact]
    public void EnemyTypesSetTheirStatsAndMoveTheirOwnWay()
    {
        var small = Spawn(0, 0.2f, Enemy.EnemyType.SMALL);
        var fast = Spawn(0.3f, 0.3f, Enemy.EnemyType.SMALL_FAST);
        var medium = Spawn(-0.3f, 0.3f, Enemy.EnemyType.MEDIUM);
        var large = Spawn(0.3f, -0.3f, Enemy.EnemyType.LARGE);
        Assert.Equal(new[] { 100, 50, 150, 250 }, new[] { small, fast, medium, large }.Select(e => e.lifeAmount));
        Assert.Equal(new[] { 0.055f, 0.055f, 0.075f, 0.1f }, new[] { small, fast, medium, large }.Select(e => e.transform.localScale.x));
        Assert.Equal(medium.enemyColours[2], medium.enemySprite.material.color);
        Assert.Equal(large.enemyColours[3], large.GetComponentInChildren<TrailRenderer>().colorGradient.colorKeys[0].color);
        var start = new[] { small, fast, medium, large }.Select(e => e.transform.position).ToArray();

        // Ten frames in, the small enemy has closed on move point 0, the fast one chases the ship
        // at a per-second speed, the medium one stays put facing the ship, and the large one
        // approaches. Enemy shots come in two scales.
        Type("run 10");
        var pointDistance = Vector3.Distance(start[0], EnemySpawner.inst.movePoints[0].position);
        Assert.True(Vector3.Distance(small.transform.position, EnemySpawner.inst.movePoints[0].position) < pointDistance - 0.05f);
        Assert.True(Vector3.Distance(fast.transform.position, ShipAt) < Vector3.Distance(start[1], ShipAt) - 0.05f);
        Assert.True(AwayFromShip(fast) < 0.05f);
        var fastSpeed = fast.GetComponent<Rigidbody>().velocity.magnitude;
        Host.Step(1 / 30f);
        Assert.Equal(fastSpeed, fast.GetComponent<Rigidbody>().velocity.magnitude, 3);
        Assert.Equal(start[2], medium.transform.position);
        Assert.True(AwayFromShip(medium) < 0.05f);
        Assert.True(Vector3.Distance(large.transform.position, ShipAt) < Vector3.Distance(start[3], ShipAt));
        var enemyShots = Active<Bullet>().Where(b => !b.isPlayerBullet).Select(b => b.transform.localScale.x).OrderBy(s => s);
        Assert.Equal(new[] { 0.05f, 0.08f }, enemyShots);
    }

    [Theory]
    [InlineData(0, 150)]
    [InlineData(3, 60)]
    public void EnemyHitShakesAndKillScoresByTheKillersStage(int stage, int score)
    {
        // The MEDIUM enemy takes 60 damage, going from 150 to 90, and then 90 more kills it. Life
        // set to 99 ends at 100, so the gain from a kill stops at 100. The kill score depends on
        // the shooter's stage, 150 at stage 0 and 60 at stage 3.
        var enemy = Spawn(0.2f, 0.2f, Enemy.EnemyType.MEDIUM);
        Player.globalLifeAmount = 99;
        Shoot(enemy.transform.position, true, 60, stage);
        Type("run 1");
        Assert.Equal(90, enemy.lifeAmount);
        Assert.Equal(1, EnemySpawner.inst.hitSfx.playCount);

        Shoot(enemy.transform.position, true, 90, stage);
        Type("run 1");
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal((score, 1, 100), (Player.globalScore, Player.globalCombo, Player.globalLifeAmount));
        Assert.Equal(1, EnemySpawner.inst.deadSfx.playCount);
        Assert.Equal(enemy.enemyColours[2], Active<ParticleSystem>().Single().startColor);
        Type("run 1");
        // The shake shows one frame after the kill.
        Assert.NotEqual(Vector3.zero, arena.screenShake.transform.localPosition);
    }

    [Fact]
    public void SmallEnemiesTouchingTheShipTakeLifeAndDie()
    {
        var small = Spawn(ShipAt.x, ShipAt.y, Enemy.EnemyType.SMALL);
        Type("run 1");
        Assert.False(small.gameObject.activeSelf);
        // Contact costs 15 life and the kill returns 2, so life ends at 100 − 15 + 2 = 87.
        Assert.Equal(100 - 15 + 2, Player.globalLifeAmount);

        var medium = Spawn(ShipAt.x, ShipAt.y, Enemy.EnemyType.MEDIUM);
        Type("run 1");
        // A MEDIUM enemy survives touching the ship.
        Assert.True(medium.gameObject.activeSelf);
    }

    [Fact]
    public void EnemyBulletHitsTheShipAndEndsTheGameAtZero()
    {
        Player.globalCombo = 4;
        Shoot(ShipAt, false, 10);
        Type("run 1");
        // A 10-damage enemy bullet takes life from 100 to 90 and resets the combo from 4 to 0.
        Assert.Equal((90, 0), (Player.globalLifeAmount, Player.globalCombo));
        Assert.Equal(1, arena.player.hitSfx.playCount);

        (Player.globalLifeAmount, Player.globalScore) = (10, 40);
        Shoot(ShipAt, false, 10);
        Type("run 1");
        Assert.False(GameRoot.activeSelf);
        Assert.Equal(40, PlayerPrefs.GetInt("Best"));
        Type("run 63");
        Assert.True(MenuRoot.activeSelf);
        Assert.Equal("BEST 40", arena.gameManager.bestScore.text);
    }

    [Fact]
    public void DeathParticleSwitchesOffAfterItsIntervalEachTime()
    {
        EnemySpawner.inst.SpawnDeathParticle(Vector3.zero, Color.white);
        // The particle is still on after 55 frames and off by frame 65.
        Type("run 55");
        Assert.Single(Active<ParticleSystem>());
        Type("run 10");
        Assert.Empty(Active<ParticleSystem>());

        // A second spawn after the first has switched off is still on 30 frames later, so its
        // interval starts again.
        EnemySpawner.inst.SpawnDeathParticle(Vector3.zero, Color.white);
        Type("run 30");
        Assert.Single(Active<ParticleSystem>());
    }
}
