/*
 * Drives a match screen's four player buttons from Match2's static state. Start finds each button,
 * its background Image and its label text by child name, and builds two color blocks. Each frame,
 * Update refreshes the names and hides unused seats. It also lights the outline of the player
 * whose turn it is and, in an online match, colors the local player's seat apart from the others.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerButtons : MonoBehaviour
{
    public static Button player1, player2, player3, player4;
    TMP_Text player1t, player2t, player3t, player4t;
    Image player1O, player2O, player3O, player4O;

    public static PlayerButtons script;

    ColorBlock MeBlock;
    ColorBlock ThemBlock;

    void Start()
    {
      // Children must carry exactly these names; if Find returns null, the GetComponent call on it
      // throws.
      player1 = transform.Find("Player_1").GetComponent<Button>();
      player2 = transform.Find("Player_2").GetComponent<Button>();
      player3 = transform.Find("Player_3").GetComponent<Button>();
      player4 = transform.Find("Player_4").GetComponent<Button>();

      player1O = transform.Find("P1BG").GetComponent<Image>();
      player2O = transform.Find("P2BG").GetComponent<Image>();
      player3O = transform.Find("P3BG").GetComponent<Image>();
      player4O = transform.Find("P4BG").GetComponent<Image>();

      player1t = player1.GetComponentInChildren<TMP_Text>();
      player2t = player2.GetComponentInChildren<TMP_Text>();
      player3t = player3.GetComponentInChildren<TMP_Text>();
      player4t = player4.GetComponentInChildren<TMP_Text>();

      // Reading colors yields a copy of the ColorBlock struct, so editing MeBlock leaves player1
      // unchanged while keeping the button's other color-block settings.
      MeBlock = player1.colors;
      MeBlock.normalColor = new Color(0.53333336F, 0.8039216F, 0.98039216F);
      MeBlock.pressedColor = new Color(0.53333336F, 0.8039216F, 0.98039216F);
      MeBlock.highlightedColor = new Color(0.53333336F, 0.8039216F, 0.98039216F);

      // ThemBlock is a second copy, with a different fixed color, for seats that are not the local
      // player's.
      ThemBlock = player1.colors;
      ThemBlock.normalColor = new Color(0.98039216F, 0.5019608F, 0.5019608F);
      ThemBlock.pressedColor = new Color(0.98039216F, 0.5019608F, 0.5019608F);
      ThemBlock.highlightedColor = new Color(0.98039216F, 0.5019608F, 0.5019608F);
    }

    // Update is called once per frame
    void Update()
    {
      // Every outline is cleared first so that only the one chosen by the switch below shows this
      // frame.
      player1O.enabled = false;
      player2O.enabled = false;
      player3O.enabled = false;
      player4O.enabled = false;

      player1t.text = Match2.script.playerNames[0];
      player2t.text = Match2.script.playerNames[1];
      // Seats 3 and 4 get a name only when that many players are in the match, and absent seats'
      // buttons are deactivated; nothing here turns them back on.
      if (Match2.numPlayers >= 3) { player3t.text = Match2.script.playerNames[2]; }
      if (Match2.numPlayers == 4) { player4t.text = Match2.script.playerNames[3]; }
      if (Match2.numPlayers < 3){ player3.gameObject.SetActive(false); }
      if (Match2.numPlayers < 4){ player4.gameObject.SetActive(false); }

      // The default branch covers Player4 and any other actor value, so one outline is always lit.
      switch (Match2.currentPlayersTurn)
      {
        case Match.Actor.Player1:
          player1O.enabled = true;
          break;
        case Match.Actor.Player2:
          player2O.enabled = true;
          break;
        case Match.Actor.Player3:
          player3O.enabled = true;
          break;
        default:
          player4O.enabled = true;
          break;
      }

      // Online, every button is reset to ThemBlock and then the local index 0 to 3 gets MeBlock;
      // any other index leaves all four as ThemBlock, while local matches keep the buttons' own
      // colors.
      if (!Match2.localMatch)
      {
        player1.colors = ThemBlock;
        player2.colors = ThemBlock;
        player3.colors = ThemBlock;
        player4.colors = ThemBlock;

        if(Match2.myPlayerNumber == 0)
        {
          player1.colors = MeBlock;
        }
        else if(Match2.myPlayerNumber == 1)
        {
          player2.colors = MeBlock;
        }
        else if(Match2.myPlayerNumber == 2)
        {
          player3.colors = MeBlock;
        }
        else if(Match2.myPlayerNumber == 3)
        {
          player4.colors = MeBlock;
        }
      }
    }
}
