/*
 * Base menu whose button presses do nothing unless a subclass overrides PressedButton.
 */
using UnityEngine;

public class UIMenuBase : MonoBehaviour {
	
	public virtual void PressedButton(int buttonID) {

	}
}
