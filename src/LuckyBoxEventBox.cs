/*
 * Holds a box number, set through Change_BoxNumber, and passes it to the LuckyBox singleton's
 * OpenEventPage on click.
 */
using UnityEngine;

public class LuckyBoxEventBox : MonoBehaviour
{
	/// <summary>
	/// Stays zero until Change_BoxNumber sets it.
	/// </summary>
	int BoxNumber;

	public LuckyBoxEventBox()
	{
	}

	public void Change_BoxNumber( int nNum )
	{
		BoxNumber = nNum;
	}

	void OnClick()
	{
		GHSingleton<LuckyBox, LuckyBoxAttribute>.instance.OpenEventPage( BoxNumber );
	}

}
