/*
 * Serializable pairing of one parent bundle name with its child bundle names; the two-argument
 * constructor keeps the caller's list reference.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BundleGroup {

    public string parentBundleName = null;

    public List<string> childBundleName = new List<string>();

    public BundleGroup()
    {

    }

    public BundleGroup( string _parentBundleName, List<string> _childBundleName)
    {
        parentBundleName = _parentBundleName;
        childBundleName = _childBundleName;
    }
}
