using UnityEngine;

/// <summary>
/// Script to control a bullet and any effects it has. Designed so in the
/// future we can expand the game's functionality (like new bullets, etc.)
/// </summary>
public class Bullet : MonoBehaviour
{
    public Material[] bulletMaterials;
    public bool isPlayerBullet;
    public int damageAmount;
    public int playerStage;

    private float bulletSpeed;

    private Rigidbody rigidBody;
    private MeshRenderer meshRenderer;

    private void Awake()
    {
        rigidBody = GetComponent<Rigidbody>();
        meshRenderer = GetComponentInChildren<MeshRenderer>();
    }

    public void SetColor(Color newColor)
    {
        // Index 0 is the player's material and index 1 is the enemy's, so bulletMaterials needs at
        // least two entries.
        meshRenderer.material = bulletMaterials[isPlayerBullet ? 0 : 1];
        meshRenderer.material.color = newColor;

        // Speed is chosen here from isPlayerBullet, so this method must run after that flag is set
        // for the current shot.
        bulletSpeed = isPlayerBullet ? 1.6667f : 0.5f;
    }

    private void Update()
    {
        // Velocity is rewritten every frame from the current facing, so rotating the transform
        // steers the bullet.
        rigidBody.velocity = transform.forward * bulletSpeed;
    }

    /// <summary>
    /// Hits on layers other than Default, Enemy and Player leave the bullet flying. Hits on its own
    /// side pass through without disabling it.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // Check if the other object is a wall.
        if(other.gameObject.layer == LayerMask.NameToLayer("Default"))
        {
            // Disable object.
            gameObject.SetActive(false);
        }
        // Check if the other object is an enemy.
        else if(other.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            // Check if the bullet was from the player.
            if(isPlayerBullet)
            {
                // Damage the enemy.
                other.GetComponent<Enemy>().Damage(damageAmount, playerStage);

                // Disable object.
                gameObject.SetActive(false);
            }
        }
        // Check if the other object is a player.
        else if(other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // Check if the bullet was NOT from the player.
            if(!isPlayerBullet)
            {
                // Damage the player.
                other.GetComponent<Player>().Damage(damageAmount);

                // Disable object.
                gameObject.SetActive(false);
            }
        }
    }
}
