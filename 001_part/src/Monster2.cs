/*
 * During the walk state, moves toward either the player or the house, whichever its distance rule
 * picks.
 */
using UnityEngine;

public class Monster2 : MonsterBase
{
    public float speed = 5f;

    protected override void move()
    {
        float p_dis, h_dis;
        p_dis = Vector3.Distance(transform.position, player.transform.position);
        h_dis = Vector3.Distance(transform.position, house.transform.position);

        Player p;
        // It targets the player only while it is more than 25 units from the house and less than
        // 10 from the player. In every other case it heads for the house.
        if (h_dis > 25 && p_dis < 10)
        {
            p = player;
        }
        else
        {
            p = house;
        }

        transform.LookAt(p.transform);
        transform.Translate(0, 0, Time.deltaTime * Time.timeScale * speed);
    }
}
