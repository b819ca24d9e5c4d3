/*
 * Stretches this object between two transforms. LaserRoot supplies both ends through the setters,
 * Init builds the link once, and from then on Update rebuilds it every frame so the beam follows
 * moving ends.
 */
using UnityEngine;

public class Laserbeam : MonoBehaviour
{
	public Transform startTransform;
	public Transform endTransform;
	private bool isStart = false;
	private LaserRoot laserRoot;
	
	private Vector3 zZeroPos = new Vector3(1, 1, 0);
	private Vector3 linkScale = new Vector3();
	private Vector3 linkStart = new Vector3();
	private Vector3 linkEnd = new Vector3();
	private Vector3 lineTargetDir = new Vector3();
	
	private float linkDistance;
	
	public void SetStartTransform(GameObject _gameObject)
	{
		startTransform = _gameObject.transform;
	}
	
	public void SetEndTransform(Transform _transform)
	{
		endTransform = _transform;
	}
	
	public void SetLaserPrefab(LaserRoot _laserRoot)
	{
		laserRoot = _laserRoot;
	}
	
	/// Init
	public void Init()
	{
		if(startTransform != null)
		{
			MakeLaserLink();
		}
	}
	
	
	/// laser Link
	void MakeLaserLink()
	{
		// The start is re-read from the root's laserPosition on every rebuild, which replaces
		// whatever SetStartTransform stored.
		startTransform = laserRoot.laserPosition.transform;
		linkStart = startTransform.position;
		linkEnd = endTransform.position;				
		isStart = true;
		
		lineTargetDir = linkEnd - linkStart;
		transform.forward = lineTargetDir;
		
		linkScale = zZeroPos;				
		linkDistance = Vector3.Distance(linkStart, linkEnd);
		
		if(linkDistance != 0)
		{
			// Length along z is a tenth of the distance, so ends 25 units apart give z = 2.5; at
			// zero distance z stays 0 from zZeroPos.
			linkScale.z = linkDistance * 0.1f;			
		}
		
		transform.localScale = linkScale;
	}
	
	
	/// Line Accodring to Start Character
	void Update()
	{
		if(isStart == true && startTransform != null && endTransform != null)
		{
			MakeLaserLink();
		}
	}
}
