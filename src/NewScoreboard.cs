/*
 * Builds a score table from Match2 data as four text columns: names plus three rounds, with one
 * row per player for two to four players. Each column gets a header line and then rows in player
 * order from playerNames and scores[player, round]. The finished strings are copied back to
 * Match2.script, and the panel height shrinks for fewer players.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class NewScoreboard : MonoBehaviour {

    public TMP_Text usernames;
    public TMP_Text round1;
    public TMP_Text round2;
    public TMP_Text round3;

    /// <summary>
    /// Assigned in Start from this object's RectTransform, which overwrites any inspector value.
    /// </summary>
    public RectTransform window;

    public static NewScoreboard script;

	void Start () {
        script = this;
        window = GetComponent<RectTransform>();
	}

    public void ToggleVisible()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }

    public void UpdateScoreboard()
    {
        // Players 1 and 2 are always listed; rows 3 and 4 depend on numPlayers.
        usernames.text = "Username\n" + Match2.script.playerNames[0] + "\n" + Match2.script.playerNames[1] + "\n";
        if (Match2.numPlayers >= 3)
            usernames.text += Match2.script.playerNames[2] + "\n";
        if (Match2.numPlayers >= 4)
            usernames.text += Match2.script.playerNames[3] + "\n";

        // scores is indexed [player, round], with rounds 0 to 2.
        round1.text = "Round 1\n" + Match2.scores[0, 0] + "\n" + Match2.scores[1, 0] + "\n";
        if (Match2.numPlayers >= 3)
            round1.text += Match2.scores[2, 0] + "\n";
        if (Match2.numPlayers >= 4)
            round1.text += Match2.scores[3, 0] + "\n";

        round2.text = "Round 2\n" + Match2.scores[0, 1] + "\n" + Match2.scores[1, 1] + "\n";
        if (Match2.numPlayers >= 3)
            round2.text += Match2.scores[2, 1] + "\n";
        if (Match2.numPlayers >= 4)
            round2.text += Match2.scores[3, 1] + "\n";

        round3.text = "Round 3\n" + Match2.scores[0, 2] + "\n" + Match2.scores[1, 2] + "\n";
        if (Match2.numPlayers >= 3)
            round3.text += Match2.scores[2, 2] + "\n";
        if (Match2.numPlayers >= 4)
            round3.text += Match2.scores[3, 2] + "\n";

        Match2.script.usernames = usernames.text;
        Match2.script.round1 = round1.text;
        Match2.script.round2 = round2.text;
        Match2.script.round3 = round3.text;

        // Four players keep the editor size, three players use a height of 191 and two players use
        // 146.4.
        if (Match2.numPlayers == 3)
        {
            window.sizeDelta = new Vector2(window.sizeDelta.x, 191.0f);
        }
        if (Match2.numPlayers == 2)
        {
            window.sizeDelta = new Vector2(window.sizeDelta.x, 146.4f);

        }
    }
}
