using UnityEngine;

// Performs a raycast on touch down and sends OnMouseDown to the object hit.
public class OnTouchDown : MonoBehaviour {
    
    void Start () {
	}
	
	
	void Update () {
        // Reset raycast hit info value.
        RaycastHit hit = new RaycastHit();
        
        // Only touches that begin this frame count. Physics.Raycast hits 3D colliders only, and
        // SendMessage logs an error if nothing handles OnMouseDown.
        for (int i = 0; i < Input.touchCount; ++i)
            if (Input.GetTouch(i).phase.Equals(TouchPhase.Began))
            {
            // Construct a ray from the current touch coordinates
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.GetTouch(i).position), out hit))
                {
                    // Send a message to the object that's hit by the ray.
                    hit.transform.gameObject.SendMessage("OnMouseDown");
                }
            }
                
    }
}
