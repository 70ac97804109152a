using UnityEngine;
using System.Collections;

[System.Serializable]
public class BR_Bot : MonoBehaviour
{
	//Disparos que aguanta
	public int vida;

	//Recibir un disparo
	public virtual void Hit()
	{
		vida--;
		// The check is for exactly zero, so one bot adds one kill. A bot starting at 0 never dies.
		if (vida == 0) {
			BR_Control.killed++;
			Object.Destroy(gameObject);
		}
	}
}
