/*
 * Base enemy. Keeps hp between 0 and maxhp, scales its hp bar each frame, and on death gives
 * haspoint to the damaging Player and destroys itself. Subclasses override the virtual hooks.
 */
using UnityEngine;

public class EnemyBase : MonoBehaviour
{
    public int maxhp = 50;
    protected Rigidbody rig;
    public Player house;
    public Player player;

    public int haspoint = 5;

    public int hp;
    public GameObject hpbar;

    protected virtual void Start()
    {
        rig = GetComponent<Rigidbody>();
        hp = maxhp;
    }

    protected virtual void Update()
    {
        hpbar.transform.localScale = new Vector3((float)hp / maxhp, 1, 1);
    }

    public virtual void AddDamage(Player pointer, int damage)
    {
        // Negative damage heals, but never above maxhp.
        hp = Mathf.Min(Mathf.Max(0, hp - damage), maxhp);
        if (hp == 0)
        {
            pointer.AddPoint(haspoint);

            Destroy(gameObject);
        }
    }

    public virtual void attackzone(Collider collision)
    {
    }
}
