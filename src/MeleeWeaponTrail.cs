using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Draws a ribbon between the _base and _tip transforms. Each point fades out after _lifeTime
/// seconds, and once four raw points exist they are smoothed with Catmull-Rom splines.
/// </summary>
public class MeleeWeaponTrail : MonoBehaviour {

	[SerializeField]
	bool _emit = true;
	
	private GameObject _o;
	private Mesh _trailMesh;

	[SerializeField]
	private float _emitTime;

	//How long the weapon trail will stay
	private float _lifeTime = 0.15f;
	//Material used for the trail
	[SerializeField]
	private Material _material;
	//An array of colors for the gradient
	[SerializeField]
	private Color[] _colors;
	//The sizes of the points along the trail
	[SerializeField]
	private float[] _sizes;

    [SerializeField]
    private bool _autoDestruct = false;

	//Set the Emit variable to start and stop a trail
	public bool Emit {
		set {
			_emit = value;
		}
	}

	[SerializeField]
	public float LifeTime {
		get {
			return _lifeTime;
		}
		set {
			_lifeTime = value;
		}
	}

	//Min distance the weapon must move before a new point is created.
	[SerializeField]
	private float _minVertexDistance = 0.1f;
	//Max distance the weapon can move between points.
	[SerializeField]
	private float _maxVertexDistance = 10f;
	//Max angle between points
	[SerializeField]
	private float _maxAngle = 3f;
	//Minimum movement deltas
	private Vector3 _lastPosition;
	//Array of colors for the gradient
	public Color[] Colors {
		get {
			return _colors;
		}
		set {
			_colors = value;
		}
	}

	//number of points to add in between existing points to smooth the mesh
	[SerializeField]
	private int subdivisions = 4;

	//A list of points. Each has a world space position.
	private List<Point> _points = new List<Point>();
	//A list of smoothed points.
	private List<Point> _smoothedPoints = new List<Point>();

	//Track the last emit state to detect when we stop and start emitting again
	private bool _lastFrameEmit = true;

	void Awake(){
		// At least one child is required, since GetChild(0) is read below.
		if (transform.childCount == 0) if (GHGlobal.ShowDebugLog) Debug.Log ("Error!! Weapon Position Init");

		if (_base == null)
			_base = transform.GetChild(0).childCount > 0? transform.GetChild(0).GetChild(0): transform;
		if (_tip == null)
			_tip = transform.GetChild(0);
	}
	void Start(){
		_lastPosition = transform.position;
		// The mesh is built from world positions, so the trail object has no parent and an
		// identity transform.
		_o = new GameObject("Trail");
		_o.transform.parent = null;
		_o.transform.position = Vector3.zero;
		_o.transform.rotation = Quaternion.identity;
		_o.transform.localScale = Vector3.one;
		_o.AddComponent(typeof(MeshFilter));
		_o.AddComponent(typeof(MeshRenderer));
		_o.GetComponent<Renderer>().material = _material;
		_trailMesh = new Mesh();
		_trailMesh.name = name + "TrailMesh";
		_o.GetComponent<MeshFilter>().mesh = _trailMesh;
	}

	void OnEnable(){
		if (_o) _o.SetActive(true);
	}

	void OnDisable(){
        if (_o) _o.SetActive(false);
	}

	void OnDestroy(){
		if (_o) Destroy(_o);
	}

	[SerializeField]
	private Transform _base;
	[SerializeField]
	private Transform _tip;

	void Update () {
		// An _emitTime of 0 means emit with no limit. A positive value counts down and then stops
		// emission. An exact 0 after subtracting is pushed to -1 so the next frame does not read
		// it as "no limit".
		if (_emit && _emitTime != 0f) {
			_emitTime -= Time.deltaTime;
			if(_emitTime == 0f)
				_emitTime = -1f;
			if(_emitTime < 0f)
				_emit = false;
		}
		
		// With _autoDestruct set, both objects are removed once emission has stopped and every
		// point has expired.
		if(!_emit && _points.Count == 0 && _autoDestruct){
			Destroy(_o);
			Destroy(gameObject);
		}

		// Without a main camera, point creation, expiry and mesh updates are all skipped.
		if (!Camera.main) {
			return;
		}

		float distance = (_lastPosition - transform.position).magnitude;
	
		//If the weapon is emitting and the last emit is greater then the minimum distance move then
		//Create a new trail point
		if (_emit) {
			// Distance is measured from this transform's position when the last point was added,
			// not from the tip.
			if (distance > _minVertexDistance) {
				bool createNewPoint = false;

				//Create a new point if there weren't any existing points
				if(_points.Count < 3){
					createNewPoint = true;
				}

				//Or if the weapon's path has curved > _maxAngle from the recently-added point
				if (_points.Count >= 3){
					// The angle comes from the three most recent stored tips, not the current tip.
					Vector3 direction1 = _points[_points.Count-2].tipPosition - _points[_points.Count-3].tipPosition;
					Vector3 direction2 = _points[_points.Count-1].tipPosition - _points[_points.Count-2].tipPosition;
					float angle = Vector3.Angle(direction1, direction2);
					if(angle > _maxAngle || distance > _maxVertexDistance){
						createNewPoint = true;
					}
				}

				//Then we add the new trail point
				
				if (createNewPoint) {
					Point p = new Point();
					p.basePosition = _base.position;
					p.tipPosition = _tip.position;
					p.timeCreated = Time.time;
					_points.Add(p);
					_lastPosition = transform.position;
					//Then we add its smoothed version
					if (_points.Count == 1) {
						//Here we only have one point so we can't interpolate yet.. just add it, it's temporary.
						_smoothedPoints.Add(p);
					} else if (_points.Count > 1) {
						//Add the subdivisions to the smoothed list, and one extra for the last point.
						//They are temporary until the spline is added, but this allows us to keep our
						//start and end intact.
						for (int i = 0; i < 1+ subdivisions; i++) {
							_smoothedPoints.Add (p);
						}
					}

					//We have enough real points to spline it!
					if (_points.Count >= 4) {
						//Get the Points in position/time space
						Vector3[] ps = new Vector3[4];

						ps[0] = _points[_points.Count-4].tipPosition;
						ps[1] = _points[_points.Count-3].tipPosition;
						ps[2] = _points[_points.Count-2].tipPosition;
						ps[3] = _points[_points.Count-1].tipPosition;
						IEnumerable<Vector3> iePositions = Interpolate.NewCatmullRom(ps, subdivisions, false);

						Vector3[] ps2 = new Vector3[4];
						
						ps2[0] = _points[_points.Count-4].basePosition;
						ps2[1] = _points[_points.Count-3].basePosition;
						ps2[2] = _points[_points.Count-2].basePosition;
						ps2[3] = _points[_points.Count-1].basePosition;
						IEnumerable<Vector3> iePositions2 = Interpolate.NewCatmullRom(ps2, subdivisions, false);
						//Transform to deal with the new points
						List<Vector3> positions = new List<Vector3>(iePositions);
						List<Vector3> positions2 = new List<Vector3>(iePositions2);
						float t1 = _points[_points.Count - 4].timeCreated;
						float t2 = _points[_points.Count - 1].timeCreated;

						//Change the existing _smoothedPoints to have positions on the spline:
						for (int i = 0; i < positions.Count; i++) {
							// Aligns the spline output with the tail of the smoothed list. Indices
							// below 0 are skipped when expiry has left the list shorter than the
							// spline.
							int newPointIndex = (_smoothedPoints.Count - (positions.Count - i));
							if (newPointIndex > -1 && newPointIndex < _smoothedPoints.Count) {
								Point np = new Point();
								np.basePosition = positions2[i];
								np.tipPosition = positions[i];
								// Spreads times from the oldest to the newest of the four points.
								// With t1=1.0, t2=1.3 and 10 positions, i=5 gives 1.15.
								np.timeCreated = Mathf.Lerp (t1, t2, i / (float)positions.Count);
								_smoothedPoints [newPointIndex] = np;
							}
						}
					}
				}
				else
				{
					//Adjust the position of the most recently added smoothed point
					_points[_points.Count - 1].basePosition = _base.position;
					_points[_points.Count - 1].tipPosition = _tip.position;
					_smoothedPoints[_smoothedPoints.Count - 1].basePosition = _base.position;
					_smoothedPoints[_smoothedPoints.Count - 1].tipPosition = _tip.position;
				}
			}else{
					//If we haven't moved enough just update the last added points position
					if(_points.Count > 0){
						_points[_points.Count - 1].basePosition = _base.position;
						_points[_points.Count - 1].tipPosition = _tip.position;
					}
					if(_smoothedPoints.Count > 0){
						_smoothedPoints[_smoothedPoints.Count - 1].basePosition = _base.position;
						_smoothedPoints[_smoothedPoints.Count - 1].tipPosition = _tip.position;
					}
				}
		}

		//If we toggled emit this frame, mark a line break
		if (!_emit && _lastFrameEmit) {
			if(_points.Count > 0) _points[_points.Count - 1].lineBreak = true;
		}
		_lastFrameEmit = _emit;

		//Check through the points and remove any that have outlasted their life.
		List<Point> removeList = new List<Point>();
		foreach (var p in _points) {
			if (Time.time - p.timeCreated > _lifeTime) {
				removeList.Add (p);
			}
		}
		foreach (var p in removeList) {
			_points.Remove (p);
		}
				
		//Then we redo the same for the smoothed points.
		removeList = new List<Point> ();
		foreach (var p in _smoothedPoints) {
			if (Time.time - p.timeCreated > _lifeTime) {
				removeList.Add (p);
			}
		}
		foreach (var p in removeList) {
			_smoothedPoints.Remove (p);
		}
		
		//Trail Mess Creation
		List<Point> smoothList = _smoothedPoints;
		
		// A strip needs at least two points. With fewer, the mesh is cleared.
		if (smoothList.Count > 1) {
			Vector3[] newVertices = new Vector3[smoothList.Count * 2];
			Vector2[] newUV = new Vector2[smoothList.Count * 2];
			int[] newTriangles = new int[(smoothList.Count - 1) * 6];
			Color[] newColors = new Color[smoothList.Count * 2];
			
			for (int i = 0; i < smoothList.Count; i++) {
				Point p = smoothList[i];
				
				//Calculate the position in the color/size arrays of this point
				float t = (Time.time - p.timeCreated) / _lifeTime;
				
				//Color
				Color c = Color.Lerp (Color.white, Color.clear, t);
				if (_colors != null && _colors.Length > 0) {
					// With 3 colors and t=0.25, colorTime is 0.5, so min=0, max=1 and lerp=0.5.
					float colorTime = t * (_colors.Length - 1);
					float min = Mathf.Floor (colorTime);
					float max = Mathf.Clamp (Mathf.Ceil (colorTime), 1, _colors.Length-1);
					float lerp = Mathf.InverseLerp(min, max, colorTime);

					// Keeps both indices inside the array even when t falls outside 0..1.
					if (min >= _colors.Length){
						min = _colors.Length - 1;
					}else if (min < 0){
						min = 0;
					}
					if (max >= _colors.Length){
						max = _colors.Length - 1;
					}else if (max < 0){
						max = 0;
					}

					c = Color.Lerp (_colors [(int)min], _colors [(int)max], lerp);
				}
				
				//Size
				float s = 0f;
				if (_sizes != null && _sizes.Length > 0) {
					float sizeTime = t * (_sizes.Length - 1);
					float min = Mathf.Floor (sizeTime);
					float max = Mathf.Clamp (Mathf.Ceil (sizeTime), 1, _sizes.Length-1);
					float lerp = Mathf.InverseLerp(min, max, sizeTime);
					
					if (min >= _sizes.Length){
						min = _sizes.Length - 1;
					}else if (min < 0){
						min = 0;
					}
					if (max >= _sizes.Length){
						max = _sizes.Length - 1;
					}else if (max < 0){
						max = 0;
					}

					s = Mathf.Lerp (_sizes [(int)min], _sizes [(int)max], lerp);
				}
				
				//Direction from the base to the tip of the point
				Vector3 v = p.tipPosition - p.basePosition;

				//Now we can draw!
				//The size extends both ends along the base-to-tip direction.
				newVertices[i*2+0] = p.basePosition - (v * s * 0.5f);
				newVertices[i*2+1] = p.tipPosition + (v * s * 0.5f);
				
				//Color
				newColors[i*2+0] = c;
				newColors[i*2+1] = c;
				
				//UV
				float u = (float)i / ((float)smoothList.Count);
				newUV[i*2+0] = new Vector2(u, 0);
				newUV[i*2+1] = new Vector2(u, 1);
				
				//Tri
				if (i > 0) {
					// Two triangles per segment join point i-1 to point i.
					newTriangles[(i-1)*6+0] = (i*2)-2;
					newTriangles[(i-1)*6+1] = (i*2)-1;
					newTriangles[(i-1)*6+2] = (i*2);
					
					newTriangles[(i-1)*6+3] = (i*2)+1;
					newTriangles[(i-1)*6+4] = (i*2);
					newTriangles[(i-1)*6+5] = (i*2)-1;
				}
			}
			
			//clear triangles to prevent out of bounds error
			_trailMesh.Clear();
			//Assign to the mesh.
			_trailMesh.vertices = newVertices;
			_trailMesh.colors = newColors;
			_trailMesh.uv = newUV;
			_trailMesh.triangles = newTriangles;
		}else{
			//If there are no valid points, just clear the mesh
			_trailMesh.Clear();
		}
	}

	//We use our own point class so we can store the creation time along with the position
	//We keep a list of points for both the base Points and the smoothed points.
	public class Point {
		public float timeCreated = 0.0f;
		public Vector3 basePosition;
		public Vector3 tipPosition;
		//When an emitter stops emitting a line break is marked.
		public bool lineBreak = false;
	}
}
