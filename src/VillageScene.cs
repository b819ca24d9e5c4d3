using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Village scene
/// Guild MainScene
/// </summary>
public class VillageScene : MonoBehaviour 
{
	
}
