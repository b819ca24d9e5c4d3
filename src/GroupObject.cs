using UnityEngine;
using Server;

/// <summary>
/// Holds a list of objects. Enter adds to that list.
/// </summary>
public class GroupObject : MonoBehaviour {

    // Game Object Group Container;
    public BetterList<Object> m_GroupObject = new BetterList<Object>();

    // Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// Adds without checking for duplicates, so the same object can be entered more than once.
    /// </summary>
    public void Enter( Object p_Object )
    {
        Attach( p_Object );
    }

    public void Leave( Object p_Object )
    {
    }

    public bool Empty()
    {
        // True when the list holds no objects.
        return m_GroupObject.size < 1;
    }

    // Attach to the Group
    //
    void Attach( Object p_Object )
    {
        m_GroupObject.Add( p_Object  );
    }

    // Detach from the Group
    //
    void Dettach( Object p_Object )
    {
        m_GroupObject.Remove( p_Object  );
    }
}
