/*
 * Fires a bullet toward the mouse on left click, knocks the player back, and runs a cooldown shown
 * on a slider; PauseMenu also toggles CanShoot.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class Shoot : MonoBehaviour
{
    Rigidbody2D rb;
    Vector3 mousePos;
    public GameObject Bullet;
    public float Velocity = 10f;
    public float ShootInterval;
    [HideInInspector]
    public bool CanShoot = true;
    public Slider Slider;
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
         mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if(CanShoot == true)
        {
            
            // Each frame the slider closes a fraction 4×deltaTime of its gap to 1, about 7% at 60
            // fps, and only while shooting is allowed.
            Slider.value = Mathf.Lerp(Slider.value, 1, 4 * Time.deltaTime);
            if (Input.GetMouseButtonDown(0))
            {
                var weapon = GameObject.Find("Weapon");
                weapon.GetComponent<Animator>().SetTrigger("Shoot");
                // StartCoroutine runs ShootWait up to its first yield at once, so the slider
                // resets and CanShoot turns off before the bullet spawns.
                StartCoroutine(ShootWait());
                var bullet = Instantiate(Bullet, new Vector2(transform.GetChild(0).position.x, transform.GetChild(0).position.y + 0.1f), Quaternion.identity);
                Vector3 difference = mousePos - bullet.transform.position;
                float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
                bullet.transform.rotation = Quaternion.AngleAxis(rotationZ, Vector3.forward);
                bullet.GetComponent<Rigidbody2D>().AddForce(bullet.transform.right * Velocity);
                // Zeroing the velocity first makes the recoil push the same on every shot.
                rb.velocity = Vector2.zero;
                rb.AddForce(-bullet.transform.right * 500f);
            }
        }

    }

    IEnumerator ShootWait()
    {
        Slider.value = 0;
        CanShoot = false;
        yield return new WaitForSeconds(ShootInterval);
        CanShoot = !FindObjectOfType<PauseMenu>().Menu.activeSelf;
    }
}
