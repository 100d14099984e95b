/*
 * Holds one player's number, hand Field, position object, name and owning Match, all assigned by
 * SetPlayerInfo. It also points the main camera's CameraMovement at one of
 * match.playerCameraPositions. SetPlayerInfo must run before any camera method, because match and
 * cameraScript are unset until then.
 */
using UnityEngine;
using UnityEngine.UI;
public class Player : MonoBehaviour{
    private Field playerHand;
    private CameraMovement cameraScript;
    private Match match;
    public string playerName;
    private int playerNumber;
    private int score;
    private int betValue;
    private GameObject playerPosition;
    private Card currSelectedCard;
    private Match.Actor myTurn;
    /// <summary>
    /// These auto-properties have their own storage. Setting PlayerHand or Score does not change
    /// playerHand or score, and GetField returns playerHand.
    /// </summary>
    public Field PlayerHand { get; set; }
    public int Score { get; set; }
    public void SetPlayerInfo(int assignedNumber, Field assignedHand, GameObject assignedPosition, string assignedName, Match inputMatch) {
        playerNumber = assignedNumber;
        playerHand = assignedHand;
        playerPosition = assignedPosition;
        playerName = assignedName;
        match = inputMatch;
        // The main camera's CameraMovement is looked up once here and reused by every camera
        // method.
        cameraScript = Camera.main.GetComponent<CameraMovement>();
    }
    public void SetCamera() {
        // The switch reads the static Match.playerTurn, not this player's number, so the camera
        // goes to whichever player's turn it is. Match.Actor.Match targets the match's own object;
        // any other value leaves the camera unchanged.
        switch (Match.playerTurn) {
            case Match.Actor.Player1:
                cameraScript.SetTargetPosition(match.playerCameraPositions[0]);
                break;
            case Match.Actor.Player2:
                cameraScript.SetTargetPosition(match.playerCameraPositions[1]);
                break;
            case Match.Actor.Player3:
                cameraScript.SetTargetPosition(match.playerCameraPositions[2]);
                break;
            case Match.Actor.Player4:
                cameraScript.SetTargetPosition(match.playerCameraPositions[3]);
                break;
            case Match.Actor.Match:
                cameraScript.SetTargetPosition(match.gameObject);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// pos is 1-based: pos 2 calls ViewPlayer2, which uses index 1. Values outside 1 to 4 do
    /// nothing.
    /// </summary>
    public void SetTheCamera(int pos) {
        if (pos == 1) {
            ViewPlayer1();
        }else if (pos == 2) {
            ViewPlayer2();
        } else if (pos == 3) {
            ViewPlayer3();
        } else if (pos == 4) {
            ViewPlayer4();
        }
    }

    public void ViewPlayer1() {
        cameraScript.SetTargetPosition(match.playerCameraPositions[0]);
    }
    public void ViewPlayer2() {
        cameraScript.SetTargetPosition(match.playerCameraPositions[1]);
    }
    public void ViewPlayer3() {
        cameraScript.SetTargetPosition(match.playerCameraPositions[2]);
    }
    public void ViewPlayer4() {
        cameraScript.SetTargetPosition(match.playerCameraPositions[3]);
    }
    /// <summary>
    /// Takes a 0-based index directly, so ViewPlayer(2) gives the same view as SetTheCamera(3).
    /// </summary>
    public void ViewPlayer(int a) {
        cameraScript.SetTargetPosition(match.playerCameraPositions[a]);
    }
    public Field GetField() {
        return playerHand;   
    }
}
