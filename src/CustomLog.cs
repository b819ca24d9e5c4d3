/*
 * Holds a static SendWebLog method that does nothing with its string.
 */
using UnityEngine;

public class CustomLog : MonoBehaviour
{
    public static void SendWebLog(string log)
    {
    }    
}
