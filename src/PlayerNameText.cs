/*
 * Once at Start, copies the nearest parent Player's playerName into the first child TMP_Text.
 */
using UnityEngine;
using TMPro;

public class PlayerNameText : MonoBehaviour
{
    TMP_Text nameValueText;
    Player parentPlayer;

    void Start()
    {
        nameValueText = GetComponentInChildren<TMP_Text>();
        parentPlayer = GetComponentInParent<Player>();
        nameValueText.text = parentPlayer.playerName;
    }
}
