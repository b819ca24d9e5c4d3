/*
 * Scrolls a texture on this renderer's material by adding uvAnimationRate times frame time to an
 * offset each frame; the offset is applied only while the renderer is enabled.
 */
using UnityEngine;

[AddComponentMenu("고블린헌터/1)UV 애니메이션 ScrollingUVs")]
public class ScrollingUVs : MonoBehaviour 
{    
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "_MainTex";
	
	Vector2 uvOffset = Vector2.zero;
	
	void LateUpdate() 
	{
		uvOffset += (uvAnimationRate * Time.deltaTime);
		if(GetComponent<Renderer>().enabled)
		{  
			GetComponent<Renderer>().material.SetTextureOffset (textureName, uvOffset);
		}
	}
}
