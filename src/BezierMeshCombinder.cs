/*
 * At Start, gathers the face meshes of every BezierMesh on this GameObject. Faces of components
 * flagged for rendering become one render mesh, one submesh per face, with materials in matching
 * order. Faces flagged for collision are merged into one collider mesh. Those BezierMesh
 * components must already have built their faces when this Start runs, or their lists are still
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BezierMeshCombinder : MonoBehaviour {
	// Component
	private BezierMesh[] bezierMeshes;

	// Rend
	private List<CombineInstance> renderMeshes = new List<CombineInstance>();
	private List<Material> renderMaterials = new List<Material>();
	private Mesh renderMesh;

	// Collider
	private List<CombineInstance> colliderMeshes = new List<CombineInstance>();
	private Mesh colliderMash;

	// ect
	private MeshFilter mf;  // renderMesh
	private MeshRenderer mr; // renderMaterials
	private MeshCollider mc;  // colliderMash

	// Trigger
	public bool bTrigger;
	
	void Start () {
		bezierMeshes = GetComponents<BezierMesh>();
		// Combine
		foreach(var item in bezierMeshes)
		{
			var combines = item.MeshCombines;
			var materials = item.MeshMaterials;

			// Render
			if (item.IsRenderMesh)
			{
				foreach (var combine in combines)
				{
					renderMeshes.Add(combine);
				}

				foreach (var material in materials)
				{
					renderMaterials.Add(material);
				}
			}

			// Collider
			if (item.IsCollierMesh)
			{
				foreach (var combine in combines)
				{
					colliderMeshes.Add(combine);
				}
			}
		}

		renderMesh = new Mesh();
		// mergeSubMeshes is false, so combine i becomes submesh i and lines up with
		// renderMaterials[i].
		renderMesh.CombineMeshes(renderMeshes.ToArray(), false);

		colliderMash = new Mesh();
		// Merged into a single submesh, since the collider uses no materials.
		colliderMash.CombineMeshes(colliderMeshes.ToArray(), true);
		
		
		// The new mesh is assigned only when this adds the MeshFilter. An existing filter keeps
		// its mesh, and the renderer and collider below follow the same rule.
		mf = GetComponent<MeshFilter>();
		if (mf == null)
		{
			mf = gameObject.AddComponent<MeshFilter>();
			mf.mesh = renderMesh;
		}

		mr = GetComponent<MeshRenderer>();
		if (mr == null)
		{
			mr = gameObject.AddComponent<MeshRenderer>();
			mr.sharedMaterials = renderMaterials.ToArray();
		}

		mc = GetComponent<MeshCollider>();
		if (mc == null)
		{
			mc = gameObject.AddComponent<MeshCollider>();
			mc.sharedMesh = colliderMash;
		}

		// Applied to the collider whether it was added here or already existed.
		if (bTrigger)
			mc.isTrigger = true;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
