/*
 * Burst effect. It spawns Num children with random pushes and deactivates itself after three
 * scaled seconds.
 */
using UnityEngine;

public class SuikaEffect : MonoBehaviour
{
    public GameObject QSuika;
    public int Num = 3;
    float ETime;

    void Start()
    {
        for (int i = 0; i < Num; i++)
        {
            var Q = Instantiate(QSuika, transform);
            // Steps of 120° spread three children evenly; with a larger Num the angles repeat past
            // 360.
            Q.transform.Rotate(0, i * 120, 0);

            float f = 500;
            Q.GetComponent<Rigidbody>().AddForce(Random.Range(-f, f), Random.Range(-f, f), Random.Range(-f, f));
        }
    }

    void Update()
    {
        ETime += Time.timeScale * Time.deltaTime;
        if (ETime > 3)
        {
            this.gameObject.SetActive(false);
        }
    }
}
