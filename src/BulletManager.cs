using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a list of bullet objects to be used by the scene, by calling one of the
/// bullets in here, the scene can customise how the bullets react.
/// </summary>
public class BulletManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the reference is only valid once this object has woken.
    /// </summary>
    public static BulletManager inst;

    private List<Bullet> bulletObjects = new List<Bullet>();

    private void Awake()
    {
        inst = this;

        // Add 250 bullets to the pool.
        for(int i = 0; i < 250; i++)
        {
            // Create a new bullet and disable it.
            GameObject newBullet = (GameObject)Instantiate(Resources.Load("Bullet"));
            // Pooled bullets start inactive. In Shoot, an inactive object is the only sign that a
            // bullet is free.
            newBullet.transform.parent = this.transform;
            newBullet.SetActive(false);

            // Add the bullet script to the pool.
            bulletObjects.Add(newBullet.GetComponent<Bullet>());
        }
    }

    public void ResetLevel()
    {
        // Disable all objects.
        for(int i = 0; i < bulletObjects.Count; i++)
        {
            bulletObjects[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hands out the first inactive bullet. A bullet becomes free again when it disables itself on
    /// a wall or target hit. Returns null when all 250 are active, so callers must allow for no
    /// bullet.
    /// </summary>
    public Bullet Shoot(Vector3 shootPos, Quaternion shootRot, bool isPlayerBullet, int damageAmount, int playerStage,
        Color bulletColor, float bulletSize = 0.04f)
    {
        // Loop through all the bullet objects.
        for(int i = 0; i < bulletObjects.Count; i++)
        {
            // Check if the object doesn't exist in the scene.
            if(!bulletObjects[i].gameObject.activeSelf)
            {
                // Setup the bullet positions.
                bulletObjects[i].transform.position = shootPos;
                bulletObjects[i].transform.rotation = shootRot;
                bulletObjects[i].transform.localScale = new Vector3(bulletSize, bulletSize, bulletSize);

                // Setup the bullet settings.
                bulletObjects[i].isPlayerBullet = isPlayerBullet;
                bulletObjects[i].damageAmount = damageAmount;
                // SetColor reads isPlayerBullet, so all fields are assigned before it is called.
                bulletObjects[i].playerStage = playerStage;

                // Enable the bullet.
                bulletObjects[i].gameObject.SetActive(true);

                // Set the bullet's colour.
                bulletObjects[i].SetColor(bulletColor);

                // Return the bullet object.
                return bulletObjects[i];
            }
        }

        // No bullets are available.
        return null;
    }
}
