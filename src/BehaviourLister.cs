/*
 * Caches, per exact runtime type, the list of Behaviours found by a scene-wide FindObjectsOfType
 * scan.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BehaviourLister : UnityEngine.Object
{

    #region Members

    private Dictionary<Type, List<Behaviour>> sets = new Dictionary<Type, List<Behaviour>>();

    #endregion Members

    #region Methods

    public List<Behaviour> GetBehavioursOfType(Type paramType)
    {
        // Once a type has an entry, its stored list is returned without rescanning.
        if (sets.ContainsKey(paramType))
            return sets[paramType];

        UpdateListOfType(paramType);
        // No match leaves no entry, so the result is null and the next call scans again.
        if (!sets.ContainsKey(paramType))
            return null;

        return sets[paramType];
    }

    private void UpdateListOfType(Type paramType)
    {
        if (sets.ContainsKey(paramType))
            sets.Remove(paramType);

        Behaviour[] objs = (FindObjectsOfType(typeof(Behaviour)) as Behaviour[]);
        foreach (Behaviour obj in objs)
        {
            if (obj == null)
                Debug.Log("BULLLO ");
            // Exact type comparison, so subclasses of paramType are not collected.
            if (paramType != obj.GetType()) continue;
            if (!sets.ContainsKey(obj.GetType()))
                sets[obj.GetType()] = new List<Behaviour>();
            sets[obj.GetType()].Add(obj);
        }
    }

    #endregion Methods

}
