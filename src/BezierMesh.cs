/*
 * Builds a solid strip mesh that follows the Bezier path of the sibling BezierCurves component. At
 * Start, CreateMesh samples the curve every 1/meshSegments between meshStartOffset and
 * meshStartOffset + meshLength. At each sample it builds an orthonormal frame and a four-corner
 * cross section, sized by the width and height profiles and shifted by the offset profile.
 * CreateSideMesh then joins chosen corner pairs of consecutive sections into one strip mesh per
 * face. Each face adds a CombineInstance and a material to parallel lists, which another component
 * reads through MeshCombines and MeshMaterials. OnDrawGizmos repeats the same sampling to draw a
 * wireframe of the sections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BezierCurves))]
public class BezierMesh : MonoBehaviour
{
    /// <summary>
    /// Looked up lazily with GetComponent by both CreateMesh and OnDrawGizmos, which return early
    /// while it is missing.
    /// </summary>
    protected BezierCurves bezierCurves;
    /// <summary>
    /// Parallel to meshMaterials: entry i of each belongs to the same face. Both lists are only
    /// ever appended to, never cleared.
    /// </summary>
    protected List<CombineInstance> meshCombines = new List<CombineInstance>();
    protected List<Material> meshMaterials = new List<Material>();
    /// <summary>
    /// Must be above zero, or CreateMesh returns before building anything.
    /// </summary>
    public int meshSegments = 100;        // how man segmets the curve will be broke into
    /// <summary>
    /// CreateMesh overwrites this with 1/meshSegments. OnDrawGizmos reads whatever value it holds,
    /// so until CreateMesh has run the gizmo uses the 0.01 initializer whatever meshSegments is.
    /// </summary>
    private float meshInterval = 0.01f;     //  1/meshSegments : 0  아니다
    /// <summary>
    /// Added to the clamped start offset, and the sum is capped at 1, so a start of 0.3 with length
    /// 1 ends at 1.
    /// </summary>
    public float meshLength = 1f;            // length of the mesh : 0 ~ 1

    /// <summary>
    /// Each profile array is spread evenly over t from 0 to 1 and read by linear interpolation. A
    /// null or empty width or height array gives 1 everywhere.
    /// </summary>
    public float[] meshTopWidths;
    public float[] meshBottomWidths;
    public float[] meshLeftHeights;
    public float[] meshRightHeights;
    /// <summary>
    /// Only x (along the side vector) and y (along the up vector) are used, because GetOffset
    /// returns a Vector2. A null or empty array gives no shift.
    /// </summary>
    public Vector3[] meshOffsets;
    /// <summary>
    /// Clamped to 0..1 before use, in both CreateMesh and OnDrawGizmos.
    /// </summary>
    public float meshStartOffset = 0f;
    /// <summary>
    /// One Vector3[4] per sample, ordered left-up, right-up, right-down, left-down. CreateSideMesh
    /// relies on these indices. Recreated on each CreateMesh.
    /// </summary>
    private List<Vector3[]> meshVerticePoses;

    /// <summary>
    /// A face is skipped when its widthSegmentNum is below 1 or its material is null.
    /// </summary>
    public MeshPlaneInfo topMesh;    // top face info
    public MeshPlaneInfo bottomMesh; // bottom face info
    public MeshPlaneInfo leftMesh;   // left  face info
    public MeshPlaneInfo rightMesh;  // right face info

	// Trigger
	public bool IsRenderMesh = true;
	/// <summary>
	/// BezierMeshCombinder reads both flags to decide whether this component's faces go into the
	/// combined render mesh, the collider mesh, or both.
	/// </summary>
	public bool IsCollierMesh = true;

	/// <summary>
	/// Both properties return the live lists, so they stay empty until CreateMesh has added faces.
	/// </summary>
	public List<CombineInstance> MeshCombines
	{
		get { return meshCombines; }
	}

	public List<Material> MeshMaterials
	{
		get { return meshMaterials; }
	}

    private void Start()
    {
        CreateMesh();
    }

    /// <summary>
    /// Quits silently without BezierCurves, without start or end transforms, or with a non-positive
    /// segment count. Otherwise it fills meshVerticePoses and then calls CreateSideMesh once per
    /// face.
    /// </summary>
    protected void CreateMesh()
    {
        if (bezierCurves == null)
        {
            bezierCurves = GetComponent<BezierCurves>();
            if (bezierCurves == null)
            {
                return;
            }
        }

        if (bezierCurves.BezierStartTransform == null || bezierCurves.BezierEndTransform == null)
        {
            return;
        }

        // This guard also keeps the division below away from zero.
        if (meshSegments <= 0)
        {
            return;
        }

        // For example, 100 segments gives a step of 0.01 in curve parameter.
        meshInterval = 1.0f / (float)meshSegments;
        float startOffset = meshStartOffset;
        startOffset = Mathf.Clamp(startOffset, 0f, 1f);
        float endOffset = startOffset + meshLength;
        if (endOffset > 1f)
        {
            endOffset = 1f;
        }

        // create mesh vertices height line
        meshVerticePoses = new List<Vector3[]>();

        // create control poses & control vector
        Vector3[] controlPoses = new Vector3[bezierCurves.BezierControlTransforms.Count + 2];
        Vector3[] controlVectors = new Vector3[bezierCurves.BezierControlTransforms.Count + 2];

        // add start transform
        controlPoses[0] = bezierCurves.BezierStartTransform.position;
        controlVectors[0] = bezierCurves.BezierStartTransform.up;
        // posNum is the next free slot. Null control transforms are skipped, so later entries
        // shift down and keep their order.
        int posNum = 1;
        for (int i = 0; i < bezierCurves.BezierControlTransforms.Count; i++)
        {
            if (bezierCurves.BezierControlTransforms[i] == null)
                continue;

            controlPoses[posNum] = bezierCurves.BezierControlTransforms[i].position;
            controlVectors[posNum] = bezierCurves.BezierControlTransforms[i].up;
            posNum++;
        }
        // add end transform
        controlPoses[posNum] = bezierCurves.BezierEndTransform.position;
        controlVectors[posNum] = bezierCurves.BezierEndTransform.up;
        // Trims the slots that skipped nulls left unused. With three control transforms and one
        // null, arrays of 5 shrink to 4 (start, two controls, end).
        Array.Resize(ref controlPoses, posNum + 1);
        Array.Resize(ref controlVectors, posNum + 1);

		// make mesh poses
		Vector3 currentPathPos = Vector3.zero;     // Origin Pos
		Vector3 nextPathPos = Vector3.zero;        // Pos which is moved number of meshInterval 
		Vector3 upVec = Vector3.zero;              // The vector for up
		Vector3 sideVec = Vector3.zero;            // The vector for side
		Vector3 dirVec = Vector3.zero;             // The vector for direction
		Vector3 center = Vector3.zero;

		Vector3 Left_up_pos = Vector3.zero;
		Vector3 Right_up_pos = Vector3.zero;
		Vector3 Right_down_pos = Vector3.zero;
		Vector3 Left_down_pos = Vector3.zero;
		float width = 0;
		float width_half = 0;
		float bottom_width = 0;
		float bottom_width_half = 0;
		float height_down = 0;
		float height_left = 0;

		// Assigne it before loop
        currentPathPos = BezierCurves.GetBezierPoint(startOffset, controlPoses);
        // Adds one section per step at startOffset. The 0.00001 margin stops rounding drift in the
        // repeated additions from adding an extra section just short of endOffset. Over 0..1 with
        // step 0.01, this gives sections at 0 through 0.99, and the closing section below adds t =
        // 1.
        while (startOffset < endOffset - 0.00001f)
        {
            nextPathPos = BezierCurves.GetBezierPoint(startOffset + meshInterval, controlPoses);
            upVec = BezierCurves.GetBezierUpVec(startOffset, controlVectors);
            // The direction is the chord to the next sample, not an analytic tangent.
            dirVec = nextPathPos - currentPathPos;
            dirVec.Normalize();
            // Side is taken as up × dir, then up is rebuilt as dir × side. This makes the three
            // axes mutually perpendicular even when the interpolated up vector leans along the
            // path.
            sideVec = Vector3.Cross(upVec, dirVec);
            sideVec.Normalize();
            upVec = Vector3.Cross(dirVec, sideVec);
            upVec.Normalize();

            width = GetTopWidth(startOffset);
            width_half = width * 0.5f;

			bottom_width = GetBottomWidth(startOffset);
			bottom_width_half = bottom_width * 0.5f;

			height_left = GetLeftHeight(startOffset);
			// Each height is a full height, halved so the section is split evenly above and below
			// the centre. height_down holds half the right-hand height.
			height_left = height_left * 0.5f;

			height_down  = GetRightHeight(startOffset);
			height_down = height_down * 0.5f;

            Vector2 offset = GetOffset(startOffset);
            center = currentPathPos;
            center += sideVec * offset.x;
            center += upVec * offset.y;

            // Top corners use the top width and bottom corners the bottom width; left corners use
            // the left height and right corners the right height. Top width 2, bottom width 1 and
            // heights 1 give top corners at ±1 side and +0.5 up, and bottom corners at ±0.5 side
            // and −0.5 up.
            Left_up_pos = center + ((-sideVec * width_half) + (upVec * height_left));
            Right_up_pos = center + ((sideVec * width_half) + (upVec * height_down));
            Right_down_pos = center + ((sideVec * bottom_width_half) + (-upVec * height_down));
			Left_down_pos = center + ((-sideVec * bottom_width_half) + (-upVec * height_left));

            meshVerticePoses.Add(new Vector3[] { Left_up_pos, Right_up_pos, Right_down_pos, Left_down_pos });

            startOffset += meshInterval;
            currentPathPos = nextPathPos;
        }
        // Closing section: for a looped curve whose range reaches 1, it is built at t = 0.
        // Otherwise it is built exactly at endOffset, even when that is not a whole step away.
        // With start 0, length 0.505 and step 0.01, the loop stops after t = 0.50 and this adds t
        // = 0.505.
        if (bezierCurves.isLoop && endOffset == 1f)
        {
            startOffset = 0;
        }
        else
        {
            startOffset = endOffset;
        }
        currentPathPos = BezierCurves.GetBezierPoint(startOffset, controlPoses);
        // As in the loop, the direction looks one step ahead, here past endOffset.
        nextPathPos = BezierCurves.GetBezierPoint(startOffset + meshInterval, controlPoses);
        upVec = BezierCurves.GetBezierUpVec(startOffset, controlVectors);
        dirVec = nextPathPos - currentPathPos;
        dirVec.Normalize();
        sideVec = Vector3.Cross(upVec, dirVec);
        sideVec.Normalize();
        upVec = Vector3.Cross(dirVec, sideVec);
        upVec.Normalize();

        width = GetTopWidth(startOffset);
        width_half = width * 0.5f;
		bottom_width = GetBottomWidth(startOffset);
		bottom_width_half = bottom_width * 0.5f;
		height_left = GetLeftHeight(startOffset);
		height_left = height_left * 0.5f;
		height_down  = GetRightHeight(startOffset);
		height_down = height_down * 0.5f;
        Vector2 offset2 = GetOffset(startOffset);
        center = currentPathPos;
        center += sideVec * offset2.x;
        center += upVec * offset2.y;

		Left_up_pos = center + ((-sideVec * width_half) + (upVec * height_left));
		Right_up_pos = center + ((sideVec * width_half) + (upVec * height_down));
		Right_down_pos = center + ((sideVec * bottom_width_half) + (-upVec * height_down));
		Left_down_pos = center + ((-sideVec * bottom_width_half) + (-upVec * height_left));

        meshVerticePoses.Add(new Vector3[] { Left_up_pos, Right_up_pos, Right_down_pos, Left_down_pos });

		// create mesh combine info (Top is 0/Down is 2)
		CreateSideMesh(topMesh, 0, 1);
		CreateSideMesh(bottomMesh, 2, 3);
		CreateSideMesh(leftMesh, 3, 0);
		CreateSideMesh(rightMesh, 1, 2);
    }

    // Create Mesh
    private void CreateSideMesh(MeshPlaneInfo info, int startNum, int endNum)
    {
        // Turns one corner pair into a strip: a row of widthSegmentNum + 1 evenly spaced vertices
        // per section, with quads between consecutive rows. The face is then appended to
        // meshCombines and meshMaterials.
        if (info.widthSegmentNum < 1 || info.material == null)
        {
            return;
        }

        Mesh mesh = new Mesh();

        // Create Mesh Point
        int stride = (info.widthSegmentNum + 1);

        // With 4 segments, stride is 5 and row i starts at vertex index i*5.
        int wSegNum = info.widthSegmentNum;
        Vector3[] verts = new Vector3[meshVerticePoses.Count * stride];
        Vector2[] uvs = new Vector2[meshVerticePoses.Count * stride];
        // The normals array is never filled here. RecalculateNormals below replaces the mesh's
        // normals.
        Vector3[] normals = new Vector3[meshVerticePoses.Count * stride];
        float vDis = 0f;

        // The edge length in world units that spans one full U unit of texture.
        float totalLenth = info.texcoordSize_U;
        for (int i = 0; i < meshVerticePoses.Count; i++)
        {
            Vector3 point1 = meshVerticePoses[i][startNum];
            Vector3 point2 = meshVerticePoses[i][endNum];

            Vector3 dir = point2 - point1;
            float length = dir.magnitude;
            dir.Normalize();
            float widthDis = length / (float)(info.widthSegmentNum);

            int cur = i * stride;

            // U is centred on 0.5 and spans edge length / texcoordSize_U. An edge of 2 with size 4
            // spans 0.5, so U runs 0.25 to 0.75, in steps of 0.125 with 4 segments.
            float uTexlength = length / totalLenth;
            float uTexlength_half = uTexlength * 0.5f;
            float uTexWidthDis = uTexlength / (float)(wSegNum);

            float uBegin = 0.5f - uTexlength_half;

            for (int subIndex = 0; subIndex < stride; subIndex++)
            {
                verts[cur + subIndex] = point1 + dir * (widthDis * (float)(subIndex));
                uvs[cur + subIndex] = new Vector2(uBegin + (uTexWidthDis * (float)(subIndex)), vDis);
            }

            // V advances by a fixed amount per section, whatever the real distance between
            // sections.
            vDis += info.texcoordInterval_V;
        }

        // Six indices per quad, with rows − 1 by widthSegmentNum quads. For example, 101 rows with
        // 4 segments gives 2400. A single row gives no triangles.
        int[] tris = new int[(meshVerticePoses.Count - 1) * 6 * info.widthSegmentNum];  // triangles
        for (int i = 0; i < meshVerticePoses.Count - 1; i++)
        {
            for (int j = 0; j < info.widthSegmentNum; j++)
            {
                int cur = i * 6 * info.widthSegmentNum + (j * 6);

                // A quad's corners are curNum and curNum + 1 on row i, and nextNum and nextNum + 1
                // on row i + 1.
                int curNum = (i * stride) + j;
                int nextNum = ((i + 1) * stride) + j;

                // ccw flips the winding, which decides which side of the face is front-facing.
                // Both branches split the quad along the curNum to nextNum + 1 diagonal.
                if (info.ccw)
                {
                    tris[cur] = curNum;
                    tris[cur + 1] = curNum + 1;
                    tris[cur + 2] = nextNum + 1;

                    tris[cur + 3] = curNum;
                    tris[cur + 4] = nextNum + 1;
                    tris[cur + 5] = nextNum;
                }
                else
                {
                    tris[cur] = curNum;
                    tris[cur + 1] = nextNum + 1;
                    tris[cur + 2] = curNum + 1;

                    tris[cur + 3] = curNum;
                    tris[cur + 4] = nextNum;
                    tris[cur + 5] = nextNum + 1;
                }
            }
        }

        // Vertices are assigned before triangles so every triangle index already refers to an
        // existing vertex.
        mesh.vertices = verts;
        mesh.normals = normals;
        mesh.triangles = tris;
        mesh.uv = uvs;

        Vector4[] tangents;
        // Tangents come from BezierCurves.ComputeTangent, using this face's vertices, normals, UVs
        // and triangles.
        BezierCurves.ComputeTangent(verts.Length, verts, normals, uvs, tris, out tangents);
        mesh.tangents = tangents;

        // Normals and bounds are recomputed from the final triangles after Optimize.
        mesh.Optimize();
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        CombineInstance combineInstance = new CombineInstance();
        combineInstance.mesh = mesh;
        combineInstance.subMeshIndex = 0;
        // Vertices were built from world-space Transform positions, so the identity matrix keeps
        // them unchanged when combined.
        combineInstance.transform = Matrix4x4.identity;

        meshCombines.Add(combineInstance);
        meshMaterials.Add(info.material);
    }

    void Update()
    {
    }

    /// <summary>
    /// Piecewise-linear lookup. With widths {1, 3, 2}, t = 0.25 gives findex 0.5 and returns 2, and
    /// t = 0.75 gives findex 1.5 and returns 2.5.
    /// </summary>
    public float GetTopWidth(float t)
    {
        if (meshTopWidths == null || meshTopWidths.Length == 0)
        {
            return 1f;
        }
        t = Mathf.Clamp(t, 0f, 1f);
        if (meshTopWidths.Length == 1 || t == 0f)
        {
            return meshTopWidths[0];
        }
        // At t = 1, findex would equal Length − 1, and endPos would index past the array.
        if (t == 1f)
        {
            return meshTopWidths[meshTopWidths.Length - 1];
        }

        float findex = (meshTopWidths.Length - 1) * t;
        int startPos = (int)findex;
        int endPos = startPos + 1;
        float lerp = findex % 1;

        return Mathf.Lerp(meshTopWidths[startPos], meshTopWidths[endPos], lerp);
    }
	/// <summary>
	/// Same interpolation as GetTopWidth, over meshBottomWidths.
	/// </summary>
	public float GetBottomWidth(float t)
	{
		if (meshBottomWidths == null || meshBottomWidths.Length == 0)
		{
			return 1f;
		}
		t = Mathf.Clamp(t, 0f, 1f);
		if (meshBottomWidths.Length == 1 || t == 0f)
		{
			return meshBottomWidths [0];
		}
		if (t == 1f)
		{
			return meshBottomWidths [meshBottomWidths.Length - 1];
		}

		float findex = (meshBottomWidths.Length - 1) * t;
		int startPos = (int)findex;
		int endPos = startPos + 1;
		float lerp = findex % 1;

		return Mathf.Lerp(meshBottomWidths[startPos], meshBottomWidths[endPos], lerp);
	}
	/// <summary>
	/// Same interpolation as GetTopWidth, over meshLeftHeights.
	/// </summary>
	public float GetLeftHeight(float t)
	{
		if (meshLeftHeights == null || meshLeftHeights.Length == 0)
		{
			return 1f;
		}
		t = Mathf.Clamp(t, 0f, 1f);
		if (meshLeftHeights.Length == 1 || t == 0f)
		{
			return meshLeftHeights [0];
		}
		if (t == 1f)
		{
			return meshLeftHeights [meshLeftHeights.Length - 1];
		}

		float findex = (meshLeftHeights.Length - 1) * t;
		int startPos = (int)findex;
		int endPos = startPos + 1;
		float lerp = findex % 1;

		return Mathf.Lerp(meshLeftHeights[startPos], meshLeftHeights[endPos], lerp);
	}
	/// <summary>
	/// Same interpolation as GetTopWidth, over meshRightHeights.
	/// </summary>
	public float GetRightHeight(float t)
	{
		if (meshRightHeights == null || meshRightHeights.Length == 0)
		{
			return 1f;
		}
		t = Mathf.Clamp(t, 0f, 1f);
		if (meshRightHeights.Length == 1 || t == 0f)
		{
			return meshRightHeights [0];
		}
		if (t == 1f)
		{
			return meshRightHeights [meshRightHeights.Length - 1];
		}

		float findex = (meshRightHeights.Length - 1) * t;
		int startPos = (int)findex;
		int endPos = startPos + 1;
		float lerp = findex % 1;

		return Mathf.Lerp(meshRightHeights[startPos],meshRightHeights[endPos], lerp);
	}

    /// <summary>
    /// Same interpolation as GetTopWidth. Each Vector3 entry is converted to Vector2, so its z is
    /// dropped.
    /// </summary>
    public Vector2 GetOffset(float t)
    {
        if (meshOffsets == null || meshOffsets.Length == 0)
        {
            return Vector2.zero;
        }
        t = Mathf.Clamp(t, 0f, 1f);
        if (meshOffsets.Length == 1 || t == 0f)
        {
            return meshOffsets[0];
        }
        if (t == 1f)
        {
            return meshOffsets[meshOffsets.Length - 1];
        }

        float findex = (meshOffsets.Length - 1) * t;
        int startPos = (int)findex;
        int endPos = startPos + 1;
        float lerp = findex % 1;
		return Vector2.Lerp(meshOffsets[startPos], meshOffsets[endPos], lerp);
    }

    /// <summary>
    /// Draws each section as a closed quad and links matching corners of consecutive sections. It
    /// builds no meshes and leaves meshVerticePoses untouched.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (bezierCurves == null)
        {
            bezierCurves = GetComponent<BezierCurves>();
            if (bezierCurves == null)
            {
                return;
            }
        }

        if (bezierCurves.BezierStartTransform == null || bezierCurves.BezierEndTransform == null)
        {
            return;
        }

        // With a zero step, startOffset would never advance and the loop below would never end.
        if (meshInterval == 0)
            return;

        float startOffset = meshStartOffset;
        startOffset = Mathf.Clamp(startOffset, 0f, 1f);
        float endOffset = startOffset + meshLength;
        if (endOffset > 1f)
        {
            endOffset = 1f;
        }

        // create control poses & control vector
        Vector3[] controlPoses = new Vector3[bezierCurves.BezierControlTransforms.Count + 2];
        Vector3[] controlVectors = new Vector3[bezierCurves.BezierControlTransforms.Count + 2];

        // add start transform
        controlPoses[0] = bezierCurves.BezierStartTransform.position;
        controlVectors[0] = bezierCurves.BezierStartTransform.up;
        int posNum = 1;
        for (int i = 0; i < bezierCurves.BezierControlTransforms.Count; i++)
        {
            if (bezierCurves.BezierControlTransforms[i] == null)
                continue;

            controlPoses[posNum] = bezierCurves.BezierControlTransforms[i].position;
            controlVectors[posNum] = bezierCurves.BezierControlTransforms[i].up;
            posNum++;
        }
        // add end transform
        controlPoses[posNum] = bezierCurves.BezierEndTransform.position;
        controlVectors[posNum] = bezierCurves.BezierEndTransform.up;

        // create mesh poses
        Vector3 currentPathPos = Vector3.zero;
        Vector3 nextPathPos = Vector3.zero;
        Vector3 upVec = Vector3.zero;
        Vector3 sideVec = Vector3.zero;
        Vector3 dirVec = Vector3.zero;
        Vector3 center = Vector3.zero;
        Vector3 v1_0 = Vector3.zero;
        Vector3 v2_0 = Vector3.zero;
        Vector3 v3_0 = Vector3.zero;
        Vector3 v4_0 = Vector3.zero;
        Vector3 v1_1 = Vector3.zero;
        Vector3 v2_1 = Vector3.zero;
        Vector3 v3_1 = Vector3.zero;
        Vector3 v4_1 = Vector3.zero;
        float width = 0f;
        float width_half = 0f;
        float bottom_width = 0f;
        float bottom_width_half = 0f;
        float height = 0f;
        float height_half = 0f;
        float right_height = 0f;
        float right_height_half = 0f;
        // assign it before loop
        currentPathPos = BezierCurves.GetBezierPoint(startOffset, controlPoses);
        nextPathPos = BezierCurves.GetBezierPoint(startOffset + meshInterval, controlPoses);
        upVec = BezierCurves.GetBezierUpVec(startOffset, controlVectors);
        dirVec = nextPathPos - currentPathPos;
        dirVec.Normalize();
        sideVec = Vector3.Cross(upVec, dirVec);
        sideVec.Normalize();
        upVec = Vector3.Cross(dirVec, sideVec);
        upVec.Normalize();

        width =  GetTopWidth(startOffset);
        width_half = width * 0.5f;
        bottom_width = GetBottomWidth(startOffset);
        bottom_width_half = bottom_width * 0.5f;
        height =  GetLeftHeight(startOffset);
        height_half = height * 0.5f;
        right_height = GetRightHeight(startOffset);
        right_height_half = right_height * 0.5f;

        Vector2 offset = GetOffset(startOffset);
        center = currentPathPos;
        center += sideVec * offset.x;
        center += upVec * offset.y;

        v1_0 = center;
        v1_0 += (-sideVec * width_half) + (upVec * height_half);
        v2_0 = center;
        v2_0 += (sideVec * width_half) + (upVec * right_height_half);
        v3_0 = center;
        v3_0 += (sideVec * bottom_width_half) + (-upVec * right_height_half);
        v4_0 = center;
        v4_0 += (-sideVec * bottom_width_half) + (-upVec * height_half);

        Gizmos.DrawLine(v1_0, v2_0);
        Gizmos.DrawLine(v2_0, v3_0);
        Gizmos.DrawLine(v3_0, v4_0);
        Gizmos.DrawLine(v4_0, v1_0);

        // update startOffset
        startOffset += meshInterval;
        currentPathPos = nextPathPos;

        // copy
        v1_1 = v1_0;
        v2_1 = v2_0;
        v3_1 = v3_0;
        v4_1 = v4_0;

        // Steps through the same parameters as CreateMesh's loop.
        while (startOffset < endOffset - 0.00001f)
        {
            nextPathPos = BezierCurves.GetBezierPoint(startOffset + meshInterval, controlPoses);
            upVec = BezierCurves.GetBezierUpVec(startOffset, controlVectors);
            dirVec = nextPathPos - currentPathPos;
            dirVec.Normalize();
            sideVec = Vector3.Cross(upVec, dirVec);
            sideVec.Normalize();
            upVec = Vector3.Cross(dirVec, sideVec);
            upVec.Normalize();

            width =  GetTopWidth(startOffset); ;
            width_half = width * 0.5f;
            bottom_width = GetBottomWidth(startOffset);
            bottom_width_half = bottom_width * 0.5f;
            height =  GetLeftHeight(startOffset);
            height_half = height * 0.5f;
            right_height = GetRightHeight(startOffset);
            right_height_half = right_height * 0.5f;

            offset = GetOffset(startOffset);
            center = currentPathPos;
            center += sideVec * offset.x;
            center += upVec * offset.y;

            v1_0 = center;
            v1_0 += (-sideVec * width_half) + (upVec * height_half);
            v2_0 = center;
            v2_0 += (sideVec * width_half) + (upVec * right_height_half);
            v3_0 = center;
            v3_0 += (sideVec * bottom_width_half) + (-upVec * right_height_half);
            v4_0 = center;
            v4_0 += (-sideVec * bottom_width_half) + (-upVec * height_half);

            Gizmos.DrawLine(v1_0, v2_0);
            Gizmos.DrawLine(v2_0, v3_0);
            Gizmos.DrawLine(v3_0, v4_0);
            Gizmos.DrawLine(v4_0, v1_0);

            // Lines along the path, joining each corner to the same corner of the previous
            // section.
            Gizmos.DrawLine(v1_1, v1_0);
            Gizmos.DrawLine(v2_1, v2_0);
            Gizmos.DrawLine(v3_1, v3_0);
            Gizmos.DrawLine(v4_1, v4_0);

            // update startOffset
            startOffset += meshInterval;
            currentPathPos = nextPathPos;

            // copy
            v1_1 = v1_0;
            v2_1 = v2_0;
            v3_1 = v3_0;
            v4_1 = v4_0;
        }
        // The closing section uses the same loop and endOffset rule as CreateMesh.
        if (bezierCurves.isLoop && endOffset == 1f)
        {
            startOffset = 0;
        }
        else
        {
            startOffset = endOffset;
        }
        currentPathPos = BezierCurves.GetBezierPoint(startOffset, controlPoses);
        nextPathPos = BezierCurves.GetBezierPoint(startOffset + meshInterval, controlPoses);
        upVec = BezierCurves.GetBezierUpVec(startOffset, controlVectors);
        dirVec = nextPathPos - currentPathPos;
        dirVec.Normalize();
        sideVec = Vector3.Cross(upVec, dirVec);
        sideVec.Normalize();
        upVec = Vector3.Cross(dirVec, sideVec);
        upVec.Normalize();

        width =  GetTopWidth(startOffset);
        width_half = width * 0.5f;
        bottom_width = GetBottomWidth(startOffset);
        bottom_width_half = bottom_width * 0.5f;
        height =  GetLeftHeight(startOffset);
        height_half = height * 0.5f;
        right_height = GetRightHeight(startOffset);
        right_height_half = right_height * 0.5f;
        offset = GetOffset(startOffset);
        center = currentPathPos;
        center += sideVec * offset.x;
        center += upVec * offset.y;

        v1_0 = center;
        v1_0 += (-sideVec * width_half) + (upVec * height_half);
        v2_0 = center;
        v2_0 += (sideVec * width_half) + (upVec * right_height_half);
        v3_0 = center;
        v3_0 += (sideVec * bottom_width_half) + (-upVec * right_height_half);
        v4_0 = center;
        v4_0 += (-sideVec * bottom_width_half) + (-upVec * height_half);

        Gizmos.DrawLine(v1_0, v2_0);
        Gizmos.DrawLine(v2_0, v3_0);
        Gizmos.DrawLine(v3_0, v4_0);
        Gizmos.DrawLine(v4_0, v1_0);

        Gizmos.DrawLine(v1_1, v1_0);
        Gizmos.DrawLine(v2_1, v2_0);
        Gizmos.DrawLine(v3_1, v3_0);
        Gizmos.DrawLine(v4_1, v4_0);
    }
}
