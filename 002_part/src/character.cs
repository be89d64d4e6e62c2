/*
 * Plays four animation clips once, in a fixed order, on the object's Animation component when it
 * starts, spacing them four seconds apart, then stops.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class character : MonoBehaviour
{
	public virtual IEnumerator Start()
	{
		GetComponent<Animation>().Play("orcattack");
		// Play switches to the new clip at once, so this wait is what lets each clip run four
		// seconds before the next one replaces it.
		yield return new WaitForSeconds(4f);
		GetComponent<Animation>().Play("orcwalk");
		yield return new WaitForSeconds(4f);
		GetComponent<Animation>().Play("orcdamage");
		yield return new WaitForSeconds(4f);
		GetComponent<Animation>().Play("orcdie");
		yield return new WaitForSeconds(4f);
	}

	public virtual void Main()
	{
	}
}
