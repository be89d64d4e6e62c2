/*
 * Enemy run by a state machine. Each state is a method that does one frame of work and returns the
 * next state. Update runs the current state, and SetAction resets the per-state frame counter and
 * animation clock whenever the state changes. Taking damage moves it to the damage or die state,
 * and a Player inside the attack zone turns walking into attacking.
 */
using UnityEngine;

public class MonsterBase : EnemyBase
{
    /// <summary>
    /// Because the delegate returns its own type, a state can name its successor, or return itself
    /// to stay.
    /// </summary>
    delegate Action Action();

    Action action;
    int frameCount;
    float p_animationTime;
    bool attack;
    public Animation monsterAnimation;

    public AudioClip hitSound, damageSound, dieSound;

    Player pointer;

    public AudioSource audioSouce;

    public int damage = 25;

    protected override void Start()
    {
        base.Start();
        action = actionWalk;

        monsterAnimation.Play("orcwalk");
    }

    protected override void Update()
    {
        base.Update();

        frameCount++;
        // SetAction zeroes frameCount on a switch, and the increment above runs before the state,
        // so every state sees frameCount == 1 on its first frame.
        SetAction(action());
    }

    void SetAction(Action next)
    {
        if (next != action)
        {
            action = next;
            frameCount = 0;
            p_animationTime = 0;
        }
    }

    public override void AddDamage(Player pointer, int damage)
    {
        hp = Mathf.Min(Mathf.Max(0, hp - damage), maxhp);
        // The last Player to deal damage is the one the die state credits with points.
        this.pointer = pointer;

        if (hp == 0)
        {
            SetAction(actionDie);
        }
        else
        {
            audioSouce.PlayOneShot(damageSound);
            SetAction(actionDamage);
        }
    }

    public override void attackzone(Collider collision)
    {
        Player p = collision.gameObject.GetComponent<Player>();

        if (p != null)
        {
            if (action == actionWalk)
            {
                SetAction(actionAttack);
            }

            // The attack state sets this flag only on its first frame, so each attack deals damage
            // once, the first time a Player is in the zone.
            if (attack)
            {
                attack = false;
                p.AddDamage(damage);
                audioSouce.PlayOneShot(hitSound);
            }
        }
    }

    Action actionWalk()
    {
        move();

        monsterAnimation.Play("orcwalk");

        return actionWalk;
    }

    Action actionAttack()
    {
        if (frameCount == 1)
        {
            attack = true;
        }

        // The old clock value is read before the assignment stores the clip's current time. The
        // state ends when time goes backwards, for example from 0.9 to 0.05 when the clip wraps.
        if (p_animationTime > (p_animationTime = monsterAnimation["orcattack"].time))
        {
            return actionWalk;
        }

        monsterAnimation.Play("orcattack");
        return actionAttack;
    }

    Action actionDamage()
    {
        if (p_animationTime > (p_animationTime = monsterAnimation["orcdamage"].time))
        {
            return actionWalk;
        }
        monsterAnimation.Play("orcdamage");
        return actionDamage;
    }

    Action actionDie()
    {
        if (frameCount == 1)
        {
            audioSouce.PlayOneShot(dieSound);
        }
        if (p_animationTime > (p_animationTime = monsterAnimation["orcdie"].time))
        {
            // Points and destruction wait until the death clip finishes, not the moment hp hits
            // zero.
            pointer.AddPoint(haspoint);

            Destroy(gameObject);
        }

        monsterAnimation.Play("orcdie");
        return actionDie;
    }

    /// <summary>
    /// Does nothing here; subclasses supply the walk movement.
    /// </summary>
    protected virtual void move()
    {

    }
}
