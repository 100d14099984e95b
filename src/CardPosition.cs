/*
 * Holds a per-slot flag, isValidMove, that starts true.
 */
using UnityEngine;

public class CardPosition : MonoBehaviour {

    public bool isValidMove = true;

	void Start () {
		
	}
	
}
