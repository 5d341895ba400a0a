/*
 * Moves this object by an offset after a 1000-unit raycast along it. A hit on layer 10 or 12
 * farther than 4 units moves it by twice the offset, and a nearer one does not move it. Any other
 * hit, or a miss, moves it once.
 */
using UnityEngine;

public class CameraCollider : MonoBehaviour {
    public bool colliding;
    public Vector3 lastpos;
    public void Move(Vector3 pos) {
       
        Ray ray = new Ray();
        ray.origin = transform.position;
        ray.direction = pos;
        Debug.DrawRay(ray.origin, ray.direction);
        RaycastHit hit;
        if (Physics.Raycast(ray,out hit,1000f)){
            if (hit.transform.gameObject.layer == 12 || hit.transform.gameObject.layer == 10)
            {
                if (hit.distance > 4)
                {
                    transform.position += pos;
                    transform.position += pos;

                }
            }
            else
            {
                transform.position += pos;
            }
        }
        else
        {
            transform.position += pos;
        }
    }
    
    
}
