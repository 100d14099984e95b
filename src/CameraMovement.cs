/*
 * Glides the camera toward a chosen anchor object each frame. It moves in x and y with z held at
 * -1000 and turns toward the anchor's rotation. Other code calls SetCameraTarget, either with an
 * index or letting it pick from Match2.currentPlayersTurn, and the following Update calls move
 * toward the new anchor. The static script field is set in Start so callers can reach this
 * instance without a reference.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraMovement : MonoBehaviour {

	private Camera mainCamera;

    /// <summary>
    /// Set in Start, so it is null until this component's Start has run.
    /// </summary>
    public static CameraMovement script;

    public GameObject targetPosition;
    /// <summary>
    /// Index 0 is the anchor for Match turns and indices 1 to 4 belong to Player1 to Player4, so
    /// the list needs at least five entries for SetCameraTarget() to reach every case.
    /// </summary>
    public List<GameObject> playerPositions;

	// Use this for initialization
	void Start () {
        mainCamera = GetComponent<Camera>();
        script = this;
	}
	
	// Update is called once per frame
	void Update () {
        if (targetPosition != null)
        {
            // Moves at most 12 units per second, scaled by deltaTime so speed doesn't depend on
            // frame rate; at 60 fps that is 0.2 units per frame.
            this.transform.position = Vector3.MoveTowards(this.transform.position, new Vector3(targetPosition.transform.position.x, targetPosition.transform.position.y, -1000), 12 * Time.deltaTime);
            // Turns at up to 90 degrees per second.
            this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, targetPosition.transform.rotation, 90 * Time.deltaTime);
        }
	}

    public void SetTargetPosition(GameObject position)
    {
        targetPosition = position;
    }

    public void SetCameraTarget()
    {
        // Any other Actor value leaves the current target unchanged.
        switch (Match2.currentPlayersTurn)
        {
            case Match.Actor.Player1:
                SetTargetPosition(playerPositions[1]);
                break;
            case Match.Actor.Player2:
                SetTargetPosition(playerPositions[2]);
                break;
            case Match.Actor.Player3:
                SetTargetPosition(playerPositions[3]);
                break;
            case Match.Actor.Player4:
                SetTargetPosition(playerPositions[4]);
                break;
            case Match.Actor.Match:
                SetTargetPosition(playerPositions[0]);
                break;
        }
    }

    /// <summary>
    /// There is no range check, so a num outside the list throws.
    /// </summary>
    public void SetCameraTarget(int num)
    {
            SetTargetPosition(playerPositions[num]);
    }
}
