/*
 * Rebuilds a score table every frame from Match's static names and per-round totals. It writes one
 * line per player with up to three round columns. ToggleButton shows or hides the board.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Scoreboard : MonoBehaviour
{
  Match matchScript;
  TMP_Text buttonText;

    void Start()
    {
      // matchScript is only used to log a missing Match parent; the table reads Match's static
      // fields directly.
      matchScript = GetComponentInParent<Match>();
      if (matchScript == null)
      {
        Debug.LogError(this + "Needs to be a child of match. Thats probably the problem.");
      }
      buttonText = GetComponentInChildren<TMP_Text>();
    }

    void Update()
    {
      // Until playerTotalScores exists, the text keeps whatever it last showed.
      if (Match.playerTotalScores != null)
      {
        // This assignment replaces last frame's text and every later line appends; e.g. numRounds
        // 2 with player A scoring 5 then 7 gives "A: \t\t5\t7".
        buttonText.text = Match.playerNames[0] + ": \t\t" + Match.playerTotalScores[0,0] + "\t";
        if(Match.numRounds >= 2)
        {
          buttonText.text += Match.playerTotalScores[0, 1];
        }
        if(Match.numRounds >= 3)
        {
          buttonText.text += "\t" + Match.playerTotalScores[0, 2];
        }
        buttonText.text += "\n" + Match.playerNames[1] + ": \t\t" + Match.playerTotalScores[1,0] + "\t";
        if(Match.numRounds >= 2)
        {
          buttonText.text += Match.playerTotalScores[1, 1];
        }
        if(Match.numRounds >= 3)
        {
          buttonText.text += "\t" + Match.playerTotalScores[1, 2];
        }
        // Lines for players 3 and 4 appear only when numPlayers reaches that count; round columns
        // past the third are never written.
        if(Match.numPlayers >= 3)
        {
          buttonText.text += "\n" + Match.playerNames[2] + ": \t\t" + Match.playerTotalScores[2,0] + "\t";
          if(Match.numRounds >= 2)
          {
            buttonText.text += Match.playerTotalScores[2, 1];
          }
          if(Match.numRounds >= 3)
          {
            buttonText.text += "\t" + Match.playerTotalScores[2, 2];
          }
        }
        if(Match.numPlayers == 4)
        {
          buttonText.text += "\n" + Match.playerNames[3] + ": \t\t" + Match.playerTotalScores[3,0] + "\t";
          if(Match.numRounds >= 2)
          {
            buttonText.text += Match.playerTotalScores[3, 1];
          }
          if(Match.numRounds >= 3)
          {
            buttonText.text += "\t" + Match.playerTotalScores[3, 2];
          }
        }
      }
    }

    /// <summary>
    /// While inactive, Update no longer runs, so the text stays frozen until the board is toggled
    /// back on.
    /// </summary>
    public void ToggleButton()
    {
      gameObject.SetActive(!gameObject.activeSelf);
    }
}
