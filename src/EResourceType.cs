/// <summary>
/// Kind of a loaded resource (ResourceType maps each to its System.Type).
/// </summary>
public enum EResourceType
{
	GameObjectType,
	Texture2DType,
	MeshType,
	MaterialType,
	AudioClipType,
	RendererType,
	AtlasType,
	FontType,
	RenderTextureType,
	UIFontType,
	TransformType,
	ObjectType,
}
