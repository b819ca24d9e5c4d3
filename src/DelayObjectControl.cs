/*
 * Hides or destroys its GameObject when it wakes, either at once or after delay seconds of scaled
 * time. A type of None does nothing.
 */
using System.Collections;

using UnityEngine;

public class DelayObjectControl : MonoBehaviour
{
  public enum Type
  {
    None,
    Disable,
    Destroy
  }

  public float delay;
  public Type  type;

  private void Awake()
  {
    if(type == Type.None)
      return;

    if(delay == 0f)
      Do();
    else
      StartCoroutine(DelayDo());
  }

  private IEnumerator DelayDo()
  {
    yield return new WaitForSeconds(delay);

    Do();
  }

  private void Do()
  {
    switch(type)
    {
      case Type.Disable : gameObject.SetActive(false); break;
      case Type.Destroy : Destroy(gameObject); break;
      default           : Debug.LogError(string.Format("Invalid Tyep : {0}", type)); break;
    }
  }
}
