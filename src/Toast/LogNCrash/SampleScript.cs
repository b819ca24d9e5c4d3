/*
 * Test screen that raises exceptions on purpose and sends messages through LogNCrash at several
 * levels. Unhandled exceptions escape OnGUI. The Handled buttons catch a divide by zero and pass
 * the exception to SendInfo, SendWarn, SendError, SendFatal or SendDebug.
 */
using UnityEngine;
using System.Collections;
using System;
using Toast.LogNCrash;

namespace Toast.LogNCrash
{
	/// <summary>
	/// Sample script.
	/// </summary>
	public class SampleScript : MonoBehaviour
	{

		// Use this for initialization
		void Start ()
		{
		
		}
		// Test Code
		void Function1 ()
		{
			// Function1 to Function4 only deepen the call chain, so the divide-by-zero trace shows
			// four frames.
			Function2 ();
		}
		
		void Function2 ()
		{
			Function3 ();
		}
		
		void Function3 ()
		{
			Function4 ();
		}
		
		void Function4 ()
		{
			int b = 0;
			int[] a = new int[1];
			// a[0] is a valid index, so the division by b = 0 throws DivideByZeroException before
			// the store.
			a [b] = a [0] / b;
		}
		
		IEnumerator PlayDeath ()
		{
			// Sends 20 info messages, waiting 1 ms, and so at least one frame, between them.
			for (int i = 0; i < 20; i ++) {
				LogNCrash.SendInfo ("LogNCrash SendMessage : " + i);
				yield return new WaitForSeconds (0.001f);
			}
		}
		// Update is called once per frame
		void Update ()
		{
	
		}
		
		void OnGUI ()
		{
			// Zero is held in a variable, so the division in each Handled block compiles and
			// throws at run time.
			int iTest = 0;
		
			if (GUI.Button (new Rect (15, 0, 200, 80), "Init")) {
				LogNCrash.Initialize ();
			}
		
			if (GUI.Button (new Rect (15, 85, 200, 80), "DivideByZeroException")) {
				Function1 ();
			}
		
			
			if (GUI.Button (new Rect (15, 170, 200, 80), "NULLPointException")) {
				int[] a = null;
				// Writing through a null array throws NullReferenceException.
				a [0] = 1;
			}
		
			if (GUI.Button (new Rect (250, 85, 200, 80), "AddCustomField")) {
				LogNCrash.AddCustomField ("AddCustomField", "Teltedex");
			}
		
			if (GUI.Button (new Rect (250, 170, 200, 80), "RemoveCustomField")) {
				LogNCrash.RemoveCustomField ("Your Game");
			}
		
			if (GUI.Button (new Rect (250, 0, 200, 80), "SendMessage")) {
				LogNCrash.SendInfo ("LogNCrash SendMessage");
			}
		
			if (GUI.Button (new Rect (15, 260, 150, 40), "Handled Info")) {
				try {
					int[] a = new int[1];
					a [iTest] = a [0] / iTest;
				} catch (Exception e) {
					LogNCrash.SendInfo ("Handled Exception", e);
				}
			}
		
			if (GUI.Button (new Rect (170, 260, 150, 40), "Handled warn")) {
				try {
					int[] a = new int[1];
					a [iTest] = a [0] / iTest;
				} catch (Exception e) {
					LogNCrash.SendWarn ("Handled Exception", e);
				}
			}
		
			if (GUI.Button (new Rect (325, 260, 150, 40), "Handled error")) {
				try {
					int[] a = new int[1];
					a [iTest] = a [0] / iTest;
				} catch (Exception e) {
					LogNCrash.SendError ("Handled Exception", e);
				}
			}
		
			if (GUI.Button (new Rect (65, 305, 150, 40), "Handled fatal")) {
				try {
					int[] a = new int[1];
					a [iTest] = a [0] / iTest;
				} catch (Exception e) {
					LogNCrash.SendFatal ("Handled Exception", e);
				}
			}
		
			if (GUI.Button (new Rect (220, 305, 150, 40), "Handled debug")) {
				try {
					int[] a = new int[1];
					a [iTest] = a [0] / iTest;
				} catch (Exception e) {
					LogNCrash.SendDebug ("Handled Exception", e);
				}
			}
		
			if (GUI.Button (new Rect (65, 350, 150, 40), "IndexOut")) {
				int[] a = new int[1];
				// Index 1 is past the end of a one-element array, so this throws
				// IndexOutOfRangeException.
				a [1] = 5;
			}
		
			if (GUI.Button (new Rect (220, 350, 150, 40), "FormatException")) {
				// int.Parse throws FormatException on non-numeric text.
				int i = int.Parse ("abc");
			}
		}
	}
}
