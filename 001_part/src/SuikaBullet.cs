/*
 * Projectile that damages any EnemyBase it hits, crediting the Player it carries. It removes
 * itself after a fixed time and leaves an end effect where it was.
 */
using UnityEngine;

public class SuikaBullet : MonoBehaviour
{
    public Player player;
    public int damage = 45;
    double eTime;

    public GameObject EndEffect;

    private void Update()
    {
        // Counts 60 per scaled second, so 300 is about five seconds.
        eTime += Time.timeScale * Time.deltaTime * 60;

        if(eTime > 300)
        {
            Destroy(gameObject);

            // Destroy is deferred to the end of the frame, so the position read here is still
            // valid.
            Instantiate(EndEffect, transform.position, transform.rotation);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
            EnemyBase enemy;
            enemy = collision.gameObject.GetComponent<EnemyBase>();

            if (enemy != null)
            {
                enemy.AddDamage(player, damage);
            }
    }
}
