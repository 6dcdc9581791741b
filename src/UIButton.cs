/*
 * Handles one menu entry driven by a Rewired player and the W/A/S/D keys. The selected entry is
 * tinted, Space or Fire1 reports its ID to the menu, and a push hands selection to a neighbouring
 * entry.
 */
using Rewired;
using UnityEngine;

public class UIButton : MonoBehaviour {
	public int buttonID;
	private TextMesh textMesh;
	public AudioSource audioSfx;

	public UIMenuBase menuBase;

	public UIButton upButton;
	public UIButton downButton;
	public UIButton leftButton;
	public UIButton rightButton;

	public bool isSelected;

	/// <summary>
	/// Blocks further moves until the stick returns near centre, so one push moves one step.
	/// </summary>
	private bool canMove;

	public int playerId = 0;
	private Rewired.Player rewiredPlayer;

	private void Awake() {
		textMesh = GetComponent<TextMesh>();
		rewiredPlayer = ReInput.players.GetPlayer(playerId);
	}

	private void OnEnable() {
		canMove = false;
	}

	public void UpdateUI() {
		if (isSelected) {
			textMesh.color = new Color(0.7215f, 1, 0);
		} else {
			textMesh.color = Color.white;
		}
	}

	// Update is called once per frame
	void Update () {
		UpdateUI();

		float hor = rewiredPlayer.GetAxis("Move Horizontal");
		float ver = rewiredPlayer.GetAxis("Move Vertical");

		// Summed absolute axes below 0.05 count as centred.
		if (Mathf.Abs(hor) + Mathf.Abs(ver) < 0.05f) {
			canMove = true;
		}

		// The key presses override the axis values for this frame only.
		if (Input.GetKeyDown(KeyCode.W)) {
			ver = 1;
		}else if (Input.GetKeyDown(KeyCode.S)) {
			ver = -1;
		}

		if(Input.GetKeyDown(KeyCode.A)) {
			hor = -1;
		} else if(Input.GetKeyDown(KeyCode.D)) {
			hor = 1;
		}

		// && binds tighter than ||, so Space works regardless of the mouse, while Fire1 counts
		// only when mouse button 0 is not held.
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetButtonDown("Fire1") && !Input.GetMouseButton(0)) {
			if (isSelected && menuBase.gameObject.activeSelf && menuBase.enabled) {
				audioSfx.Play();
				menuBase.PressedButton(buttonID);
			}
		}

		if (canMove) {
			if (ver > 0.5f) {
				if (upButton != null) {
					upButton.isSelected = true;
					// Drops this entry's selection and waits for the stick to recentre.
					isSelected = canMove = false;
				}
			} else if (ver < -0.5f) {
				if (downButton != null) {
					downButton.isSelected = true;
					isSelected = canMove = false;
				}
			} else if (hor > 0.5f) {
				if (rightButton != null) {
					rightButton.isSelected = true;
					isSelected = canMove = false;
				}
			} else if (hor < -0.5f) {
				if (leftButton != null) {
					leftButton.isSelected = true;
					isSelected = canMove = false;
				}
			}
		}
	}
}
