/*
 * Spins character about its own up axis while the left mouse button is held after clicking an
 * object named characterHitBox.
 */
using UnityEngine;

public class CharacterCustomizationRotate : MonoBehaviour
{
    public GameObject character;
    public float rotateSpeed = 50f;
    
    bool rotating;
    float distance;
    Vector3 oldMousePos;

    void Start()
    {
        
    }
    
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.transform.name == "characterHitBox")
                {
                    rotating = true;
                    oldMousePos = Input.mousePosition;
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            rotating = false;
        }
        
        if (rotating)
        {
            // Uses horizontal pixel movement since the last frame times rotateSpeed as degrees;
            // dragging left gives a positive angle.
            character.transform.RotateAround(character.transform.position, character.transform.up,(oldMousePos.x - Input.mousePosition.x) * rotateSpeed);
            oldMousePos = Input.mousePosition;
        }
    }
}
