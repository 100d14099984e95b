/*
 * Slides the deck object toward an assigned destination each frame with z fixed at -10, using a
 * fixed step per frame rather than per second. The destination comes either from AdjustPosition,
 * which picks from Destinations by Match2.currentPlayersTurn, or from SetTarget with any object.
 * SetTarget makes the first move faster than later ones.
 */
using UnityEngine;

public class DeckMover : MonoBehaviour {

    public static DeckMover script;
    /// <summary>
    /// Index 0 is for Match and indices 1 to 4 are for Player1 to Player4.
    /// </summary>
    public GameObject[] Destinations;

    GameObject decksAssignedPosition;

    /// <summary>
    /// Measured in units per frame and not scaled by deltaTime, so the actual speed varies with
    /// frame rate.
    /// </summary>
    private float moveSpeed = 0.3f;
    private bool firstMove = true;

    // Use this for initialization
    void Start () {
        script = this;
    }
	
	// Update is called once per frame
	void Update () {

        if (decksAssignedPosition != null)
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(decksAssignedPosition.transform.position.x, decksAssignedPosition.transform.position.y, -10), moveSpeed);
            // Turns 3.5 degrees per frame.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, decksAssignedPosition.transform.rotation, 3.5f);
        }
    }

    public void AdjustPosition()
    {
        // AdjustPosition leaves moveSpeed as it is.
        switch (Match2.currentPlayersTurn)
        {
            case Match.Actor.Player1:
                decksAssignedPosition = Destinations[1];
                break;
            case Match.Actor.Player2:
                decksAssignedPosition = Destinations[2];
                break;
            case Match.Actor.Player3:
                decksAssignedPosition = Destinations[3];
                break;
            case Match.Actor.Player4:
                decksAssignedPosition = Destinations[4];
                break;
            case Match.Actor.Match:
                decksAssignedPosition = Destinations[0];
                break;
        }
    }

    public void SetTarget(GameObject obj)
    {
        // Only the first call uses 0.3; every later call drops to 0.13 and stays there.
        if (firstMove)
        {
            firstMove = false;
            moveSpeed = 0.3f;
        }
        else
            moveSpeed = 0.13f;
        decksAssignedPosition = obj;
    }
}
