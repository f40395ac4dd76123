/*
 * Each frame places the weapon armLength from the shoulder toward the Hook's grapple point and
 * turns it to face away from its parent.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public Transform shoulder;
    public float armLength = 1;
    void Update()
    {
        var grapplePoint = FindObjectOfType<Hook>().GrapplePoint;

        Vector3 difference = transform.parent.position - transform.position;
        float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(rotationZ, Vector3.forward);
        // Multiplying by (0,0,-1,0) adds a half turn about z.
        transform.rotation *= new Quaternion(0, 0, -1, 0);
        Vector3 grappleOffset = grapplePoint - shoulder.position;
        grappleOffset.z = 0;

        transform.position = shoulder.position + armLength * grappleOffset.normalized;

        // Quaternion z is the sine of half the angle, so a value past ±0.7 means a turn past about
        // 89 degrees, and the sprite flips.
        if (transform.rotation.z > 0.7 || transform.rotation.z < -0.7)
        {
            GetComponent<SpriteRenderer>().flipY = true;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipY = false;
        }


    }
}
