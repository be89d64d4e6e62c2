/*
 * Hp, score and kill count for anything that can be damaged by enemies; gamemanager uses it for
 * both the player and the house. Update shows the values in whichever UI elements are set. At zero
 * hp it destroys otherParts, and it destroys itself if dieDestory is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    int killMonsterCount;
    int point;
    public int hp;
    public int maxhp = 100;

    public Text pointText, hpText;
    public GameObject hpBar;

    public bool dieDestory;

    public GameObject[] otherParts;

    void Start()
    {
        // hp set in the inspector is replaced by maxhp here.
        ReSet();
    }

    private void Update()
    {
        if(pointText != null)
        {
            pointText.text = "Point : " + point;
        }

        if (hpText != null)
        {
            hpText.text = hp + "/" + maxhp;
        }

        if(hpBar != null)
        {
            hpBar.transform.localScale = new Vector3((float)hp / maxhp, 1, 1);
        }

        // This runs on every frame that hp stays at zero.
        if(hp <= 0)
        {
            foreach (var part in otherParts)
            {
                Destroy(part);
            }
        }

        if(dieDestory)
        {
            if(hp <= 0)
            {
                Destroy(gameObject);
            }
        }
    }

    public void ReSet()
    {
        point = 0;
        hp = maxhp;
    }

    public int GetKillmonsterCount()
    {
        return killMonsterCount;
    }

    public int GetPoint()
    {
        return point;
    }

    public int GetHp()
    {
        return hp;
    }

    /// <summary>
    /// Each call counts as one kill, whatever the value of p.
    /// </summary>
    public void AddPoint(int p)
    {
        point += p;
        killMonsterCount++;
    }

    public void AddDamage(int damage)
    {
        // Negative damage heals but stays capped at maxhp.
        hp = Mathf.Min(Mathf.Max(0, hp - damage), maxhp);
    }
}
