/*
 * Reads Rewired input every frame to move the ship, aim it with the right stick and fire pooled
 * bullets through BulletManager. Score, life and combo are static, so every Player instance and
 * Enemy share and change the same values. The shared life picks a stage from 0 to 3, which sets
 * fire rate, damage, ship texture and which shoot transforms fire. Damage lowers the shared life
 * and clears the combo; at zero or below it saves the best score and sends GameManager to the
 * menu, whose transition resets these values.
 */
using UnityEngine;

/// <summary>
/// The class associated with the player's controller, movement, and shooting.
/// </summary>
public class Player : MonoBehaviour
{
    /// <summary>
    /// Enemy also writes these: a kill adds to combo and score and gives 2 life, clamped to 100. A
    /// small enemy's collision takes life away directly, without going through Damage.
    /// </summary>
    public static int globalScore;
    public static int globalLifeAmount = 100;
    public static int globalCombo;

    public float moveSpeed;

    public ScreenShake screenShake;
    public AudioSource fireSfx;
    public AudioSource hitSfx;
    public int playerId;
    public Transform[] shootTransforms;
    public Transform startSlider;
    public Transform endSlider;
    public Transform sliderObject;
    public Transform[] healthSliderMarkers;
    public Texture[] playerTextures;
    public TextMesh healthText;
    public TextMesh scoreText;
    public Transform camMainRotate;

    /// <summary>
    /// These starting values only last until the first Update, which sets both from the life stage
    /// on every frame.
    /// </summary>
    private float fireRate = 0.1f;
    private int damageAmount = 10;

    private Rigidbody rigidBody;
    private MeshRenderer meshRenderer;

    /// <summary>
    /// Enemy reads this to scale kill score by scoreAmount * (4 - lifeStage + 1), so stage 0 gives
    /// 5x and stage 3 gives 2x.
    /// </summary>
    public int lifeStage;

    private float lastFireTime;
    private Rewired.Player rewiredPlayer;

    private void Awake()
    {
        // Grab the related components.
        rigidBody = GetComponent<Rigidbody>();
        meshRenderer = GetComponentInChildren<MeshRenderer>();

        // Grab the rewired player.
        rewiredPlayer = Rewired.ReInput.players.GetPlayer(playerId);

        // Setup the slider markers.
        for(int i = 0; i < healthSliderMarkers.Length; i++)
        {
            // Markers are spread evenly and the last one sits on endSlider; with 4 markers the
            // fractions are 0.25, 0.5, 0.75 and 1.0.
            healthSliderMarkers[i].position =
                Vector3.Lerp(startSlider.position, endSlider.position, (float)(i + 1) / healthSliderMarkers.Length);
        }

        // Reset the player's variables.
        globalLifeAmount = 100;
        globalScore = 0;
        globalCombo = 0;
    }

    public int GetDamage()
    {
        return damageAmount;
    }

    public void Damage(int damageAmount)
    {
        // Life is not clamped here, so it can go below zero before the menu transition resets it.
        globalLifeAmount -= damageAmount;
        globalCombo = 0;
        screenShake.ShakeScreenRandom(0.01f);
        hitSfx.Play();

        if(globalLifeAmount <= 0)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so the first positive score is
            // always saved.
            if(globalScore > PlayerPrefs.GetInt("Best"))
            {
                PlayerPrefs.SetInt("Best", globalScore);
            }
            GameManager.inst.GoToState(GameManager.GameState.MENU);
        }
    }

    // Updates the game every frame.
    private void Update()
    {
        // Setup the player's life stage.
        lifeStage = 0;
        // The checks use strict greater-than, so life 76 is stage 0 but exactly 75 is stage 1, and
        // 25 or less is stage 3.
        if(globalLifeAmount > 75)
        {
            fireRate = 0.15f;
            damageAmount = 30;
            lifeStage = 0;
        }
        else if(globalLifeAmount > 50)
        {
            fireRate = 0.15f;
            damageAmount = 20;
            lifeStage = 1;
        }
        else if(globalLifeAmount > 25)
        {
            fireRate = 0.1f;
            damageAmount = 20;
            lifeStage = 2;
        }
        else
        {
            fireRate = 0.1f;
            damageAmount = 20;
            lifeStage = 3;
        }

        // Change out the spaceship's texture.
        meshRenderer.material.SetTexture("_MainTex", playerTextures[lifeStage]);

        // Update the slider positions based on the player's life.
        sliderObject.position = Vector3.Lerp(startSlider.position, endSlider.position, globalLifeAmount / 100.0f);

        // Update the texts on screen.
        scoreText.text = globalScore.ToString("N0") + "\n" + globalCombo.ToString() + "x";
        healthText.text = globalLifeAmount + "%";

        // Rotate the cameras based on the player's position.
        camMainRotate.localEulerAngles = new Vector3(-(transform.position.y / 0.44f) * 8.0f,
            -(transform.position.x / 0.44f) * 8.0f, 0.0f);

        // Setup the new velocity.
        rigidBody.velocity = new Vector3( moveSpeed * rewiredPlayer.GetAxis("Move Horizontal"),
            moveSpeed * rewiredPlayer.GetAxis("Move Vertical"), 0 );

        // The right stick only turns the ship. A zero vector is skipped because LookRotation needs
        // a non-zero direction, so the ship keeps its last facing when the stick is idle.
        var joystickDir = new Vector3( rewiredPlayer.GetAxis("Move Horizontal RightStick"), rewiredPlayer.GetAxis("Move Vertical RightStick"), 0 );
        if(joystickDir.magnitude > 0.0f)
        {
            // Point the ship towards the new direction.
            transform.rotation = Quaternion.LookRotation(joystickDir, Vector3.forward);
        }

        // Clamp the last fire time.
        lastFireTime = Mathf.Clamp(lastFireTime - Time.deltaTime, 0.0f, fireRate);

        // Check if the player pressed the shoot button...
        if(rewiredPlayer.GetButton("Fire") && lastFireTime <= 0.0f)
        {
            // Reset the shoot timer.
            lastFireTime = fireRate;

            // Play the shot sound effect.
            fireSfx.Play();

            // Create the bullets based on the player's life stage.
            if(lifeStage == 0)
            {
                // Stage 0 fires one bullet from transform 0. Stages 1 and 2 fire three bullets
                // from transforms 0 to 2, and stage 3 fires four from transforms 1 to 4, so at
                // least five shoot transforms are needed. Shoot's return value is ignored, so when
                // the pool has no free bullet that shot is simply dropped.
                BulletManager.inst.Shoot(transform.position + shootTransforms[0].forward * 0.05f, shootTransforms[0].rotation, true,
                    damageAmount, lifeStage, Color.yellow);
            }
            else if(lifeStage == 1 || lifeStage == 2)
            {
                BulletManager.inst.Shoot(transform.position + shootTransforms[0].forward * 0.05f, shootTransforms[0].rotation, true,
                    damageAmount, lifeStage, Color.yellow);
                BulletManager.inst.Shoot(transform.position + shootTransforms[1].forward * 0.05f, shootTransforms[1].rotation, true,
                    damageAmount, lifeStage, Color.yellow);
                BulletManager.inst.Shoot(transform.position + shootTransforms[2].forward * 0.05f, shootTransforms[2].rotation, true,
                    damageAmount, lifeStage, Color.yellow);
            }
            else if(lifeStage == 3)
            {
                BulletManager.inst.Shoot(transform.position + shootTransforms[1].forward * 0.05f, shootTransforms[1].rotation, true,
                    damageAmount, lifeStage, Color.yellow);
                BulletManager.inst.Shoot(transform.position + shootTransforms[2].forward * 0.05f, shootTransforms[2].rotation, true,
                    damageAmount, lifeStage, Color.yellow);
                BulletManager.inst.Shoot(transform.position + shootTransforms[3].forward * 0.05f, shootTransforms[3].rotation, true,
                    damageAmount, lifeStage, Color.yellow);
                BulletManager.inst.Shoot(transform.position + shootTransforms[4].forward * 0.05f, shootTransforms[4].rotation, true,
                    damageAmount, lifeStage, Color.yellow);
            }
        }
    }
}
