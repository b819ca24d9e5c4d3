/*
 * Mirrors the ID typed into a child UILabel into a child TextMesh every frame. When Enter is
 * pressed, it sends the text before the first '|' to the GHGlobal object's GetID handler if that
 * text parses as a nonzero uint. The send flag blocks further sends after one succeeds, and a
 * failed parse or a zero resets it.
 */
using UnityEngine;

public class IntroLogin : MonoBehaviour 
{
	private UILabel idInput;
	private TextMesh idTextMesh;

	private bool send = false;

	void Start()
	{
		idInput = gameObject.GetComponentInChildren<UILabel>();
		idTextMesh = gameObject.GetComponentInChildren<TextMesh>();
	}

	void Update()
	{
		UpdateInputText();
		{
			if(!send)
			{
				if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
				{
					send = true;
					string idInputStr = idInput.text;
					idInputStr.TrimEnd(new char[]{'|'});
					// Splitting on '|' makes splitStr[0] the text before the first bar. For
					// example, "123|" gives "123".
					string[] splitStr = idInputStr.Split(new char[]{'|'});
					
					try
					{	
						// uint.Parse throws on empty text, non-digits or values above
						// uint.MaxValue, and the catch below handles all of these.
						uint id = uint.Parse(splitStr[0]);
						if(id == 0)
						{
							send = false;
							return;
						}
					}
					catch(System.Exception e)
					{
						Debug.Log(e);
						send = false;
						return;
					}
					
					GameObject.Find("GHGlobal").SendMessage("GetID", splitStr[0]);
				}
			}
		}
	}
	
	private void UpdateInputText()
	{
		string idInputStr = idInput.text;
		idInputStr.TrimEnd(new char[]{'|'});
		string[] splitStr = idInputStr.Split(new char[]{'|'});
		idTextMesh.text = "ID : " + splitStr[0];
	}
}
