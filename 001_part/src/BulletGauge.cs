/*
 * Scales each gauge segment i on x by clamp(v − i, 0, 1). With five segments and v = 2.5, the
 * scales are 1, 1, 0.5, 0, 0.
 */
using UnityEngine;

public class BulletGauge : MonoBehaviour
{
    public GameObject[] gauge;

    public void SetGauge(float v)
    {
        for (int i = 0; i < gauge.Length; i++)
        {
            gauge[i].transform.localScale = new Vector3(Mathf.Min(Mathf.Max(0, v - i), 1), 1, 1);
        }
    }
}
