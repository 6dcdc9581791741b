using UnityEngine;

/// <summary>
/// Script to manage the game and move between the menu and the game state.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum GameState
    {
        // MENU = the main menu of the game.
        MENU,

        // GAME = when the player can move and the game is active.
        GAME
    };

    private GameState previousState;
    /// <summary>
    /// Both states start as MENU, the enum's first value.
    /// </summary>
    private GameState currentState;

    public static GameManager inst;
    public Transform cameraRot;
    public GameObject[] stateObjects;
    public TextMesh bestScore;

    private float transitionTime;

    /// <summary>
    /// Transits the game from the current state to the new desired state.
    /// </summary>
    /// <param name="newState">The new desired state.</param>
    public void GoToState(GameState newState)
    {
        // Cache the previous state.
        stateObjects[(int)currentState].SetActive(false);
        // The old state's objects hide at once. The new state's objects appear only after the
        // camera turn finishes.
        previousState = currentState;
        currentState = newState;

        // Reset the transition timer.
        transitionTime = 0.0f;
        transitionFinished = false;
    }

    /// <summary>
    /// Starts true so no transition runs before the first GoToState.
    /// </summary>
    private bool transitionFinished = true;

    private void Awake()
    {
        inst = this;
    }

    // Updates the game every frame.
    private void Update()
    {
        // PlayerPrefs is read every frame. A missing key reads as 0.
        bestScore.text = "BEST " + PlayerPrefs.GetInt("Best").ToString("N0");

        // Perform the transitions between game and menu states.
        if(!transitionFinished)
        {
            // Lerp towards the new game state.
            if(transitionTime < 1.0f)
            {
                // Increment the timer.
                transitionTime += Time.deltaTime;

                // MENU sits at a yaw of 90 and GAME at 0. The turn takes about one second, driven
                // by transitionTime.
                cameraRot.localEulerAngles =
                    new Vector3(0.0f, Mathf.Lerp(previousState == GameState.GAME ? 0 : 90,
                        currentState == GameState.GAME ? 0 : 90, transitionTime), 0);
            }

            // Transition finished.
            else
            {
                // Enable the new state.
                stateObjects[(int)currentState].SetActive(true);
                // Game values are reset only when a transition into GAME completes, not when
                // GoToState is called.
                transitionFinished = true;

                // Check if a game is selected.
                if(currentState == GameState.GAME)
                {
                    // Reset all the game variables.
                    Player.globalLifeAmount = 100;
                    Player.globalScore = 0;
                    Player.globalCombo = 0;

                    // Reset all the enemies and remove them from the scene.
                    if(EnemySpawner.inst != null)
                    {
                        // Null checks let this run in scenes without a spawner or bullet pool.
                        EnemySpawner.inst.ResetLevel();
                    }

                    // Reset all the bullets and remove them from the scene.
                    if(BulletManager.inst != null)
                    {
                        BulletManager.inst.ResetLevel();
                    }
                }
            }
        }
    }
}
