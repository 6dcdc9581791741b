/*
 * Main menu actions: button 0 enters the GAME state and button 1 quits.
 */
using UnityEngine;

public class UIMenu : UIMenuBase {
	public override void PressedButton(int buttonID) {
		if (buttonID == 0) {
			GameManager.inst.GoToState(GameManager.GameState.GAME);
		} else if (buttonID == 1) {
			Application.Quit();
		}
	}
}
