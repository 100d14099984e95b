using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Match : MonoBehaviour
{
    // Depending on whether or not this match is local or networked, this can change
    public static bool localMatch = true;

    // Timers
    public static bool canSwap;
    public static Timer timer;
    public static float finaleDelay;
    public static float finaleDelta = 3.0f;
    public static float maxTurnLength = 10.0f;
    
    // Delay over time
    private static float dealingSpeed = .02f;

    // Participants in a match
    public enum Actor { Player1, Player2, Player3, Player4, Match };

    // Standard match size
    public static int numPlayers = 2;
    public static int numRounds = 3;

    [HideInInspector] public static int playerNumber = 0;
    [HideInInspector] public static int numConnected = 0;

    // Game state info
    private static bool started = true;
    [HideInInspector] public static bool rankedFlag = false; // == False means casual

    // Match status info
    [HideInInspector] public static bool gameDone = false;
    private static bool delayMe = true;
    public static bool shouldBeDelayed = true;
    [HideInInspector] public static bool halt = true;
    [HideInInspector] public static List<string> DeckSeed;

    // Match phases
    public enum MatchPhase { pregame, dealing, playerTurns, postgame, finale };

    // Who's turn it is
    [HideInInspector] public static MatchPhase matchPhase;
    [HideInInspector] public static Actor playerTurn;
    private static int delayed2 = 0;
    [HideInInspector] public List<GameObject> playerPositions; //A vec3 of 0, 0, 0 would probably be fine, but... this is just so we can have their positions loaded in the editor, this can be changed if needed.
    [HideInInspector] public List<GameObject> playerCameraPositions;
    [HideInInspector] public List<GameObject> playerDeckPositions;

    private Match() { rankedFlag = false; }
    private Match(bool ranked) { rankedFlag = ranked; }

    // Sets the player number for this client
    public void SetPlayerNumber(int i)
    {
        playerNumber = i;
        Debug.LogError("*** Player number = " + playerNumber + "***");
    }

    // Sets the total number of players connected
    public void SetConnectedCount(int i)
    {
        numConnected = i;
    }

    // Responsible for giving each client the names of the players
    public void SetPlayerNames(string a, string b, string c, string d)
    {
        playerNames[0] = a;
        playerNames[1] = b;
        playerNames[2] = c;
        playerNames[3] = d;

        PlayerButtons.player1.GetComponentInChildren<TMPro.TMP_Text>().text = a;
        PlayerButtons.player2.GetComponentInChildren<TMPro.TMP_Text>().text = b;
        PlayerButtons.player3.GetComponentInChildren<TMPro.TMP_Text>().text = c;
        PlayerButtons.player4.GetComponentInChildren<TMPro.TMP_Text>().text = d;
    }

    // Called when the server sends the client the deck seed
    public void StartNetworkGame(string seed)
    {
        DeckSeed = DeckShuffler.ConvertToList(seed);
        deckSeedReady = true;
    }

    // Deals one extra card to the discard if none was dealt yet and no field card was flipped
    public void ExtraCardBase()
    {
        // At most one extra discard per turn, and none once a field card has been flipped this
        // turn.
        if (!extraDiscardDealt && !fieldCardFlipped)
        {
            Deal();
            extraDiscardDealt = true;
        }
    }

    // Starting players array get set
    public void UpdateStartingPlayer (int r1, int r2, int r3)
    {
        Debug.LogError("Starting player is " + r1);
        StartingPlayers = new List<int>();
        StartingPlayers.Add(r1);
        StartingPlayers.Add(r2);
        StartingPlayers.Add(r3);
    }

    public void FlipAllCardsBase()
    {
        if (matchPhase == MatchPhase.playerTurns)
        {
            for (int i = 0; i < numPlayers; i++)
            {
                Field field = fields[i];
                field.RevealAllCards();
            }
        }
    }

    public void FlipServerRequest(int index)
    {

    }

    public static bool selectionMade = false;

    // Swap a field card and a discard card
    public void Swap(Card fieldCard, Field field, Discard discard)
    {
        // Store the field card and discard card for retrieval
        Card tmpFC = field.SendCard(fieldCard);
        Card tmpDC = discard.SendCard();

        // Both cards are turned face up whichever way they were lying, so after a swap the card
        // coming in and the card going out are always visible.
        tmpDC.RevealSelf();

        // Swap them on the field and discard respectivly
        tmpDC.SetOwner(field.owner);
        field.RecieveCard(tmpDC);
        tmpFC.RevealSelf();
        // The card going to the discard belongs to the match until someone takes it.
        tmpFC.SetOwner(Actor.Match);
        discard.RecieveCard(tmpFC);

        selectionMade = true;
        canSwap = false;
    }

    // Attempt to send a swap request to the server
    public void MatchSwapServerRequest(Card card)
    {
        MatchController.script.MatchSwapClientRequest(card.cardNumber);
    }

    // Swap the given card with the discard on the current player's field
    public void SwapRequest(int index)
    {
        Card card = cards[index];
        Swap(card, fields[(int)playerTurn], Discard.script);
    }

    // Recieve a server call to skip our turn.
    public void SkipTurnBase()
    {
        players[(int)playerTurn].GetField().CalcValues();
        // Same turn change as AdvanceTurn, but it leaves fieldCardFlipped, the field flags and the
        // scoreboard as they are.
        playerTurn = (Actor)(((int)playerTurn + 1) % Match.numPlayers);
        newPlayerTurn = true;
        CheckFinalRound();
    }

    // Client has requested that the server skip their turn
    public void SkipTurnClientRequest()
    {
        MatchController.script.SkipTurnClientRequest();
    }

    // Show a message received from the server
    public void RecieveServerMessage(string message, int delay)
    {
        // The message is dropped only when the match has not started and numConnected equals this
        // client's player number.
        if (numConnected != playerNumber || started)
        {
            StartCoroutine(ShowMessage(message, delay));
        }
    }

    // Do we have the power to actually do stuff?
    public static bool PermissionCheck()
    {
        // Only the client whose seat matches the current turn may act; Actor values line up with
        // seat numbers, starting from Player1 as 0.
        if (playerNumber == (int)playerTurn)
        {
            return true;
        }
        return false;
    }

    /////////////////////////////////////
    // START OF MATCH RELATED CODE
    /////////////////////////////////////

    public static List<string> playerNames;
    public static List<Card> cards;

    // Scores recording
    public static int[,] playerTotalScores;
    [HideInInspector] public static List<int> StartingPlayers;

    //UI and Audio AudioSource
    private AudioSource audioSource;
    public static GameObject loadingPanel;
    public GameObject cardBackPrefab;
    public GameObject deckPosition;
    public GameObject discardPosition;
    public DeckMover deckMover;
    public Sprite cardFrontSprite;
    public Sprite cardBackSprite;
    public static TMPro.TMP_Text messageText;

    // Script singleton
    [HideInInspector] public static Match script;
    private GameObject deck;
    private GameObject discard;

    // List<Object>'s that store information about the game
    public static List<Player> players;
    public static List<Field> fields;

    // Initial deal flags
    private static bool initialDeal = false;
    private static bool doneDealing = false;

    // Deck seed
    public static bool deckSeedReady = false;
    private static bool postGameRunning = false;
    private static bool finalSetOfTurns = false;

    // Final players turn information
    private static Actor FinalPlayerTurn;

    // Extra discard variable
    public static bool extraDiscardDealt = false;

    // Various Match State variables, some may be dynamically named
    private static int roundNumber = 0;
    private static bool newPlayerTurn = false;
    private static bool suspendMatch = false;
    public static bool fieldCardFlipped = false;

    // Awake is used to initialize any variables or game state before the game starts.
    // Awake is called only once during the lifetime of the script instance.
    // Awake is called after all objects are initialized so you can safely speak to other objects or query them using,
    // for example, GameObject.FindWithTag.
    // Each GameObject's Awake is called in a random order between objects.Because of this, you should use Awake to set up references between scripts, and use Start to pass any information back and forth.
    // Awake is always called before any Start functions.This allows you to order initialization of scripts.
    // Awake can not act as a coroutine.
    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    // Called on the frame when a script is enabled just before any of the Update methods are called the first time.
    void Start()
    {

        messageText = transform.Find("Canvas/MessageText").gameObject.GetComponent<TMPro.TMP_Text>();
        playerNames = new List<string>();
        playerNames.Add("P1");
        playerNames.Add("P2");
        playerNames.Add("P3");
        playerNames.Add("P4");

        loadingPanel = transform.Find("Canvas/Loading Panel").gameObject;
        timer = transform.Find("Canvas/Timer").gameObject.GetComponent<Timer>();

        if (!localMatch)
        {
            loadingPanel.SetActive(true);
        }
        else
        {
            loadingPanel.SetActive(false);
        }

        delayMe = true;
        Match.cards = new List<Card>();
        script = this; // singleton

        DeckSeed = new List<string>();
        halt = true;

        players = new List<Player>(numPlayers);
        // Rows are players and columns are rounds; both sizes are read once here, so changing
        // numPlayers or numRounds after Start does not resize the table.
        playerTotalScores = new int[numPlayers, numRounds];
        gameDone = false;
        roundNumber = 0;
        fields = new List<Field>(numPlayers);

        deck = (GameObject)Instantiate(Resources.Load("Prefabs/Deck"), deckPosition.transform.position, deckPosition.transform.rotation, transform);
        deck.transform.SetParent(deckPosition.transform);
        deck.GetComponent<Deck>().SetMatch(this);
        deck.GetComponent<Deck>().SetDeckPosition(deckPosition);
        discard = (GameObject)Instantiate(Resources.Load("Prefabs/Discard"), discardPosition.transform.position, discardPosition.transform.rotation, transform);
        discard.transform.SetParent(discardPosition.transform);
        matchPhase = MatchPhase.pregame;

        for (int i = 0; i < numPlayers; i++)
        {
            GameObject playerLoc = playerPositions[i];

            GameObject player = (GameObject)Instantiate(Resources.Load("Prefabs/Player"), playerLoc.transform.position, playerLoc.transform.rotation, playerLoc.transform);
            players.Add(player.GetComponent<Player>());
            player.transform.name = "Player_" + (i + 1);

            GameObject field = (GameObject)Instantiate(Resources.Load("Prefabs/Field"), new Vector3(transform.position.x, transform.position.y, transform.position.z), transform.rotation, player.transform);
            // Fields are turned in steps of 90 degrees, from -180 for player 1 to 90 for player 4.
            field.GetComponent<Field>().SetRotation(i * 90 - 180);
            field.transform.name = "Field_" + (i + 1);
            field.transform.position = new Vector3(field.transform.position.x, field.transform.position.y, field.transform.position.z);
            field.GetComponent<Field>().SetOwner((Actor)i);
            fields.Add(field.GetComponent<Field>());

            player.GetComponent<Player>().SetPlayerInfo((i + 1), field.GetComponent<Field>(), playerLoc, playerNames[i], this);

        }

        for (int i = 0; i < players.Count; i++)
        {
            // The hand is set in a second pass so it only runs after every field has been created.
            players[i].PlayerHand = fields[i];
        }
        Match.suspendMatch = false;
        audioSource = GetComponent<AudioSource>();
        Match.finalSetOfTurns = false;
        started = false;
    }

    // Called by the server once the server recived the DeckSeed and the whole group of players is connected
    public void StartNetworkedGame()
    {
        halt = false;
        loadingPanel.SetActive(false);
    }

    public void ExtraCardClientRequest()
    {
        MatchController.script.ExtraCardClientRequest();
    }

    // Per-frame code
    void Update()
    {
        script.transform.position = Vector3.zero;
        // FOR TESTING!!
        if (localMatch && !started && delayed2 >= 20)
        {
            // Local matches make their own seed after about 20 frames, without waiting for a
            // server.
            DeckSeed = DeckShuffler.GenerateSeed(numPlayers);
            started = true;
            Deck.script.StartDeck();
        }
        else
        {
            delayed2++;
        }
        // Networked matches start the deck only once the server has cleared halt and the seed has
        // arrived.
        if (!started && !halt && deckSeedReady && !localMatch)
        {
            Deck.script.StartDeck();
            started = true;
        }
        if (!halt && !delayMe)
        {
            UpdateCall();
            shouldBeDelayed = false;
        }
        else if (!halt)
        {
            // This starts a new Delay coroutine every frame until the first one ends; whichever
            // finishes first lets UpdateCall begin about three seconds after halt is cleared.
            StartCoroutine("Delay");
        }
    }

    // Add a little delay before updates start
    IEnumerator Delay()
    {
        yield return new WaitForSeconds(3);
        delayMe = false;
    }

    IEnumerator DealAtDelay(float f)
    {
        yield return new WaitForSeconds(f);
        Deal();
    }

    IEnumerator AdvanceTurnAtDelay(float f)
    {
        yield return new WaitForSeconds(f);
        AdvanceTurn();
    }

    // UI time limit callback
    public void ForceAdvanceTurn()
    {
        if (matchPhase == MatchPhase.playerTurns)
        {
            // When time runs out a random face-down card is flipped; if none are left the turn is
            // skipped.
            Card card = fields[(int)playerTurn].GetRandomUnflippedCard();
            if (card != null)
            {
                card.FlipCard();
            }
            else
            {
                SkipTurn();
            }
        }
    }
    
    // Update the score board per-field
    public void UpdateScoreboard()
    {
        for (int i = 0; i < Match.numPlayers; i++)
        {
            // Each round's score goes into the column for the current round number, so roundNumber
            // must stay below numRounds (0 to numRounds - 1) or the write falls outside the array.
            Match.playerTotalScores[i, Match.roundNumber] = Match.fields[i].GetValue();
        }
    }

    // Which function to call based on the state of the game
    private void UpdateCall()
    {
        if (!suspendMatch)
        {
            if (matchPhase == MatchPhase.pregame)
            {
                // Only reached when roundNumber has been pushed up to numRounds; the dealing
                // branch inside runs only for a single-round match.
                if (numRounds == roundNumber)
                {
                    Match.finalSetOfTurns = true;
                   
                    if (numRounds == 1)
                    {
                        Match.playerTurn = Actor.Player1;
                        Match.initialDeal = false;
                        // Dealing only begins once the deck holds 30 cards per player (60 for two
                        // players, 120 for four), which is how a finished recycle of the discard
                        // is detected.
                        if (Deck.script.GetNumCards() == 30 * Match.numPlayers)
                        {
                            Match.extraDiscardDealt = false;
                            Match.canSwap = true;
                            selectionMade = false;
                            matchPhase = MatchPhase.dealing;
                        }
                    }
                    
                }
                else
                {
                    if (localMatch)
                    {
                        // Random.Range with integer bounds leaves out the upper bound, so this
                        // picks from Player1 up to the last seated player.
                        Match.playerTurn = (Actor)(Random.Range(0, Match.numPlayers));
                    }
                    else
                    {
                        // Networked matches take the server's starting player for this round;
                        // StartingPlayers holds three entries, so the index must stay below 3.
                        Match.playerTurn = (Actor)(Match.StartingPlayers[Match.roundNumber]);
                    }
                    
                    Match.finalSetOfTurns = false;
                    Match.initialDeal = false;
                    Match.selectionMade = false;
                    Match.canSwap = true;
                    if (Deck.script.GetNumCards() == 30 * Match.numPlayers)
                    {
                        matchPhase = MatchPhase.dealing;
                    }

                }

                
            }
            else if (matchPhase == MatchPhase.dealing)
            {
                if (!Match.initialDeal)
                {
                    Match.doneDealing = false;
                    StartCoroutine(InitialDeal());
                }
                else if (Match.initialDeal && Match.doneDealing)
                {
                    Match.initialDeal = false;
                    Match.newPlayerTurn = true;
                    CalcFieldRevealedCards();
                    matchPhase = MatchPhase.playerTurns;
                    Deal();
                    extraDiscardDealt = false;
                    
                }
                
            }
            else if (matchPhase == MatchPhase.playerTurns)
            {
                // The match moves to postgame once the turn comes back round to the player whose
                // field was first fully revealed, so every other player gets one more turn first.
                if (Match.finalSetOfTurns && Match.playerTurn == Match.FinalPlayerTurn)
                {
                    matchPhase = MatchPhase.postgame;
                }
                // A new turn restarts the timer and moves the camera once; selectionMade is
                // cleared so a choice left over from the last turn cannot end this one.
                if (Match.newPlayerTurn)
                {
                    Match.timer.StartTimer(maxTurnLength, "ForceAdvanceTurn");
                    PushCameraPosition();
                    Match.newPlayerTurn = false;
                    Match.selectionMade = false;
                }
                else
                {
                    if (Match.selectionMade)
                    {
                        Match.selectionMade = false;
                        // The turn moves on after one second so the swap or flip can be seen; the
                        // timer is stopped at once so ForceAdvanceTurn cannot fire in the gap.
                        StartCoroutine("AdvanceTurnAtDelay", 1.0f);
                        Match.StopTimer();

                    }
                }
                
            }
            else if (matchPhase == MatchPhase.postgame)
            {
                
                // On the last round the finale takes over in place of the between-round sequence;
                // postGameRunning stops either from starting while a sequence is still running.
                if (numRounds - 1 == Match.roundNumber && !Match.postGameRunning)
                {
                    matchPhase = MatchPhase.finale;
                }
                else if(!Match.postGameRunning && Match.roundNumber < Match.numRounds - 1)
                {
                    
                    StartCoroutine("PostgameSequence");
                    
                }
            }
            else if (matchPhase == MatchPhase.finale && !Match.gameDone)
            {
                // Set before the coroutine starts so later frames in the finale phase do not start
                // it a second time.
                Match.gameDone = true;
                StartCoroutine(FinaleSequence(21f));
            }

        }
    }

    private IEnumerator FinaleSequence(float f)
    {


        FlipAllCardsBase();
        yield return new WaitForSeconds(2.0f);
        for (int i = 0; i < numPlayers; i++)
        {
            Field field = fields[i];
            Match.playerTotalScores[i, Match.roundNumber] = field.GetValue();

        }
        // Ties go to the lower player index because only a strictly greater total replaces the
        // leader; totals of zero or less leave player 1 as the winner.
        int currmax = 0;
        int currmaxplayer = 0;
        for (int i = 0; i < numPlayers; i++)
        {
            int currsum = 0;
            for (int k = 0; k < numRounds; k++)
            {
                currsum += Match.playerTotalScores[i, k];
            }
            if (currsum > currmax)
            {
                currmax = currsum;
                currmaxplayer = i;
            }
        }

        Match.messageText.text = string.Empty;
        StartCoroutine(ShowMessage("Overall winner is " + Match.playerNames[currmaxplayer] + " with a score of " + currmax + ".", 20f));
        Match.playerTurn = (Actor)currmaxplayer;
        PushCameraPosition();
        // Waiting here keeps the 20 second winner message on screen before the scene is replaced,
        // since loading the scene ends this object.
        yield return new WaitForSeconds(f);
        SceneManager.LoadScene("SaveEos");
    }

    private IEnumerator PostgameSequence()
    {
        Match.postGameRunning = true;
        FlipAllCardsBase();
        yield return new WaitForSeconds(2.0f);
        // Picks the highest field value this round; on a tie the earlier player wins, and if every
        // value is zero or less player 1 is named.
        int maxFieldVal = 0;
        int maxField = 0;
        for (int i = 0; i < numPlayers; i++)
        {
            Field field = fields[i];
            Match.playerTotalScores[i, Match.roundNumber] = field.GetValue();
            if (field.GetValue() > maxFieldVal)
            {
                maxFieldVal = field.GetValue();
                maxField = i;
            }
        }

        Match.messageText.text = string.Empty;
        StartCoroutine(ShowMessage("Round " + (Match.roundNumber + 1) + " winner is " + Match.playerNames[maxField] + " with a score of " + Match.playerTotalScores[maxField, Match.roundNumber], 5.0f));
        Match.playerTurn = (Actor)maxField;
        
        
        PushCameraPosition();
        Match.script.deckMover.SetTarget(this.gameObject);
        yield return new WaitForSeconds(5.0f);


        
        // The round counter goes up before the cards are cleared, so the pregame phase that
        // follows sees the next round.
        Match.roundNumber++;
        
        Match.playerTurn = Actor.Match;
        PushCameraPosition();
        for (int i = 0; i < numPlayers; i++)
        {
            Field field = fields[i];
            // Each field is emptied of five unit cards and then five modifier cards, one every
            // 0.05 seconds, so they can be seen going onto the discard.
            for (int k = 0; k < 5; k++)
            {
                Discard.script.RecieveCard(field.SendCard(field.unitCards[k]));
                yield return new WaitForSeconds(0.05f);
            }
            for (int k = 0; k < 5; k++)
            {
                Discard.script.RecieveCard(field.SendCard(field.modifierCards[k]));
                yield return new WaitForSeconds(0.05f);
            }

            field.numCards = 0;
        }

        yield return new WaitForSeconds(3.0f);

        // The recycle runs in its own coroutine; the three second wait below gives it time to
        // refill the deck before pregame checks the deck size again.
        StartCoroutine("RecycleDiscard");

        
        yield return new WaitForSeconds(3.0f);
        // Going back to pregame starts the next round through UpdateCall.
        Match.matchPhase = Match.MatchPhase.pregame;
        Match.postGameRunning = false;
        Match.newPlayerTurn = true;
    }

    private IEnumerator InitialDeal()
    {
        Match.initialDeal = true;
        // Two passes per field slot, one card to each player in turn, so each field gets fieldSize
        // * 2 cards dealt round robin.
        for (int i = 0; i < Field.fieldSize * 2; i++)
        {
            for (int k = 0; k < Match.numPlayers; k++)
            {
                InitialDeal(Match.fields[k]);
                yield return new WaitForSeconds(Match.dealingSpeed);
            }
        }
        // The dealing phase waits for this flag before handing over to player turns.
        Match.doneDealing = true;
    }

    private void InitialDeal(Field dest)
    {
        dest.RecieveInitialCards(Deck.script.RemoveCard());
    }

    public void FlipCardsClientRequest(int index)
    {
        MatchController.script.FlipCardsClientRequest(index);
    }

    public void Deal()
    {
        // An empty deck stops the match while the discard is moved back into the deck;
        // RecycleDiscard then deals and lets the match go on.
        if (Deck.script.GetNumCards() == 0)
        {
            Match.suspendMatch = true;
            StartCoroutine("RecycleDiscard");
        }
        else
        {
            Discard.script.RecieveCard(Deck.script.RemoveCard());
        }
        // This is set even when no card was dealt because the deck was empty.
        Match.extraDiscardDealt = true;
    }

    private IEnumerator RecycleDiscard()
    {
        for (int i = 0; i < Discard.script.numCards; i++)
        {
            Deck.script.RecieveCard(Discard.script.SendCard());
            yield return new WaitForSeconds(Match.dealingSpeed);
        }
        // The first loop reads numCards again each pass while the discard shrinks, so it can stop
        // before the discard is empty; this loop keeps going until it is.
        while (Discard.script.numCards != 0)
        {
            for (int i = 0; i < Discard.script.numCards; i++)
            {
                Deck.script.RecieveCard(Discard.script.SendCard());
                yield return new WaitForSeconds(Match.dealingSpeed);
            }
        }

        yield return new WaitForSeconds(3.0f);
        // When Deal started the recycle on an empty deck, the deal that could not happen is done
        // here, before the match is allowed to go on.
        if (Match.suspendMatch)
            Match.script.Deal();
        Match.suspendMatch = false;
    }

    public void CalcFieldVal()
    {
        Match.players[(int)Match.playerTurn].GetField().CalcValues();
    }

    public static void StopTimer()
    {
        Match.timer.StopCoroutine(Timer.timer);
        Match.timer.ResetTimer();
    }

    public void AdvanceTurn()
    {
        Match.players[(int)Match.playerTurn].GetField().CalcValues();
        // Turns go round in seat order and wrap back to Player1 after the last seated player.
        Match.playerTurn = (Actor)(((int)Match.playerTurn + 1) % Match.numPlayers);
        selectionMade = false;
        Match.newPlayerTurn = true;
        // The final-round check runs after the turn has moved, so the player who revealed a full
        // field is stored as the one the final round ends on.
        CheckFinalRound();
        Match.fieldCardFlipped = false;
        for (int i = 0; i < numPlayers; i++)
        {
            Field field = fields[i];
            field.alreadyFlipped = false;
            field.CountRevealedCards();
        }
        UpdateScoreboard();
        // Swapping and the extra discard only open again one second into the new turn.
        StartCoroutine(CanSwapDelay());
    }

    private IEnumerator CanSwapDelay()
    {
        yield return new WaitForSeconds(1);
        Match.extraDiscardDealt = false;
        Match.canSwap = true;
    }

    IEnumerator SwapAtDelay(object[] parms)
    {
        int f = (int)parms[0];
        Card card = (Card)parms[1];
        Field field = (Field)parms[2];
        yield return new WaitForSeconds(f);
        Swap(card, field, Discard.script);
    }

    public void SkipTurn()
    {
        if (Match.localMatch)
        {
            SkipTurnBase();
        }
        else
        {
            if(Match.PermissionCheck())
                SkipTurnClientRequest();
        }
    }

    private void CheckFinalRound()
    {
        // Only the first fully revealed field, in index order, sets the final player; later ones
        // do not move it.
        if (!Match.finalSetOfTurns)
        {
            for (int i = 0; i < numPlayers; i++)
            {
                Field field = Match.fields[i];
                if (field.allRevealed)
                {
                    Match.finalSetOfTurns = true;
                    Match.FinalPlayerTurn = (Actor)i;
                    break;
                }
            }
        }
    }

    public void CalcFieldRevealedCards()
    {
        for (int i = 0; i < numPlayers; i++)
        {
            Field field = fields[i];
            field.CountRevealedCards();
        }
    }

    public void PushCameraPosition()
    {
        for (int i = 0; i < numPlayers; i++)
        {
            Player player = players[i];
            player.SetCamera();
        }
        // The deck follows the active player; Actor.Match has no entry in this list, so on the
        // match's turn the deck goes to the match itself.
        Match.script.deckMover.SetTarget(playerTurn == Actor.Match ? gameObject : playerDeckPositions[(int)playerTurn]);
    }

    public void PushCameraPosition(int Pos)
    {
        foreach (Player player in players)
        {
            player.SetTheCamera(Pos);
        }
    }

    public IEnumerator ShowMessage(string message, float delay)
    {
        // Unscaled time keeps the message up for its full length even if the time scale is
        // changed.
        float endTime = Time.unscaledTime + delay;
        messageText.text = message;
        messageText.enabled = true;
        while (Time.unscaledTime < endTime) 
        {
  yield return new WaitForSeconds(0.2f);
        }
        messageText.text = string.Empty;
        messageText.enabled = false;
    }

}
