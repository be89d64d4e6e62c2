/*
 * Turret that locks onto the first enemy to enter its trigger, turns to face it and fires bullets
 * at it. It also drains one hp per second from its assigned Player, so that Player's hp acts as
 * the turret's lifetime.
 */
using UnityEngine;

public class Battery : MonoBehaviour
{
    public GameObject bullet;
    public float pace = 0.5f;
    float timeElapsed;
    float charge;
    EnemyBase target;
    public Player player;

    private void Update()
    {
        timeElapsed += Time.deltaTime * Time.timeScale;

        // Subtracting 1 keeps the leftover fraction, so a one-point drain happens every full
        // second of accumulated time even when frames are uneven.
        if(timeElapsed > 1.0f)
        {
            player.AddDamage(1);
            timeElapsed--;
        }

        if (target != null)
        {
            transform.LookAt(target.transform);

            // Clearing the target does not stop the firing step below, so one last bullet can
            // still leave on this frame. A destroyed enemy also compares equal to null, which ends
            // tracking on the next frame.
            if(target.hp <= 0)
            {
                target = null;
            }

            charge += Time.deltaTime * Time.timeScale;
            if (charge > pace)
            {
                // Resetting to 0 drops any overshoot, so shots come at least pace seconds apart.
                charge = 0;
                GameObject b = Instantiate(bullet, transform.position, transform.rotation);
                b.GetComponent<SuikaBullet>().player = player;
                b.GetComponent<Rigidbody>().AddForce(transform.forward * 45);
                b.GetComponent<SuikaBullet>().damage = 5;
            }
        }
    }

    /// <summary>
    /// Only an empty slot accepts a new target, so the turret keeps the same enemy until it dies or
    /// is destroyed.
    /// </summary>
    private void OnTriggerStay(Collider collision)
    {
        if(target == null)
        {
            if (collision.gameObject.GetComponent<EnemyBase>())
            {
                target = collision.gameObject.GetComponent<EnemyBase>();
            }
        }
    }
}
