/*
 * Passes every frame of trigger contact to its enemy's attackzone hook.
 */
using UnityEngine;

public class attackzone : MonoBehaviour
{
    public EnemyBase enemy;

    private void OnTriggerStay(Collider collision)
    {
        enemy.attackzone(collision);
    }
}
