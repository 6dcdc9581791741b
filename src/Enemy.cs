using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls an enemy's behaviours based on it's EnemyType.
/// </summary>
public class Enemy : MonoBehaviour
{
    // The enemy type is used to swap the behaviours of this enemy.
    public enum EnemyType { SMALL, SMALL_FAST, MEDIUM, LARGE };

    public EnemyType enemyType;
    public MeshRenderer enemySprite;
    public Material[] enemyMaterials;
    public Transform childObject;
    public int lifeAmount = 100;

    private float fireRate = 0.5f;
    private int damageAmount = 10;
    private float moveSpeed;

    private float lastFireTime;

    private int scoreAmount;

    private ScreenShake screenShake;
    public Color[] enemyColours;
    private TrailRenderer trailRenderer;
    private Rigidbody rigidBody;

    /// <summary>
    /// The player list is filled once in Awake, so players created later are never targeted. Update
    /// indexes this list, so at least one player must exist.
    /// </summary>
    private Player[] player;
    private int currentMoveID;

    private List<Bullet> enemyBullets = new List<Bullet>();

    private void Awake()
    {
        // Grab the related components.
        rigidBody = GetComponent<Rigidbody>();
        player = FindObjectsOfType<Player>();
        trailRenderer = GetComponentInChildren<TrailRenderer>();
        screenShake = FindObjectOfType<ScreenShake>();

        // Setup the enemy.
        SetupEnemy(enemyType);
    }

    /// <summary>
    /// Resets every per-type stat, so a pooled enemy reused as a new type carries nothing over from
    /// its last life. The move point index also restarts at 0.
    /// </summary>
    public void SetupEnemy(EnemyType newEnemyType)
    {
        enemyType = newEnemyType;

        switch(enemyType)
        {
            case EnemyType.SMALL:
            {
                // Setup the enemy's stats.
                lifeAmount = 100;
                moveSpeed = 0.5f;
                damageAmount = 15;
                fireRate = 1.5f;
                scoreAmount = 10;

                // Setup the enemy's scale.
                transform.localScale = new Vector3(0.055f, 0.055f, 0.055f);

                // Enable the trail renderer.
                trailRenderer.gameObject.SetActive(true);
                break;
            }

            case EnemyType.SMALL_FAST:
            {
                // Setup the enemy's stats.
                lifeAmount = 50;
                moveSpeed = 0.6667f;
                damageAmount = 20;
                fireRate = 0.5f;
                scoreAmount = 15;

                // Setup the enemy's scale.
                transform.localScale = new Vector3(0.055f, 0.055f, 0.055f);

                // Enable the trail renderer.
                trailRenderer.gameObject.SetActive(true);
                break;
            }

            case EnemyType.MEDIUM:
            {
                // Setup the enemy's stats.
                lifeAmount = 150;
                moveSpeed = 0.0f;
                damageAmount = 10;
                fireRate = 1.5f;
                scoreAmount = 30;

                // Setup the enemy's scale.
                transform.localScale = new Vector3(0.075f, 0.075f, 0.075f);

                // Disable the trail renderer.
                trailRenderer.gameObject.SetActive(false);
                break;
            }

            case EnemyType.LARGE:
            {
                // Setup the enemy's stats.
                lifeAmount = 250;
                moveSpeed = 0.1667f;
                damageAmount = 30;
                fireRate = 1.0f;
                scoreAmount = 100;

                // Setup the enemy's scale.
                transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

                // Disable the trail renderer.
                trailRenderer.gameObject.SetActive(false);
                break;
            }
        }

        // Setup the move ID.
        currentMoveID = 0;

        // Setup the enemy's material and colour.
        enemySprite.material = enemyMaterials[(int)enemyType];
        // Materials and colours are indexed by the enum value, so both arrays need four entries in
        // SMALL, SMALL_FAST, MEDIUM, LARGE order.
        enemySprite.material.color = enemyColours[(int)enemyType];

        // Clear the trail of it's points.
        trailRenderer.Clear();

        // Setup the trail's colour gradient.
        var gradient = new Gradient();
        // Both colour keys hold the same colour, so the trail is one solid colour. The alpha keys
        // are taken from the trail's existing gradient.
        gradient.SetKeys(new GradientColorKey[]
        {
            new GradientColorKey(enemyColours[(int)enemyType], 1.0f),
            new GradientColorKey(enemyColours[(int)enemyType], 1.0f)
        }, trailRenderer.colorGradient.alphaKeys);
        trailRenderer.colorGradient = gradient;

        // Setup the enemy's rotation.
        transform.rotation = Quaternion.LookRotation(Vector3.right, Vector3.forward);
    }

    /// <summary>
    /// Only the two small types deal contact damage, and they die on contact. Life is reduced
    /// directly on the static field; Player.Damage is not called here, so the combo stays and no
    /// game-over check runs at this point.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        // Check if the other collider belongs to the player.
        if((enemyType == EnemyType.SMALL_FAST || enemyType == EnemyType.SMALL)
           && collision.collider.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // Give damage to the player.
            Player.globalLifeAmount -= damageAmount;

            // Kill the enemy.
            Dead(collision.collider.GetComponent<Player>().lifeStage);
        }
    }

    public int GetDamage()
    {
        return damageAmount;
    }

    /// <summary>
    /// Score scales with the killer's life stage: score × (4 − stage + 1). Stage 0 gives 5x and
    /// stage 3 gives 2x, so a LARGE kill at stage 3 is 100 × 2 = 200. Each kill also adds one combo
    /// and heals 2, capped at 100.
    /// </summary>
    public void Dead(int playerStage)
    {
        EnemySpawner.inst.deadSfx.Play();
        EnemySpawner.inst.SpawnDeathParticle(transform.position, enemyColours[(int)enemyType]);

        enemyBullets.Clear();
        screenShake.ShakeScreenRandom(0.1f);

        int bonusAmount = 4; // 4 = number of player life stages
        Player.globalCombo += 1;
        Player.globalScore += scoreAmount * (bonusAmount - playerStage + 1);
        Player.globalLifeAmount = Mathf.Clamp(Player.globalLifeAmount + 2, 0, 100);

        gameObject.SetActive(false);
    }

    public void Damage(int damageAmount, int playerStage)
    {
        // Give damage.
        lifeAmount -= damageAmount;

        // Shake the camera by a random amount.
        screenShake.ShakeScreenRandom(0.01f);

        // Check if the enemy is dead.
        if(lifeAmount <= 0)
        {
            // Kill the enemy.
            Dead(playerStage);
        }
        else
        {
            EnemySpawner.inst.hitSfx.Play();
        }
    }

    private void Update()
    {
        // Find the closest player in the game (multiplayer).
        var closestPlayer = 0;
        float closestDist = float.MaxValue;
        for(int i = 0; i < player.Length; i++)
        {
            // Picks the nearest player. Ties keep the lower index.
            var thisDist = Vector3.Distance(transform.position, player[i].transform.position);
            if(thisDist < closestDist)
            {
                closestPlayer = i;
                closestDist = thisDist;
            }
        }

        // Clamp the last fire time.
        lastFireTime = Mathf.Clamp(lastFireTime - Time.deltaTime, 0.0f, fireRate);

        // Grab the direction to the selected player.
        var enemyToPlayer = (player[closestPlayer].transform.position - transform.position).normalized;

        // Execute the enemy objective.
        switch(enemyType)
        {
            // Travels between a set of points in the scene.
            case EnemyType.SMALL:
            {
                // Check if the last shoot time is zero...
                if(lastFireTime <= 0.0f)
                {
                    // Reset the shoot timer.
                    lastFireTime = fireRate;
                }

                // Check if the enemy reached the desired target.
                if(Vector3.Distance(transform.position,
                       EnemySpawner.inst.movePoints[currentMoveID].transform.position) < 0.02f)
                {
                    // Go to the next target.
                    currentMoveID = (int)Mathf.Repeat(++currentMoveID, EnemySpawner.inst.movePoints.Length);
                }

                // Setup the new velocity.
                var moveToPos = (EnemySpawner.inst.movePoints[currentMoveID].transform.position
                                 - transform.position).normalized;
                // Within 0.02 of the target point, the index advances and wraps past the last
                // point back to 0 (with 4 points, 3 goes to 0). movePoints must not be empty.
                rigidBody.velocity = moveToPos * moveSpeed;
                break;
            }

            // Moves towards the player.
            case EnemyType.SMALL_FAST:
            {
                // Setup new velocity towards the player.
                rigidBody.velocity = enemyToPlayer * moveSpeed;
                break;
            }

            // Faces towards the player and shoots bullets at it.
            case EnemyType.MEDIUM:
            {
                // Check if the last shoot time is zero...
                if(lastFireTime <= 0.0f)
                {
                    // Reset the shoot timer.
                    lastFireTime = fireRate;

                    // Shoot may return null when the pool is full, so the list can hold null
                    // entries. The bullet starts 0.05 toward the player. Stage 0 is passed because
                    // enemy bullets add no score.
                    enemyBullets.Add(BulletManager.inst.Shoot(
                        transform.position + enemyToPlayer * 0.05f,
                        Quaternion.LookRotation(enemyToPlayer, transform.up),
                        false,
                        damageAmount,
                        0,
                        enemyColours[(int)enemyType], 0.05f));
                }

                // Check the direction isn't zero.
                if(enemyToPlayer.magnitude > 0.0f)
                {
                    // Rotate the enemy towards the player.
                    transform.rotation = Quaternion.LookRotation(enemyToPlayer.normalized, Vector3.forward);
                }

                // MEDIUM has a move speed of 0, so this holds it still. Its facing therefore comes
                // from the look-at-player rotation above.
                rigidBody.velocity = enemyToPlayer * moveSpeed;
                break;
            }

            // Moves towards the player and shoots large bullets at it.
            case EnemyType.LARGE:
            {
                // Check if the last shoot time is zero...
                if(lastFireTime <= 0.0f)
                {
                    // Reset the shoot timer.
                    lastFireTime = fireRate;

                    // Same pattern as MEDIUM, but with a larger 0.08 bullet.
                    enemyBullets.Add(BulletManager.inst.Shoot(
                        transform.position + enemyToPlayer * 0.05f,
                        Quaternion.LookRotation(enemyToPlayer, transform.up),
                        false,
                        damageAmount,
                        0,
                        enemyColours[(int)enemyType], 0.08f));
                }

                // A nonzero velocity here makes the later check face the enemy along its movement.
                rigidBody.velocity = enemyToPlayer * moveSpeed;
                break;
            }
        }

        // Check if the enemy type isn't SMALL.
        if(enemyType != EnemyType.SMALL)
        {
            // Check the direction isn't zero.
            if(rigidBody.velocity.magnitude > 0.0f)
            {
                // Rotate the enemy towards the direction it moves.
                transform.rotation = Quaternion.LookRotation(rigidBody.velocity.normalized, Vector3.forward);
            }
        }
    }
}
