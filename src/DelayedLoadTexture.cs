using UnityEngine;

/// <summary>
/// An icon waiting to be loaded onto a UITexture once it becomes visible (GHGlobal's delayed icon
/// queue), with the shader the texture is to use.
/// </summary>
public class DelayedLoadTexture
{
	public UITexture uITexture;
	public string iconName;
	public Shader shader;

	public DelayedLoadTexture(UITexture _uITexture, string _iconName, Shader _shader)
	{
		uITexture = _uITexture;
		iconName = _iconName;
		shader = _shader;
	}
}
