using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a list of enemy objects to be used by the scene, by calling one of the
/// enemies in here, the scene can customise how the enemies are setup using
/// their EnemyType.
/// </summary>
public class EnemySpawner : MonoBehaviour
{
    public static EnemySpawner inst;

    private List<Enemy> enemyObjects = new List<Enemy>();
    private List<ParticleSystem> deathParticles = new List<ParticleSystem>();

    public Transform[] spawnPoints;
    /// <summary>
    /// One route shared by every SMALL enemy.
    /// </summary>
    public Transform[] movePoints;
    public AudioSource hitSfx;
    public AudioSource deadSfx;

    private float lastSpawnTime;
    private float gameTime;

    private void Awake()
    {
        inst = this;

        // Add 250 enemies to the pool.
        for(int i = 0; i < 250; i++)
        {
            // Create a new enemy and disable it.
            GameObject newEnemy = (GameObject)Instantiate(Resources.Load("Enemy"));
            newEnemy.transform.parent = this.transform;
            newEnemy.SetActive(false);

            // Add the enemy script to the pool.
            enemyObjects.Add(newEnemy.GetComponent<Enemy>());

            // Repeat for death particles.
            GameObject newParticle = (GameObject)Instantiate(Resources.Load("DeathParticle"));
            newParticle.transform.parent = this.transform;
            newParticle.SetActive(false);
            deathParticles.Add(newParticle.GetComponent<ParticleSystem>());
        }
    }

    /// <summary>
    /// Loops over the particle count. Both lists are filled together in Awake, so they have the
    /// same length. The 2-second timer gives a short delay before the first spawn.
    /// </summary>
    public void ResetLevel()
    {
        // Disable all objects.
        for(int i = 0; i < deathParticles.Count; i++)
        {
            enemyObjects[i].gameObject.SetActive(false);
            deathParticles[i].gameObject.SetActive(false);
        }

        // Reset the game timer.
        gameTime = 0.0f;
        lastSpawnTime = 2.0f;
    }

    private void Update()
    {
        // Clamp the last spawn timer.
        lastSpawnTime = Mathf.Clamp(lastSpawnTime - Time.deltaTime, 0.0f, 1000.0f);

        // Increment the game timer.
        gameTime += Time.deltaTime;

        // Check if the last spanw time is zero.
        if(lastSpawnTime <= 0.0f)
        {
            // Reset the spawn timer.
            lastSpawnTime = Mathf.Lerp(4.0f, 1.25f, Mathf.Clamp(gameTime, 0.0f, 120.0f) / 120.0f);

            // Roll for an enemy type.
            Enemy.EnemyType spawnEnemy;
            // Roll 0–99 gives 30% SMALL, 30% SMALL_FAST, 25% MEDIUM and 15% LARGE. The spawn
            // interval above shrinks from 4 s at the start to 2.625 s at 60 s, and stays at 1.25 s
            // from 120 s on.
            var rollEnemy = Random.Range(0, 100);
            if(rollEnemy < 30)
            {
                spawnEnemy = Enemy.EnemyType.SMALL;
            }
            else if(rollEnemy < 60)
            {
                spawnEnemy = Enemy.EnemyType.SMALL_FAST;
            }
            else if(rollEnemy < 85)
            {
                spawnEnemy = Enemy.EnemyType.MEDIUM;
            }
            else
            {
                spawnEnemy = Enemy.EnemyType.LARGE;
            }

            // Check if the enemy is not a LARGE type.
            if(spawnEnemy != Enemy.EnemyType.LARGE)
            {
                // Spawn one or more enemies based on the game timer.
                int extraRolls = Random.Range(1, 2 + (int)gameTime / 60);
                // The integer Random.Range excludes its max, so the count is 1 before 60 s, 1–2
                // until 120 s, and 1–3 until 180 s. LARGE always spawns alone.
                for(int i = 0; i < extraRolls; i++)
                {
                    // Spawns at a random x and y within ±0.382 on the fixed plane z = −0.539.
                    var randPos = new Vector3(Random.Range(-0.382f, 0.382f), Random.Range(-0.382f, 0.382f), -0.539f);
                    SpawnEnemy(randPos, spawnEnemy);
                }
            }
            else
            {
                var randPos = new Vector3(Random.Range(-0.382f, 0.382f), Random.Range(-0.382f, 0.382f), -0.539f);
                SpawnEnemy(randPos, spawnEnemy);
            }
        }
    }

    /// <summary>
    /// When every particle is active, nothing is shown. The object is enabled before Play so the
    /// system can run.
    /// </summary>
    public void SpawnDeathParticle(Vector3 spawnPos, Color particleColour)
    {
        // Loop through all the particle objects.
        for(int i = 0; i < deathParticles.Count; i++)
        {
            // Check if the object doesn't exist in the scene.
            if(!deathParticles[i].gameObject.activeSelf)
            {
                // Setup the particle's position.
                deathParticles[i].gameObject.SetActive(true);
                deathParticles[i].transform.position = spawnPos;
                deathParticles[i].transform.rotation = Quaternion.identity;
                deathParticles[i].startColor = particleColour;

                // Play the particle's animation.
                deathParticles[i].Play();

                break;
            }
        }
    }

    /// <summary>
    /// The enemy is activated before SetupEnemy, so its Awake has already grabbed the components
    /// SetupEnemy uses. When the pool is full, the request is dropped.
    /// </summary>
    public void SpawnEnemy(Vector3 spawnPos, Enemy.EnemyType enemyType)
    {
        // Loop through all the enemy objects.
        for(int i = 0; i < enemyObjects.Count; i++)
        {
            // Check if the object doesn't exist in the scene.
            if(!enemyObjects[i].gameObject.activeSelf)
            {
                // Setup the enemy positions.
                enemyObjects[i].gameObject.SetActive(true);
                enemyObjects[i].transform.position = spawnPos;
                enemyObjects[i].transform.rotation = Quaternion.identity;

                // Setup the enemy's type.
                enemyObjects[i].SetupEnemy(enemyType);

                break;
            }
        }
    }
}
