/*
 * Walks straight toward the house at speed units per second of scaled time while in the walk
 * state.
 */
using UnityEngine;

public class Monster1 : MonsterBase
{
    public float speed = 0.04f;

    protected override void move()
    {
        transform.LookAt(house.transform);
        transform.Translate(0, 0, Time.deltaTime * Time.timeScale * speed);
    }
}
