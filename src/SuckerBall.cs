/*
 * Each physics step, moves this object back to the centre of field's bounding box whenever it is
 * outside that box.
 */
using UnityEngine;
using System;



public class SuckerBall : MonoBehaviour
{
    [SerializeField] private Collider field;

   private void FixedUpdate()
    { 
        if(field.bounds.Contains(transform.position) == false)
        {
            transform.position = field.bounds.center;
        }
    }


}
