using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Runs one match: fields, deck, discard, turn order, rounds and scoring. Match2.script points at
/// the started instance so other components can reach it. Player actions go through the CALL
/// methods. These run the BASE action directly in a local match or forward a request to
/// MatchController otherwise.
/// </summary>
public class Match2 : MonoBehaviour{
    /// <summary>
    /// numPlayers drives the loops over fields and scores. scores has 4 rows and playerNames 4
    /// entries, so a value above 4 indexes out of range.
    /// </summary>
    public static int numPlayers = 4;
    public static Match.Actor currentPlayersTurn;
    private Match.Actor finalTurn;
    private int currRound;
    private bool gotExtraCard;
    /// <summary>
    /// lockActions is a counter, not a flag. Each coroutine adds one when it starts and removes one
    /// when it ends, and actions are blocked while it is above zero. Every increment needs its
    /// matching decrement or the match stays locked.
    /// </summary>
    public static int lockActions;
    private bool started;
    private bool initDealCall;
    private bool RPCtimeout;
    public static bool shuffling;
    private bool lockBypass;

    private bool finalRotation;
    private bool endedRound;
    public static Match2 script;
    public static int myPlayerNumber;
    public string[] playerNames;
    public int[] startingPlayers;
    private List<string> seedsList;
    public Field[] fields;
    public List<Card> cardList;
    public static bool localMatch = true;
    /// <summary>
    /// Columns 0 to 2 hold round scores; column 3 holds the total that OverallWinner writes.
    /// </summary>
    public static int[,] scores;//first is person number and the second is the round number
    public List<int> tieList;
    //used for server communication
    public string usernames;//get from server
    public string round1;//send over for server scoreboard
    public string round2;
    public string round3;
    private float turnLength = 10.0f;

    //turn info
    private int totalRounds = 1 ;//get from server
    public List<GameObject> playerPositions;//just the use to place people evenly for now. 
    //two decks spots
    public GameObject DeckPos;
    public GameObject DiscardPos;
    public  Sprite cardFrontSprite;
    public  Sprite cardBackSprite;
    //these are the unit cards
    public Sprite golem;
    public Sprite human;
    public Sprite sprite;
    public Sprite wizard;
    public Sprite beast;
    //these are the modifier cards
    public Sprite fire;
    public Sprite water;
    public Sprite air;
    public Sprite earth;
    public Sprite nature;
    public Sprite lightning;
    //cover panel
    public Image coverPanel;
    // sets up the initial scores and the values for the players in the match, starts the fields sets up the decks and all that nice stuff.
    private void Start(){
        //initialize scores in the beginning
        scores = new int[4,4];
        tieList = new List<int>();
        cardList = new List<Card>();
        seedsList = new List<string>();
        playerNames = new string[] { "Player 1", "Player 2", "Player 3", "Player 4" };
        startingPlayers = new int[3];
        fields = new Field[numPlayers];
        script = this;
        CreateFields();
        Deck deck = CreateDeck();
        deck.DeckStart();
        CreateDiscard();
        if (localMatch) {
            StartLocalMatch();
        }
    }
    //checks to see if all the cards have been spawned in properly at the start, and if they are it calls the InitialDeal function.
    //then checks whether the final rotation has come back around to end the round or the game.
    private void Update(){
        if (started) {
            // The initial deal starts only once 30 cards per player exist (120 with four players).
            // initDealCall stops it repeating each frame, and RoundEnding clears it so the next
            // round deals again.
            if (cardList.Count == 30 * numPlayers && !initDealCall) {
                initDealCall = true;
                StartCoroutine(InitialDeal());
                endedRound = false;
                finalRotation = false;
                finalTurn = Match.Actor.Match;
                // The first turn timer gets five extra seconds to cover the deal.
                Timer.script.StartTimer(turnLength + 5.0f, "ForcePlayerTurn");
                
            }
            // The round ends when play returns to the player who revealed their tenth card, and
            // only once no coroutine holds the lock. endedRound stops this from firing again on
            // later frames.
            if (finalRotation &&  currentPlayersTurn == finalTurn && PlayerLock() && !endedRound ){
                Timer.script.ResetTimer();
                endedRound = true;
                // currRound is zero-based. With totalRounds 3, rounds 0 and 1 end through
                // RoundEnding and round 2 through GameEnding.
                if (currRound != totalRounds -1) {
                    StartCoroutine(RoundEnding());
                }else{
                    StartCoroutine(GameEnding());
                }
            }
        }
    }
    //spawns the field for each player at its position, rotated 90 degrees further per player starting at -180.
    private void CreateFields() {
        for (int i = 0; i < numPlayers ; i++) {
            GameObject field = Instantiate(Resources.Load("Prefabs/Field"),  new Vector3(transform.position.x , transform.position.y, transform.position.z), transform.rotation,playerPositions[i].transform) as GameObject;
            // Example: player 0 gets -180, player 1 gets -90, player 2 gets 0, player 3 gets 90
            // degrees.
            field.GetComponent<Field>().SetRotation(i *90f - 180);
            field.transform.name = "Field_" + (i + 1);
            // Field i belongs to Match.Actor i. AdvanceTurn and ForcePlayerTurn rely on this when
            // they index fields by currentPlayersTurn.
            field.GetComponent<Field>().SetOwner((Match.Actor) i);
            fields[i] = field.GetComponent<Field>();
        }
    }
    //this function should be called in start  once, what who does is sets up a deck, an sets the position down to where the deck position point game object is held, then returns the deck script when it is done 
    private Deck CreateDeck() {
        GameObject deck = Instantiate(Resources.Load("Prefabs/Deck"), DeckPos.transform.position, DeckPos.transform.rotation, transform) as GameObject;
        deck.transform.SetParent(DeckPos.transform);
        deck.GetComponent<Deck>().SetDeckPosition(DeckPos);
        return deck.GetComponent<Deck>();
    }
    //creates discard position same as above, only just finds the discard position object. 
    private void CreateDiscard() {
        GameObject dis = Instantiate(Resources.Load("Prefabs/Discard"), DiscardPos.transform.position, DiscardPos.transform.rotation, transform) as GameObject;
        dis.transform.SetParent(DiscardPos.transform);
    }
    //sets the starting player for the current round.
    private void SetStartingTurn() {
        currentPlayersTurn = (Match.Actor) startingPlayers[currRound];
    }  
    #region CLIENT CALL SEND COMMANDS
    //called when the player wants to make a swap of there card. it sends a command to the match controller and sets the timeout. 
    public void MatchSwapClientRequest(int cardNum) {
        MatchController.script.MatchSwapClientRequest(cardNum);
        RPCtimeout = true;
        // Started by name so that AdvanceTurn can stop it with StopCoroutine("SetRPCtimeout").
        StartCoroutine("SetRPCtimeout");
    }
    //clicks a skip turn button, sets the timout, then a command also to help me recieve it in match controller. 
    public void SkipTurnClientRequest() {
        MatchController.script.SkipTurnClientRequest();
        RPCtimeout = true;
        StartCoroutine("SetRPCtimeout");
    }
    //requests the extra card from the match controller. 
    public void ExtraCardClientRequest(){
        MatchController.script.ExtraCardClientRequest();
        // Unlike the other requests, this sets no timeout; gotExtraCard alone blocks a second
        // request this turn.
        gotExtraCard = true;
    }
    //the flip card that is pending. only need to send the index of the card that is selected. 
    public void FlipCardClientRequest(int index){
        MatchController.script.FlipCardsClientRequest(index);
        RPCtimeout = true;
        StartCoroutine("SetRPCtimeout");
    }
    #endregion
    //sets the number of the local player. 
    public void SetPlayerNumber(int num){
        myPlayerNumber = num;
    }
    //set up the players names first.. 
    public void SetPlayerNames(string a, string b, string c, string d) {
        playerNames[0] = a;
        playerNames[1] = b;
        playerNames[2] = c;
        playerNames[3] = d;
        UpdateScores();
    }
    public void SetStartingPlayers(int a, int b, int c) {
        startingPlayers[0] = a;
        startingPlayers[1] = b;
        startingPlayers[2] = c;
    }
    #region Start Match
    //this is starting the network game with the seeds of the deck that were passed to it.. 
    public void StartNetworkGame(string deckSeed){
        NewScoreboard.script.ToggleVisible();
        ChatBox.script.ToggleVisible();
        seedsList = DeckShuffler.ConvertToList(deckSeed);
        Deck.script.GenerateDeck(seedsList, numPlayers);
        started = true;
        UpdateScores();
    }
    //starts a local match with a newly generated deck seed.
    public void StartLocalMatch(){
        NewScoreboard.script.ToggleVisible();
        ChatBox.script.ToggleVisible();
        started = true;
        Deck.script.GenerateDeck(DeckShuffler.GenerateSeed(numPlayers), numPlayers);
        UpdateScores();

    }

    #endregion
    #region Match Calls
    //this command is called first if coming from the client, or straight to the meat BASE command on local calls
    public void ExtraCardCALL() {
        // && binds tighter than ||, so lockBypass alone is enough and skips both the extra-card
        // and permission checks.
        if (!gotExtraCard && PermissionCheck() || lockBypass) {
            if (localMatch) {
                ExtraCardBASE();
            } else {
                MatchController.script.ExtraCardClientRequest();
            }
        }
    }
    //if its not local, its gotta call and send a message locally to.
    public void SwapCALL(Card fieldCard, Field field) {
        if (PermissionCheck()) {
            if (localMatch) {
                SwapBASE(fieldCard, field, Discard.script);
            } else {
                MatchController.script.MatchSwapClientRequest(fieldCard.cardNumber);
            }
        }
    }
    //skips the current player's turn. 
    public void SkipTurnCALL() {
        if (PermissionCheck()) {
            if (localMatch) {
                SkipTurnBASE();
            } else {
                MatchController.script.SkipTurnClientRequest();
            }
        }
    }
    //calls the flip card locally
    public void FlipCardCALL(int card) {
        if (PermissionCheck()) {
            if (localMatch) {
                FlipCardBASE(card);
            } else {
                MatchController.script.FlipCardsClientRequest(card);
            }
        }
    }
    #endregion
    #region Match Base Actions
    //deals the extra card onto the discard pile. 
    public void ExtraCardBASE() {
        Deal();
        gotExtraCard = true;
    }
    //swaps the field card with the top of the discard pile, sending them both over to the swapping areas.
    public void SwapBASE(Card fieldCard, Field field, Discard discard) {
        // Cards sent to the discard become owned by Match, and cards placed on a field take that
        // field's owner.
        Card fieldToDiscard = field.SendCard(fieldCard);
        Card discardToField = discard.SendCard();
        discardToField.RevealSelf();
        discardToField.SetOwner(field.owner);
        field.RecieveCard(discardToField);
        fieldToDiscard.RevealSelf();
        fieldToDiscard.SetOwner(Match.Actor.Match);
        discard.RecieveCard(fieldToDiscard);
        AdvanceTurn();
    }
    //this is for the remote versions, rather than the up above. 
    public void SwapBASE(int index) {
        // The field is found through the card's container, so index must name a card that is
        // currently on a field.
        Card fieldToDiscard = ((Field)cardList[index].container).SendCard(cardList[index]);
        Card discardToField = Discard.script.SendCard();
        discardToField.RevealSelf();
        discardToField.SetOwner(((Field)cardList[index].container).owner);
        ((Field)cardList[index].container).RecieveCard(discardToField);
        fieldToDiscard.RevealSelf();
        fieldToDiscard.SetOwner(Match.Actor.Match);
        Discard.script.RecieveCard(fieldToDiscard);
        AdvanceTurn();
    }
    //passes up the person's turn
    public void SkipTurnBASE() {
        AdvanceTurn();
    }
    //flips the card that was selected. 
    public void FlipCardBASE(int card) {
        cardList[card].FlipCardBase();
        AdvanceTurn();
    }
    public void FlipAllBASE() {
        for (int i = 0; i < numPlayers; i++) {
            fields[i].RevealAllCards();
        }
        CalcNumRevealed();
    }
    //advances the player turn. to the camera set up. 
    public void AdvanceTurn() {
        // Each new turn restarts the timer with three seconds of slack; when it expires,
        // ForcePlayerTurn acts for the player.
        Timer.script.StartTimer(turnLength +3.0f, "ForcePlayerTurn");
        StopCoroutine("SetRPCtimeout");
        StartCoroutine(PushCameraPos());
        // Reveals are counted before the turn moves on, so they belong to the player who just
        // acted. Only the first player to reach ten sets finalTurn.
        if (!finalRotation) {
            fields[(int)currentPlayersTurn].CountRevealedCards();
            if (fields[(int)currentPlayersTurn].numRevealed == 10) {
                finalRotation = true;
                finalTurn = currentPlayersTurn;
            }
        }
        // Example with four players: index 3 wraps to 0.
        currentPlayersTurn = (Match.Actor)(((int)currentPlayersTurn+1) % numPlayers);//cycles the current players turn to the next persons turn
        gotExtraCard = false;
        RPCtimeout = false;
        CalcScores();
        UpdateScores();
    }
    //deals a card from the deck to the discard pile, logging an error when the deck has run out. 
    public void Deal() {
        // With an empty deck only an error is logged and no card reaches the discard.
        if (Deck.script.GetNumCards() == 0) {
            Debug.LogError("Recycle routine");
        } else {
            Discard.script.RecieveCard(Deck.script.RemoveCard());
        }
    
    }
    #endregion
    #region Helper Methods
    //this is the general set of checks for letting a player get controll: it must be their turn, with no pending server timeout and no action lock. 
    public bool PermissionCheck() {
        // In a local match any player may act; online, only the local player may act, and only on
        // their own turn.
        if (localMatch || myPlayerNumber == (int)currentPlayersTurn) {
            if (!RPCtimeout && !PlayerLock()) {
                return true;
            }
        }
        return false;
    }
    //called when the turn timer runs out: flips a random unflipped card, or skips the turn when all cards are revealed. 
    public void ForcePlayerTurn() {
        // numRevealed holds whatever the last CountRevealedCards left; AdvanceTurn and FlipAllBASE
        // refresh it.
        if (fields[(int) currentPlayersTurn].numRevealed != 10) {
            fields[(int) currentPlayersTurn].GetRandomUnflippedCard().FlipCard();
        } else {
            // SkipTurnCALL goes through PermissionCheck, so a forced skip does nothing while
            // actions are locked.
            SkipTurnCALL();
        }
    }
    //calculates the scores for all the players.. 
    public void CalcScores() {
        foreach (Field field in fields)
        {
            field.CalcValues();
        }
    }
    public static bool PlayerLock() {
        if (lockActions <= 0) {
            return false;
        }
        return true;
    }
    //stores every player's field value for the current round and refreshes the scoreboard.
    public void UpdateScores() {
        for (int i = 0; i < numPlayers; i++) {
            scores[i, currRound] = fields[i].fieldValue;
        }
        if (NewScoreboard.script != null) {
            NewScoreboard.script.UpdateScoreboard();
        }
    }
    //counts the revealed cards on every field.
    public void CalcNumRevealed() {
        foreach (Field field in fields) {
            field.CountRevealedCards();
        }
    }

    #endregion
    #region End Game Methods
    //checks to see which player has the highest score this round, return that person number
    public Match.Actor RoundWinner() {
        // Strict > means a tie goes to the lowest-numbered player.
        int max = -12111321;
        int maxPlayer = 0;

        for (int i = 0; i < numPlayers; i++) {
            if (scores[i, currRound] > max) {
                max = scores[i, currRound];
                maxPlayer = i;
            }
        }
        return (Match.Actor) maxPlayer;
    }
    //totals every player's rounds, tracks ties, and returns the overall winner. 
    public Match.Actor OverallWinner() {
        // Writes each total into scores[i, 3]. The equality test runs before the greater-than
        // test; in the other order a new leader would be added twice. Player 0 always clears the
        // list, so repeated calls rebuild it rather than append. Example: totals 10, 12, 12, 8
        // give winner 1 and tieList {1, 2}.
        int max = -12111321;
        int maxPlayer = 0;
        for (int i = 0; i < numPlayers; i++) {
            scores[i, 3] = 0;
            for (int j = 0; j < totalRounds; j++) {
                scores[i, 3] += scores[i, j];
            }
            if (max == scores[i, 3]) {
                tieList.Add(i);
            }
            if (scores[i, 3] > max) {
                tieList.Clear();
                tieList.Add(i);
                max = scores[i, 3];
                maxPlayer = i;
            }
        }
        return (Match.Actor) maxPlayer;
    }
    #endregion
    #region ENUMERATORS
    //the one that starts the beginning. 
    IEnumerator InitialDeal() {
        // Cards go out one at a time, each player in turn, Field.fieldSize*2 per player.
        lockActions++;
        coverPanel.enabled = false;
        yield return new WaitForSeconds(.1f);

        for (int i = 0; i < Field.fieldSize*2; i++){
            for (int p = 0; p < numPlayers; p++){
                Card tempCard = Deck.script.RemoveCard();
                fields[p].RecieveInitialCards(tempCard);
                yield return new WaitForSeconds(.02f);
            }
        }
        // RoundStartTurnCard takes its own lock before its first yield, so lockActions never
        // reaches zero between the two coroutines.
        StartCoroutine(RoundStartTurnCard());
        lockActions--;
    }
    //blocks actions for a while when waiting on the server 
    IEnumerator SetRPCtimeout() {
        RPCtimeout = true;
        yield return new WaitForSeconds(2f);
        RPCtimeout = false;
    }
    //the countdown while the card flip is happening, then moves the camera and deck
    IEnumerator PushCameraPos() {
        lockActions++;
        yield return new WaitForSeconds(1.6f);
        CameraMovement.script.SetCameraTarget();
        DeckMover.script.AdjustPosition();
        lockActions--;
    }
    //sets the starting player of the round and deals the first card to the discard pile. 
    IEnumerator RoundStartTurnCard() {
        lockActions++;
        yield return new WaitForSeconds(0.1f);
        DeckMover.script.AdjustPosition();
        currentPlayersTurn = (Match.Actor) startingPlayers[currRound];
            CameraMovement.script.SetCameraTarget();
            DeckMover.script.AdjustPosition();
        // Waits while every card exists but the deck list is empty, logging on each pass; it
        // continues once the deck holds cards.
        while (cardList.Count == numPlayers * 30 && Deck.script != null && Discard.script != null && Deck.script.decksCards.Count == 0 ) {
            Debug.LogError(" deck num cards is " + Deck.script.decksCards.Count +" or "+ Deck.script.GetNumCards());
            if (Deck.script == null) {
                Debug.LogError("deckscript is null");
            }
            if (Discard.script == null) {
                Debug.LogError("discardscript is null");
            }
            if (cardList.Count != numPlayers * 30){
                Debug.LogError("cardList problem");
            }
            yield return new WaitForSeconds(0.05f);
        }
        lockBypass = true;
        ExtraCardBASE();
        lockBypass = false;
        // Cleared after the opening deal so the starting player can still take their own extra
        // card.
        gotExtraCard = false;
        lockActions--;
    }
    //reveals all cards, announces the round winner, then gathers every card back into the deck for the next round.
    IEnumerator RoundEnding() {
        lockActions++;
        DeckMover.script.SetTarget(gameObject);
        yield return new WaitForSeconds(1f);
        FlipAllBASE();
        yield return new WaitForSeconds(3f);
        UpdateScores();
        yield return new WaitForSeconds(.1f);
        CameraMovement.script.SetCameraTarget(0);
        // RoundWinner is read before currRound++ so the message names the round just finished,
        // shown 1-based.
        ChatBox.script.RecieveMessage(playerNames[(int)RoundWinner()] + " won round " + (currRound+1) + " with a score of " + scores[(int)RoundWinner(), currRound] + "!", "EOS");
        TextMessage.script.DisplayMessage(playerNames[(int)RoundWinner()] + " won round " + (currRound+1) + " with a score of " + scores[(int)RoundWinner(), currRound] + "!");
        // From here UpdateScores writes to the next round's column and SetStartingTurn uses the
        // next starting player.
        currRound++;
        yield return new WaitForSeconds(1f);
        shuffling = true;
        DeckMover.script.SetTarget(gameObject);
        for (int i = 0; i < numPlayers; i++){
            Field field = fields[i];
            // Five unit and five modifier cards per field, the same ten that count toward the
            // final rotation.
            for (int j = 0; j < 5; j++){
                Discard.script.RecieveCard(field.SendCard(field.unitCards[j]));
                yield return new WaitForSeconds(.05f);
            }
            for (int j = 0; j < 5; j++){
                Discard.script.RecieveCard(field.SendCard(field.modifierCards[j]));
                yield return new WaitForSeconds(.05f);
            }
            field.numCards = 0;
        }
        yield return new WaitForSeconds(2f);
        while (Discard.script.numCards != 0) {
            Deck.script.RecieveCard(Discard.script.SendCard());
            yield return new WaitForSeconds(.02f);
        }
        yield return new WaitForSeconds(3f);
        // Lets Update start the next round's deal.
        initDealCall = false;
        shuffling = false;
        lockActions --;
    }
    //what happens when the last round is over: announces the round and overall winners, then returns from the match.
    IEnumerator GameEnding(){
        lockActions++;
        DeckMover.script.SetTarget(gameObject);
        FlipAllBASE();
        yield return new WaitForSeconds(3f);
        UpdateScores();
        yield return new WaitForSeconds(.1f);
        // Camera targets here are the winner index plus one; RoundEnding passes 0.
        CameraMovement.script.SetCameraTarget((int)RoundWinner() + 1);
        ChatBox.script.RecieveMessage(playerNames[(int) RoundWinner()] + " won round " + (currRound+1) + " with a score of " + scores[(int) RoundWinner(), currRound] + "!", "EOS");
        TextMessage.script.DisplayMessage(playerNames[(int) RoundWinner()] + " won round " + (currRound+1) + " with a score of " + scores[(int) RoundWinner(), currRound] + "!");
        currRound++;
        yield return new WaitForSeconds(3f);
        ChatBox.script.RecieveMessage(playerNames[(int) OverallWinner()] + " won the game with a score of " + scores[(int) OverallWinner(), 3] + "!", "EOS");
        TextMessage.script.DisplayMessage(playerNames[(int) OverallWinner()] + " won the game with a score of "+ scores[(int) OverallWinner(), 3] + "!");
        yield return new WaitForSeconds(3f);
        // Ties are announced only when more than one player shares the top total.
        if(tieList.Count != 1) {
            for (int i = 0; i < tieList.Count; i++) {
                ChatBox.script.RecieveMessage(playerNames[tieList[i]] + " Tied for the win!", "EOS");
            }
               
        }
        yield return new WaitForSeconds(10f);
        lockActions--;
        // The lock is released before leaving the match.
        MatchController.script.ReturnFromMatch();
        
    }
    //moves the discard pile back into the deck. 
    IEnumerator RecycleDiscard() {
        lockActions++;
        while (Discard.script.numCards != 0) {
            Deck.script.RecieveCard(Discard.script.SendCard());
            yield return new WaitForSeconds(.03f);
        }
        lockActions--;
    }
    #endregion
    #region SERVER COMMUNICATIONS
    //updates the server scoreboard
    public void UpdateServerScoreboard() {
        MatchController.script.SendServerScoreboard(usernames, round1, round2, round3);
    }
    #endregion
}
