/*
 * Fires a bullet while the left mouse button is held. Each shot needs more than one charge in the
 * gauge and an expired cooldown. The gauge refills at charge per scaled second up to 5, and each
 * shot costs 1 and restarts the cooldown at pace.
 */
using UnityEngine;

public class weapon : MonoBehaviour
{
    public Player player;
    public GameObject bullet;
    public float pace = 20;
    float count;
    public float charge = 2;
    float gauge;
    public BulletGauge bulletGauge;
    public GameObject bulletParent;

    void Update()
    {
        count -= Time.deltaTime * Time.timeScale;
        gauge = Mathf.Min(5, gauge + Time.deltaTime * Time.timeScale * charge);

        // The gauge must exceed 1, so exactly 1.0 cannot fire.
        if (gauge > 1)
        {
            if (count < 0)
            {
                if (Input.GetMouseButton(0))
                {
                    count = pace;
                    gauge -= 1;
                    var b = Instantiate(bullet, transform.position, transform.rotation);
                    b.GetComponent<SuikaBullet>().player = player;

                    b.GetComponent<Rigidbody>().AddForce(transform.forward * 20);

                    b.transform.parent = bulletParent.transform;
                }
            }
        }

        // The gauge display updates every frame, whether or not a shot fired.
        bulletGauge.SetGauge(gauge);
    }
}
