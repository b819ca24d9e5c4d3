/*
 * Builds a single Bezier curve of any degree from a start transform, optional control transforms
 * and an end transform. It answers position, forward, up and right for a parameter t in 0..1. At
 * Start, bPrevComute chooses between sampling the curve once into lists that later calls
 * interpolate, and evaluating the polynomial from the live transforms on every call. Both paths
 * build the frame the same way: forward from the chord to the next sample, up from blended
 * transform ups, then right and up re-derived by cross products so the three are orthogonal.
 * OnDrawGizmos draws the same frames in the editor, and ComputeTangent is a standalone helper for
 * mesh tangents.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MeshPlaneInfo
{
    public Material material = null;
    public bool ccw = false;
    public int widthSegmentNum = 1;
    public float texcoordSize_U = 10.0f;
    public float texcoordInterval_V = 0.1f;
}

public class BezierCurves : MonoBehaviour
{
    public Transform BezierStartTransform = null;
    public Transform BezierEndTransform = null;

    public List<Transform> BezierControlTransforms = null;

    /// <summary>
    /// Control polygon for the math: index 0 is the start, then each control transform in list
    /// order, then the end; computeUps holds the matching up vectors.
    /// </summary>
    Vector3[] computePoints = null;
    Vector3[] computeUps = null;

    /// <summary>
    /// Step in t between samples, 1 / BezierSegments; it stays 0 when BezierSegments is not
    /// positive.
    /// </summary>
    float BezierInterval;

    public bool bPrevComute = true;
    public int BezierSegments = 10;

    protected List<Vector3> BezierPoints;
    protected List<Vector3> BezierUps;
    protected List<Vector3> BezierForwards;
    protected List<Vector3> BezierRights;

    /// <summary>
    /// Number of precomputed samples; the list lookups map t onto indices 0..ListCount-1.
    /// </summary>
    protected int ListCount;

    public bool isLoop = false;

    delegate Vector3 GetInfoFunc(float t);
    /// <summary>
    /// Set in Start. GetPoint and the other public getters call these, so calling them before Start
    /// throws on a null delegate.
    /// </summary>
    GetInfoFunc GetPointFunc = null;
    GetInfoFunc GetFowardFunc = null;
    GetInfoFunc GetUpFunc = null;
    GetInfoFunc GetRightFunc = null;

    void Start()
    {
        // Precomputed mode reads the control transforms once here, so later movement is not
        // reflected; computed mode re-reads them on each call.
        if (bPrevComute)
        {
            CreateBegizerInfo();

            GetPointFunc = new GetInfoFunc(GetPointInList);
            GetFowardFunc = new GetInfoFunc(GetForwardInList);
            GetUpFunc = new GetInfoFunc(GetUpInList);
            GetRightFunc = new GetInfoFunc(GetRightInList);
        }
        else
        {
            if (BezierSegments > 0)
                BezierInterval = 1.0f / (float)BezierSegments;

            GetPointFunc = new GetInfoFunc(GetPointInCompute);
            GetFowardFunc = new GetInfoFunc(GetForwardInCompute);
            GetUpFunc = new GetInfoFunc(GetUpInCompute);
            GetRightFunc = new GetInfoFunc(GetRightInCompute);
        }
    }

    void Update()
    {
    }

    void CreateBegizerInfo()
    {
        UpdateComputePointAndUp();

        if (BezierSegments <= 0)
        {
            return;
        }

        // Example: BezierSegments 10 gives an interval of 0.1, and the loop below samples t = 0,
        // 0.1, ..., 0.9, ten frames in all. The 0.99999 bound stops the loop even when accumulated
        // float error leaves t just under 1.
        BezierInterval = 1.0f / (float)BezierSegments;

        BezierPoints = new List<Vector3>();
        BezierUps = new List<Vector3>();
        BezierForwards = new List<Vector3>();
        BezierRights = new List<Vector3>();

        Vector3 forward = new Vector3();
        Vector3 up = new Vector3();
        Vector3 right = new Vector3();
        Vector3 p0 = new Vector3();
        Vector3 p1 = new Vector3();

        float t = 0.0f;

        p0 = GetBezierPoint(t, computePoints);

        while (t < (0.99999f))
        {
            up = GetBezierUpVec(t, computeUps);
            p1 = GetBezierPoint(t + BezierInterval, computePoints);
            forward = p1 - p0;
            forward.Normalize();

            // right = up × forward, then up = forward × right. This makes up perpendicular to
            // forward while keeping it on the side of the blended up.
            right = Vector3.Cross(up, forward);
            right.Normalize();

            up = Vector3.Cross(forward, right);
            up.Normalize();

            BezierPoints.Add(p0);
            BezierUps.Add(up);
            BezierForwards.Add(forward);
            BezierRights.Add(right);

            t += BezierInterval;
            p0 = p1;
        }

        // On a loop the last entry repeats the first, so interpolation near t 1 blends back to the
        // start frame. Otherwise the end point is added with the last computed frame. Either way,
        // 10 segments give 11 entries.
        if (isLoop)
        {
            BezierPoints.Add(BezierPoints[0]);

            BezierUps.Add(BezierUps[0]);

            BezierForwards.Add(BezierForwards[0]);

            BezierRights.Add(BezierRights[0]);
        }
        else
        {
            p0 = GetBezierPoint(1.0f, computePoints);

            BezierPoints.Add(p0);

            BezierUps.Add(up);

            BezierForwards.Add(forward);

            BezierRights.Add(right);
        }

        ListCount = BezierPoints.Count;
    }

    public Vector3 GetPoint(float t)
    {
        return GetPointFunc(t);
    }

    public Vector3 GetUp(float t)
    {
        return GetUpFunc(t);
    }

    public Vector3 GetForward(float t)
    {
        return GetFowardFunc(t);
    }

    public Vector3 GetRight(float t)
    {
        return GetRightFunc(t);
    }

    public float ClampT(float t)
    {
        // On a loop t wraps into [0,1): -0.25 gives 1 + (-0.25) = 0.75, 1.25 gives 0.25, and
        // exactly 1 gives 0. Open curves clamp to [0,1].
        if (isLoop)
        {
            if (t < 0.0f)
                return (1.0f + t % 1.0f);

            return (t % 1.0f);
        }
        else
        {
            return Mathf.Clamp(t, 0.0f, 1.0f);
        }
    }

    private void UpdateComputePointAndUp()
    {
        // The arrays are reallocated only when the control count changes, so repeated calls reuse
        // them.
        if (computePoints == null)
        {
            computePoints = new Vector3[BezierControlTransforms.Count + 2];
            computeUps = new Vector3[BezierControlTransforms.Count + 2];
        }
        else if (computePoints.Length != (BezierControlTransforms.Count + 2))
        {
            computePoints = new Vector3[BezierControlTransforms.Count + 2];
            computeUps = new Vector3[BezierControlTransforms.Count + 2];
        }

        computePoints[0] = BezierStartTransform.position;
        computeUps[0] = BezierStartTransform.up;

        int index = 1;

        for (int i = 0; i < BezierControlTransforms.Count; ++i)
        {
            computePoints[index] = BezierControlTransforms[i].position;
            computeUps[index] = BezierControlTransforms[i].up;
            ++index;
        }

        computePoints[index] = BezierEndTransform.position;
        computeUps[index] = BezierEndTransform.up;
    }

    public Vector3 GetPointInCompute(float t)
    {
        UpdateComputePointAndUp();
        t = ClampT(t);

        return GetBezierPoint(t, computePoints);
    }

    public Vector3 GetForwardInCompute(float t)
    {
        UpdateComputePointAndUp();
        t = ClampT(t);

        Vector3 p0 = GetBezierPoint(t, computePoints);
        // t + BezierInterval is not clamped, so near t 1 the chord reaches past the end point
        // along the extended polynomial. With BezierInterval 0 the chord is zero and Normalize
        // leaves a zero vector.
        Vector3 p1 = GetBezierPoint(t + BezierInterval, computePoints);
        Vector3 forward = p1 - p0;
        forward.Normalize();

        return forward;
    }

    public Vector3 GetUpInCompute(float t)
    {
        UpdateComputePointAndUp();
        t = ClampT(t);

        Vector3 p0 = GetBezierPoint(t, computePoints);
        Vector3 p1 = GetBezierPoint(t + BezierInterval, computePoints);

        Vector3 forward = p1 - p0;
        forward.Normalize();

        // Same frame construction as the precomputed path, so both modes agree apart from
        // interpolation between samples.
        Vector3 up = GetBezierUpVec(t, computeUps);

        Vector3 right = Vector3.Cross(up, forward);
        right.Normalize();

        up = Vector3.Cross(forward, right);
        up.Normalize();

        return up;
    }

    public Vector3 GetRightInCompute(float t)
    {
        UpdateComputePointAndUp();
        t = ClampT(t);

        Vector3 p0 = GetBezierPoint(t, computePoints);
        Vector3 p1 = GetBezierPoint(t + BezierInterval, computePoints);

        Vector3 forward = p1 - p0;
        forward.Normalize();

        Vector3 up = GetBezierUpVec(t, computeUps);

        Vector3 right = Vector3.Cross(up, forward);
        right.Normalize();

        return right;
    }

    Vector3 GetPointInList(float t)
    {
        t = ClampT(t);
        if (t <= 0.0f)
        {
            return BezierPoints[0];
        }
        else if (t >= 1.0f)
        {
            return BezierPoints[ListCount - 1];
        }

        // Example: ListCount 11 and t 0.35 give realT 3.5, so entries 3 and 4 are blended half and
        // half. t ≥ 1 is handled above because index1 would otherwise run past the last entry.
        float realT = t * (ListCount - 1);
        int index0 = (int)realT;
        int index1 = index0 + 1;
        float frac = realT - (float)index0;

        return Vector3.Lerp(BezierPoints[index0], BezierPoints[index1], frac);
    }

    Vector3 GetForwardInList(float t)
    {
        t = ClampT(t);

        if (t <= 0.0f)
        {
            return BezierForwards[0];
        }
        else if (t >= 1.0f)
        {
            return BezierForwards[ListCount - 1];
        }

        float realT = t * (ListCount - 1);
        int index0 = (int)realT;
        int index1 = index0 + 1;
        float frac = realT - (float)index0;

        // Slerp keeps interpolated directions at unit length, where Lerp would shorten them
        // between samples.
        return Vector3.Slerp(BezierForwards[index0], BezierForwards[index1], frac);
    }

    Vector3 GetUpInList(float t)
    {
        t = ClampT(t);

        if (t <= 0.0f)
        {
            return BezierUps[0];
        }
        else if (t >= 1.0f)
        {
            return BezierUps[ListCount - 1];
        }

        float realT = t * (ListCount - 1);
        int index0 = (int)realT;
        int index1 = index0 + 1;
        float frac = realT - (float)index0;

        return Vector3.Slerp(BezierUps[index0], BezierUps[index1], frac);
    }

    Vector3 GetRightInList(float t)
    {
        t = ClampT(t);

        if (t <= 0.0f)
        {
            return BezierRights[0];
        }
        else if (t >= 1.0f)
        {
            return BezierRights[ListCount - 1];
        }

        float realT = t * (ListCount - 1);
        int index0 = (int)realT;
        int index1 = index0 + 1;
        float frac = realT - (float)index0;

        return Vector3.Slerp(BezierRights[index0], BezierRights[index1], frac);
    }

    void OnDrawGizmos()
    {
        // In edit mode the control list is rebuilt from direct children named exactly
        // ControlPoint, in child order. Adding, removing or reordering those children therefore
        // edits the curve.
        if (Application.isPlaying == false)
        {
            BezierControlTransforms.Clear();

            int childCount = gameObject.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                Transform childTrans = gameObject.transform.GetChild(i);
                if (childTrans.gameObject.name == "ControlPoint")
                {
                    BezierControlTransforms.Add(childTrans);		
                }
            }
        }

        if (BezierStartTransform == null || BezierEndTransform == null)
            return;

        if (BezierSegments <= 0)
            return;

        BezierInterval = 1.0f / (float)BezierSegments;

        if (isLoop)
        {
            // A looping curve forces the end transform onto the start's position and rotation so
            // the path closes.
            BezierEndTransform.position = BezierStartTransform.position;
            BezierEndTransform.rotation = BezierStartTransform.rotation;
        }

        Vector3[] BezierPoints = new Vector3[BezierControlTransforms.Count + 2];
        Vector3[] BezierPointUps = new Vector3[BezierControlTransforms.Count + 2];

        BezierPoints[0] = BezierStartTransform.position;
        BezierPointUps[0] = BezierStartTransform.up;

        int index = 1;

        for (int i = 0; i < BezierControlTransforms.Count; ++i)
        {
            if (BezierControlTransforms[i] == null)
            {
                continue;
            }

            BezierPoints[index] = BezierControlTransforms[i].position;

            BezierPointUps[index] = BezierControlTransforms[i].up;

            ++index;
        }

        BezierPoints[index] = BezierEndTransform.position;
        BezierPointUps[index] = BezierEndTransform.up;

        Vector3 forward = new Vector3();
        Vector3 up = new Vector3();
        Vector3 right = new Vector3();
        Vector3 p0 = new Vector3();
        Vector3 p1 = new Vector3();

        float t = 0.0f;

        p0 = GetBezierPoint(t, BezierPoints);

        while (t < (0.99999f))
        {
            p1 = GetBezierPoint(t + BezierInterval, BezierPoints);

            up = GetBezierUpVec(t, BezierPointUps);

            // White is the curve chord, blue is forward, green is up and red is right, each axis
            // drawn two units long.
            Gizmos.color = Color.white;
            Gizmos.DrawLine(p0, p1);

            forward = p1 - p0;
            forward.Normalize();

            right = Vector3.Cross(up, forward);
            right.Normalize();

            up = Vector3.Cross(forward, right);
            up.Normalize();

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(p0, p0 + forward * 2.0f);

            Gizmos.color = Color.green;
            Gizmos.DrawLine(p0, p0 + up * 2.0f);

            Gizmos.color = Color.red;
            Gizmos.DrawLine(p0, p0 + right * 2.0f);

            t += BezierInterval;
            p0 = p1;
        }

        // Open curves also draw a frame at the end point, reusing the frame from the final
        // segment.
        if (isLoop == false)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(p0, p0 + forward * 2.0f);

            Gizmos.color = Color.green;
            Gizmos.DrawLine(p0, p0 + up * 2.0f);

            Gizmos.color = Color.red;
            Gizmos.DrawLine(p0, p0 + right * 2.0f);
        }

        //control points draw
        Gizmos.color = Color.yellow;
        // The yellow control polygon is drawn only when there is at least one control point
        // between start and end.
        if (BezierPoints.Length > 2)
        {
            for (int i = 0; i < (BezierPoints.Length - 1); ++i)
            {
                Gizmos.DrawLine(BezierPoints[i], BezierPoints[i + 1]);
            }
        }
    }

    /// <summary>
    /// Bernstein form of a degree-n Bezier with n = points.Length - 1: point i is weighted by
    /// C(n,i)(1-t)^(n-i) t^i. Example with three points at t 0.5: the weights are 0.25, 0.5 and
    /// 0.25. Any number of points works, and t 0 and 1 return the first and last point.
    /// </summary>
    public static Vector3 GetBezierPoint(float t, Vector3[] points)
    {
        Vector3 p = new Vector3();

        int maxIndex = points.Length - 1;
        float factMax = (float)factoral(maxIndex);

        for (int i = 0; i <= maxIndex; ++i)
        {
            float bin = (factMax) / (float)(factoral(i) * factoral((maxIndex - i)));
            float pwr = Mathf.Pow(1.0f - t, (float)(maxIndex - i)) * Mathf.Pow(t, (float)i);

            p += bin * pwr * points[i];
        }

        return p;
    }

    /// <summary>
    /// Same weighting applied to up vectors, then normalized; ups that cancel out give a zero
    /// vector.
    /// </summary>
    public static Vector3 GetBezierUpVec(float t, Vector3[] ups)
    {
        Vector3 p = new Vector3();

        int maxIndex = ups.Length - 1;
        float factMax = (float)factoral(maxIndex);

        for (int i = 0; i <= maxIndex; ++i)
        {
            float bin = ((factMax) / ((float)(factoral(i)) * (float)(factoral((maxIndex - i)))));
            float pwr = Mathf.Pow(1.0f - t, (float)(maxIndex - i)) * Mathf.Pow(t, (float)i);

            p += bin * pwr * ups[i];
        }

        p.Normalize();

        return p;
    }

    /// <summary>
    /// Factorial in float: 0 and 1 give 1, and the loop multiplies by each smaller integer above 1,
    /// so 4 gives 4·3·2 = 24.
    /// </summary>
    static float factoral(int value)
    {
        if (value == 0)
        {
            return 1.0f;
        }
        else
        {
            float retValue = (float)value;
            while ((--value) > 1)
            {
                retValue *= value;
            }

            return retValue;
        }
    }

    /// <summary>
    /// Per-vertex tangents for a triangle list. Each triangle's tangent and bitangent are solved
    /// from its two edges and UV deltas and added to its three vertices, so shared vertices get the
    /// sum over adjacent faces. indices must hold whole triangles, and vertices, normals and uvs
    /// need at least vertexCount entries.
    /// </summary>
    public static void ComputeTangent(int vertexCount, Vector3[] vertices, Vector3[] normals, Vector2[] uvs, int[] indices, out Vector4[] outTangents)
    {
        Vector3[] tanArray = new Vector3[vertexCount];
        Vector3[] bitanArray = new Vector3[vertexCount];

        for (int i = 0; i < indices.Length; i += 3)
        {
            int index_0 = indices[i];
            int index_1 = indices[i + 1];
            int index_2 = indices[i + 2];

            Vector3 pos_0 = vertices[index_0];
            Vector3 pos_1 = vertices[index_1];
            Vector3 pos_2 = vertices[index_2];

            Vector2 tex0 = uvs[index_0];
            Vector2 tex1 = uvs[index_1];
            Vector2 tex2 = uvs[index_2];

            Vector3 edge1 = pos_1 - pos_0;
            Vector3 edge2 = pos_2 - pos_0;

            Vector2 dUV1 = tex1 - tex0;
            Vector2 dUV2 = tex2 - tex0;

            // Reciprocal of the UV determinant; when the UV deltas are parallel the determinant is
            // zero and r becomes infinite.
            float r = 1.0f / (dUV1.x * dUV2.y - dUV2.x * dUV1.y);

            Vector3 tangent = new Vector3(
            (dUV2.y * edge1.x - dUV1.y * edge2.x) * r,
            (dUV2.y * edge1.y - dUV1.y * edge2.y) * r,
            (dUV2.y * edge1.z - dUV1.y * edge2.z) * r);

            Vector3 bitangent = new Vector3(
            (dUV1.x * edge2.x - dUV2.x * edge1.x) * r,
            (dUV1.x * edge2.y - dUV2.x * edge1.y) * r,
            (dUV1.x * edge2.z - dUV2.x * edge1.z) * r);
            tanArray[index_0] += tangent;
            tanArray[index_1] += tangent;
            tanArray[index_2] += tangent;

            bitanArray[index_0] += bitangent;
            bitanArray[index_1] += bitangent;
            bitanArray[index_2] += bitangent;
        }

        outTangents = new Vector4[vertexCount];

        for (int i = 0; i < vertexCount; ++i)
        {
            Vector3 normal = normals[i];

            Vector3 tangent = tanArray[i];
            // Gram-Schmidt step: the normal component is removed from the summed tangent before
            // normalizing, so the tangent lies in the surface plane.
            Vector3 ff = (tangent - normal * Vector3.Dot(normal, tangent));
            ff.Normalize();
            outTangents[i].x = ff.x;
            outTangents[i].y = ff.y;
            outTangents[i].z = ff.z;

            // 뒤에 w는 -1 or 1로 세워 주어야 탄젠트 공간에서의 위치에서 월드에서의 위치로 변환할 때 노말, 바이노말, 탄젠트 가 Right 인지 Left 인지 결정할 수 있다.
            outTangents[i].w = (Vector3.Dot(Vector3.Cross(normal, tangent), bitanArray[i]) < 0.0f) ? -1.0f : 1.0f;
        }
    }
}
