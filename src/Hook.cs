using UnityEngine;

public class Hook : MonoBehaviour
{
    [HideInInspector]
    public bool CanClick = true;
    [HideInInspector]
    public Vector3 GrapplePoint;
    bool hooked;
    Rigidbody2D rb;
    LineRenderer rope;
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        rope = GetComponent<LineRenderer>();
    }

    void Update()
    {
        // A right click hooks on at the cursor, and the next one lets go.
        if (CanClick == true && Input.GetMouseButtonDown(1))
        {
            hooked = !hooked;
            if (hooked)
            {
                GrapplePoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                GrapplePoint.z = 0;
            }
        }

        // While hooked, the rope runs to the grapple point and pulls the player toward it.
        rope.enabled = hooked;
        if (hooked)
        {
            rope.SetPosition(0, transform.position);
            rope.SetPosition(1, GrapplePoint);
            rb.AddForce((GrapplePoint - transform.position).normalized * 30f);
        }
    }
}
