/*
 * Places a Battery turret on a right click when the gauge is full. A ray goes from the mouse up to
 * 15 units, and the turret spawns where it hits, linked to the player. The gauge then empties and
 * refills at charge per scaled second; with 0.001 that is 1000 seconds.
 */
using UnityEngine;

public class weapon_battery : MonoBehaviour
{
    public GameObject gun;
    public float charge = 0.001f;
    float gauge = 1;
    public GameObject batteryBulletParent;
    public BulletGauge bulletGauge;
    public Player player;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The gauge starts at 1, so the first placement is available at once.
        gauge = Mathf.Min(1, gauge + Time.deltaTime * Time.timeScale * charge);

        if(gauge >= 1 && Input.GetMouseButtonDown(1))
        {
            RaycastHit hit = new RaycastHit();

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // A ray that hits nothing leaves the gauge full.
            if (Physics.Raycast(ray, out hit, 15))
            {
                gauge = 0;

                var b = Instantiate(gun, hit.point, transform.rotation);
                b.GetComponent<Battery>().player = player;
                // Resets the rotation so the turret stands level whatever this object's facing.
                b.transform.eulerAngles = new Vector3(0, 0, 0);
            }
        }

        bulletGauge.SetGauge(gauge);
    }
}
