/*
 * Forwards Unity's OnGUI each frame to the Reporter component on the same object, fetched once in
 * Awake.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using Object = UnityEngine.Object;


public class ReporterGUI : MonoBehaviour{
	private Reporter reporter;

	void Awake(){
		reporter = gameObject.GetComponent<Reporter>();
	}

	void OnGUI(){
		reporter.OnGUIDraw();
	}
}
