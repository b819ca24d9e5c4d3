/*
 * Recolors the first SkinnedMeshRenderer in the children every frame, setting "_Color" from
 * keyColorOption and "_Color2" from subColorOption to fixed RGB values per option.
 */
using UnityEngine;

public class SelectColor : MonoBehaviour 
{
	public ColorOption keyColorOption ;  //1

	public ColorOption subColorOption;   //2

	public enum ColorOption { Default = 0, Pink = 1, Blue = 2 };

	[HideInInspector] public Renderer meshRenderer;        
	[HideInInspector] public Material m_material;     

	void Start () 
	{ 
		// Start overwrites the key option with Pink, replacing any inspector value; subColorOption
		// keeps its inspector value.
		keyColorOption = ColorOption.Default;
		keyColorOption = ColorOption.Pink;
		meshRenderer = transform.GetComponentInChildren<SkinnedMeshRenderer>();		
	}

	void Update()
	{
		// Reading renderer.material gives this renderer its own material instance, so other
		// objects that share the material keep their colors.
		switch (keyColorOption) // 1
		{
		case ColorOption.Default : 
			meshRenderer.material.SetColor("_Color", new Color(0f, 1f, 1f, 1f)); break;
		case ColorOption.Pink: 
			meshRenderer.material.SetColor("_Color" , new Color(1f, 0f, 0f, 1f)); break;
		case ColorOption.Blue: 
			meshRenderer.material.SetColor("_Color",new Color(0.925f, 1f, 0.019f, 1f)); break;
		}
		switch (subColorOption)	// 2
		{
		case ColorOption.Default :
			meshRenderer.material.SetColor("_Color2",new Color(0.15f, 1f, 0f, 1f)); break;
		case ColorOption.Pink: 
			meshRenderer.material.SetColor("_Color2",new Color(1f, 0f, 1f, 1f)); break;
		case ColorOption.Blue: 
			meshRenderer.material.SetColor("_Color2",new Color(0.925f, 1f, 0.019f, 1f)); break; 
		}
	}
}
