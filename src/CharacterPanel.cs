/*
 * Hides the unlock-character child window every time the panel is enabled, finding it only on the
 * first enable.
 */
using UnityEngine;

public class CharacterPanel : MonoBehaviour 
{
	GameObject			unlockCharacterWindow;

	void OnEnable()
	{
		if( !unlockCharacterWindow )
			unlockCharacterWindow		= transform.FindChild( "UnlockCharacterWindow" ).gameObject;

		unlockCharacterWindow.SetActive( false );
	}
}
