/*
 * An empty MonoBehaviour with an explicit constructor and no behavior.
 */
using UnityEngine;

public class TestSpawnMonster : MonoBehaviour
{
    public TestSpawnMonster()
    {
    }
}
