/*
 * An arrow button that forwards a click to LuckyBox's left or right view, chosen by the direction
 * set on the component.
 */
using UnityEngine;

public class LuckyBoxViewCh : MonoBehaviour
{
	public enum ChDirection {Dir_Left, Dir_Right};
	public ChDirection CHD;

	void OnClick()
	{
		switch(CHD)
		{
			case ChDirection.Dir_Left:
				LuckyBox.instance.LeftBoxView();
				break;
			case ChDirection.Dir_Right:
				LuckyBox.instance.RightBoxView();
				break;
		}
	}
}
