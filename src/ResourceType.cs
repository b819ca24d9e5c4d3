/*
 * Records one resource a prefab depends on: its name, a type tag and the game objects that use it.
 * Static helpers convert between System.Type and EResourceType by exact type match. Unknown types
 * map to ObjectType or UnityEngine.Object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ResourceType
{
	public string name;

	public EResourceType resourceType;

	// The objects of the prefab that use this resource (the sprites bound to an atlas).
	public List<GameObject> attachedGameObjects = new List<GameObject>();

	public ResourceType(UnityEngine.Object obj, GameObject go)
	{
		// A null object leaves the name null, the type at its default and the list empty.
		if (obj == null)
		{
			return;
		}
		this.name = obj.name;
		this.resourceType = ResourceType.GetTypeEnum(obj.GetType());
		this.attachedGameObjects.Add(go);
	}

	/// <summary>
	/// True only for GameObject, Texture2D, AudioClip and Transform; materials, meshes, atlases and
	/// fonts return false.
	/// </summary>
	public static bool IsDependencyType(Type type)
	{
		return type == typeof(GameObject) || type == typeof(Texture2D) || type == typeof(AudioClip) || type == typeof(GameObject) || type == typeof(Transform);
	}

	/// <summary>
	/// FontType, UIFontType, ObjectType and any other value fall through to UnityEngine.Object, so
	/// converting those tags back does not give their original type.
	/// </summary>
	public static Type GetSystemEnum(EResourceType type)
	{
		switch (type)
		{
		case EResourceType.GameObjectType:
			return typeof(GameObject);
		case EResourceType.Texture2DType:
			return typeof(Texture2D);
		case EResourceType.MeshType:
			return typeof(Mesh);
		case EResourceType.MaterialType:
			return typeof(Material);
		case EResourceType.AudioClipType:
			return typeof(AudioClip);
		case EResourceType.RendererType:
			return typeof(Renderer);
		case EResourceType.AtlasType:
			return typeof(UIAtlas);
		case EResourceType.RenderTextureType:
			return typeof(RenderTexture);
		case EResourceType.TransformType:
			return typeof(Transform);
		}
		return typeof(UnityEngine.Object);
	}

	/// <summary>
	/// Compares exact types, so a subclass such as MeshRenderer does not match Renderer and becomes
	/// ObjectType.
	/// </summary>
	public static EResourceType GetTypeEnum(Type type)
	{
		if (type == typeof(GameObject))
		{
			return EResourceType.GameObjectType;
		}
		if (type == typeof(Texture2D))
		{
			return EResourceType.Texture2DType;
		}
		if (type == typeof(Mesh))
		{
			return EResourceType.MeshType;
		}
		if (type == typeof(Material))
		{
			return EResourceType.MaterialType;
		}
		if (type == typeof(AudioClip))
		{
			return EResourceType.AudioClipType;
		}
		if (type == typeof(Renderer))
		{
			return EResourceType.RendererType;
		}
		if (type == typeof(Font))
		{
			return EResourceType.FontType;
		}
		if (type == typeof(UIAtlas))
		{
			return EResourceType.AtlasType;
		}
		if (type == typeof(RenderTexture))
		{
			return EResourceType.RenderTextureType;
		}
		if (type == typeof(UIFont))
		{
			return EResourceType.UIFontType;
		}
		if (type == typeof(Transform))
		{
			return EResourceType.TransformType;
		}
		return EResourceType.ObjectType;
	}

	/// <summary>
	/// Produces text such as "Name : Hero, Type : GameObjectType" for logging.
	/// </summary>
	public override string ToString()
	{
		return string.Format("Name : {0}, Type : {1}", this.name, this.resourceType);
	}
}
