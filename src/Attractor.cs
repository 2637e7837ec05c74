/*
 * Each physics step while GravityActive is true, pulls the player prefab's rigidbody toward this
 * object with an inverse-square force. The target is looked up in OnEnable, so gameManager and its
 * playerPrefab must be set before the component is enabled.
 */
using UnityEngine;
using Second.Poo;



public class Attractor : MonoBehaviour {

   [SerializeField] private Rigidbody ThisRigidbody;
   [SerializeField] private GameManager gameManager;
   public bool GravityActive = true;
   private Rigidbody attracted;

    private void OnEnable()
    {
        attracted = gameManager.playerPrefab.GetComponent<Rigidbody>();
    }

   void FixedUpdate ()
   {
        if (GravityActive)
        {
            Attract(attracted);
        }
      
   }
    
    void Attract(Rigidbody rigidbodyToAttract)
    {
        Vector3 direction = ThisRigidbody.position - rigidbodyToAttract.position;
        float distance = direction.magnitude;  

        

        // Force is 0.1 times both masses divided by the squared distance: masses 10 and 1 at
        // distance 2 give 0.1 × 10 / 4 = 0.25.
        float forceMagnitude = 0.1f * (ThisRigidbody.mass * rigidbodyToAttract.mass) / (distance * distance);
        Vector3 force = direction.normalized * forceMagnitude;

        rigidbodyToAttract.AddForce(force);




    }



}
