/*
 * Dropped-item subtype with empty Start and Update methods.
 */
using UnityEngine;

public class DropedAirShoes : DropedItem {

    void Start()
    {
    
    }
    void Update()
    {
    
    }    
}
