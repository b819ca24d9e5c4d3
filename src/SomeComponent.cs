/*
 * Exposes the serialized _someValue through a property whose setter returns early when the value
 * has not changed.
 */
using UnityEngine
;

public class SomeComponent : MonoBehaviour
{    
    [SerializeField]
    private int _someValue;
    
    public int SomeValue
    {
        get { return _someValue; }
        set 
        {    
            // Avoid unnecessary recalculations.
            if(_someValue == value)
                return;
                
            _someValue = value;
        }
    }
}
