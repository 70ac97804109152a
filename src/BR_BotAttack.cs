using UnityEngine;
using System.Collections;

[System.Serializable]
public class BR_BotAttack : BR_Bot
{
	//Segundos entre ataques
	public float intervalo;

	private float tiempo;

	//Quitar salud mientras vive
	public virtual void Update()
	{
		tiempo += Time.deltaTime;
		if (tiempo >= intervalo) {
			// Subtracting keeps the remainder, so the attacks stay every intervalo seconds without
			// drift.
			tiempo -= intervalo;
			Salud.nSalud--;
		}
	}
}
