using UnityEngine;

/// <summary>
/// UI Button Message will send a notification to either the current game object or the specified target when the button is clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/GHButtonMessage")]
public class GHButtonMessage : UIButtonMessage {

}
