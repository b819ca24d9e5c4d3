/*
 * Spawns a laser link effect under this object at startup and, one frame later, connects its
 * Laserbeam from the scene object named LaserPosition to this object's transform.
 */
using UnityEngine;
using System.Collections;

public class LaserRoot : MonoBehaviour
{
	public GameObject LaserLinkEffect;
	public GameObject laserPosition;
	
	void Awake()
	{
		CreateLaserLink(LaserLinkEffect, this.transform, Quaternion.identity);
	}
	
	public void CreateLaserLink( GameObject _obj , Transform _transform , Quaternion _rot)
	{
		GameObject obj = (GameObject)TG.Instantiate(_obj, _transform.position, _rot);
		// Scale starts at zero, so the effect stays invisible until Laserbeam.Init gives it a
		// size.
		obj.transform.localScale = Vector3.zero;
		obj.transform.parent = this.transform;
		
		// If no object named LaserPosition exists, laserPosition keeps whatever was assigned in
		// the inspector.
		if(GameObject.Find("LaserPosition") != null)
		{
			laserPosition = GameObject.Find("LaserPosition");
		}
		
		StartCoroutine(CreateLaserLinkCo(obj, _obj, _transform, _rot));
	}
	
	public IEnumerator CreateLaserLinkCo(GameObject obj ,GameObject _obj , Transform _transform , Quaternion _rot)
	{
		yield return null;
		
		Laserbeam beam = obj.GetComponent<Laserbeam>();
		beam.SetStartTransform(laserPosition);
		beam.SetEndTransform(this.transform);
		beam.SetLaserPrefab(this);
		beam.Init();
	}
}
