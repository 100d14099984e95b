/*
 * Shows the server's leaderboard as three side-by-side text columns in a scroll view.
 * RequestUpdate asks the server through UserNetworkController, and the reply comes back through
 * RecieveLeaderboard into UpdateLeaderboard, which splits the text and lays it out.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Leaderboard : MonoBehaviour {
    /// <summary>
    /// Set in Start; UserNetworkController.RecieveLeaderboard calls through it, so this component
    /// must have started before a reply arrives.
    /// </summary>
    public static Leaderboard script;

    private GameObject textContainer;
    private RectTransform textContainerRect;
    private Scrollbar scrollbar;
    private ScrollRect scroller;

    private TMP_Text rankText;
    private TMP_Text usernameText;
    private TMP_Text scoreText;

    // Use this for initialization
    void Start ()
    {
        script = this;

        textContainer = transform.Find("TextLogScroller/TextContainer").gameObject;
        textContainerRect = textContainer.GetComponent<RectTransform>();
        scrollbar = transform.Find("TextLogScrollbar").gameObject.GetComponent<Scrollbar>();
        scroller = transform.Find("TextLogScroller").gameObject.GetComponent<ScrollRect>();

        rankText = transform.Find("TextLogScroller/TextContainer/RankText").gameObject.GetComponent<TMP_Text>();
        usernameText = transform.Find("TextLogScroller/TextContainer/UsernameText").gameObject.GetComponent<TMP_Text>();
        scoreText = transform.Find("TextLogScroller/TextContainer/ScoreText").gameObject.GetComponent<TMP_Text>();

    }

    public void RequestUpdate()
    {
        UserNetworkController.script.RequestLeaderboardUpdate();
    }

    public void UpdateLeaderboard(string inputString)
    {
        const char DELIMITER = '#'; // used to delimit entries on the server

        string r = "Rank\n";
        string u = "Username\n";
        string s = "Score\n";

        // Entries are read in order as a repeating rank, username, score; for example,
        // "1#amy#50#2#bo#40" gives ranks 1 and 2, names amy and bo, and scores 50 and 40. An entry
        // count that isn't a multiple of three leaves the last row short, and a trailing '#' adds
        // an empty entry.
        string[] entries = inputString.Split(DELIMITER);
        for (int i = 0; i < entries.Length; i++)
        {
            if (i % 3 == 0)
            {
                r += entries[i] + "\n";
            }
            else if (i % 3 == 1)
            {
                u += entries[i] + "\n";
            }
            else if (i % 3 == 2)
            {
                s += entries[i] + "\n";
            }
        }

        rankText.text = r;
        usernameText.text = u;
        scoreText.text = s;

        // Sizes the container to the tallest column: the height starts at the rank column's and is
        // replaced only by a strictly taller username or score column.
        textContainerRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, rankText.preferredHeight);

        if (usernameText.preferredHeight > rankText.preferredHeight)
        {
            textContainerRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, usernameText.preferredHeight);
        }

        if (scoreText.preferredHeight > Mathf.Max(rankText.preferredHeight, usernameText.preferredHeight))
        {
            textContainerRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, scoreText.preferredHeight);
        }
    }

}
