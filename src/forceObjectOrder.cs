/*
 * Sets this object's position among its siblings to index on Awake, also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class forceObjectOrder : MonoBehaviour
{
    public int index;
    
    void Awake()
    {
       transform.SetSiblingIndex(index);
        
    }
}
