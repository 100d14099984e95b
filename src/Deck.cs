/*
 * Keeps the draw pile as an ordered list of Card objects. DeckStart creates the list. GenerateDeck
 * builds one card per two-character seed code, or one per index in the legacy version, and creates
 * a single visual top card shown while the pile holds cards. RemoveCard hands cards out from the
 * front of the list. RecieveCard appends returned cards to the back. Call DeckStart before
 * anything that touches the list, and GenerateDeck before RemoveCard or RecieveCard, since those
 * two use the visual top card it creates.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

[RequireComponent(typeof(Proximity))]
public class Deck : CardContainer
{
    /// <summary>
    /// The visible top-of-deck object; it is created once and hidden or shown as the pile empties
    /// and refills.
    /// </summary>
    GameObject cardBack;
    Card cardBackScript;
    /// <summary>
    /// Read only by the legacy GenerateDeck, to get the card back prefab.
    /// </summary>
    Match match;
    GameObject DeckPos;
    public bool deckDone = false;
    /// <summary>
    /// Set by DeckStart, so it points at whichever Deck called DeckStart most recently.
    /// </summary>
    public static Deck script;

    public List<Card> decksCards;

    /// <summary>
    /// Calling this again replaces the list, so the deck loses track of any cards it held.
    /// </summary>
    public void DeckStart()
    {
        script = this;
        decksCards = new List<Card>();
    }

    public void StartDeck()
    {
        if (!deckDone)
        {
            deckDone = true;
        }
        // Match.halt is cleared on every call, not just the first one that sets deckDone.
        Match.halt = false;
    }

    public void SetDeckPosition(GameObject obj)
    {
        DeckPos = obj;
    }

    public void SetMatch(Match match)
    {
        this.match = match;
    }

    public int GetNumCards()
    {
        return decksCards.Count;
    }

    /// <summary>
    /// Always takes index 0, so cards come out in list order, which for a seeded deck is the seed
    /// order. The drawn card is activated because cards sit inactive inside the pile. When the last
    /// card leaves, the visual top is hidden. An empty pile logs an error and returns null.
    /// </summary>
    public Card RemoveCard()
    {
        if(decksCards.Count == 0)
        {
            Debug.LogError("Deck empty when calling remove card");
            return null;
        }
        Card removeCard;
        int randomInt = 0;
        decksCards[randomInt].gameObject.SetActive(true);
        removeCard = decksCards[randomInt];
        decksCards.RemoveAt(randomInt);
        if (decksCards.Count == 0)
        {
            cardBackScript.gameObject.SetActive(false);
        }
        // The drawn card starts with the deck's rotation, so it turns from there toward its next
        // slot.
        removeCard.transform.rotation = this.transform.rotation;
        return removeCard.GetComponent<Card>();
    }

    /// <summary>
    /// The card joins the back of the list, so it is drawn only after every card already in the
    /// pile.
    /// </summary>
    public void RecieveCard(Card card)
    {
        cardBackScript.gameObject.SetActive(true);
        card.SetDestination(this.gameObject);
        card.transform.parent = this.transform;
        // Puts the card at z of -1, and Card keeps using this value as it moves toward the deck.
        card.cardZval = -1;
        // Once the card comes within .001 of the deck position, Card's DisableRoutine deactivates
        // it, except while Match2.shuffling is set.
        card.DisableSelf();
        decksCards.Add(card);
        // Turns the card face down again by showing the back sprite and clearing revealedCard.
        card.ResetSprite();
        card.SetContainer(this);
    }
    /* THIS IS THE OLD FUNCTION THAT GENERATES A RANDOMIZE DECK. DONT DELETE */
    Card GenerateCard(int j)
    {
        Card newCard;

        // Because 6 and 5 share no factor, j from 0 to 29 gives each type-class pair exactly once;
        // for example j = 7 gives type 1 (air) and class 2 (human).
        int type = j % 6; //assigns the type based on which card we are generating out of the max number of cards
        int classType = j % 5;

        Card.Class temp = (Card.Class)classType;
        Card.Type temp2 = (Card.Type)type;

        //asigns a prefab card and assigns its parent as the deck
        GameObject card = Instantiate((GameObject)Resources.Load("Prefabs/Playing Card Back 1"), cardBack.transform.position, transform.rotation);
        newCard = card.GetComponent<Card>();
        newCard.SetCard(temp2, temp);
        newCard.transform.SetParent(this.transform);
        newCard.SetOwner(Match.Actor.Match);
        newCard.revealedCard = false;
        newCard.name = temp2 + "_" + temp + " Card #" + decksCards.Count;
        card.SetActive(false);
        return newCard;
    }

    public void GenerateDeck()
    {
        Debug.LogError("Legacy generate deck being used");
        if (cardBack == null)
        {
            cardBack = Instantiate(match.cardBackPrefab, transform.position, transform.rotation);
            // add script
            cardBackScript = cardBack.GetComponent<Card>();
            cardBack.transform.SetParent(this.transform);
            cardBackScript.SetOwner(Match.Actor.Match);
            cardBackScript.SetDestination(DeckPos);
            cardBackScript.SetAsDeckCard();
        }

        //Generates N-amount of cards for each player
        for (int i = 0; i < Match.numPlayers; i++)
        {
            // Each player adds 30 cards, so for two players the deck gets 60 cards and the pattern
            // repeats.
            int numcards = 30;
            //Genereates the cards needed for each player (The 12 card variation)
            for (int j = 0; j < numcards; j++)
            {
                decksCards.Add(GenerateCard(j));
            }
        }
    }

    /// <summary>
    /// The seed must hold at least numPlayers * 30 codes. DeckShuffler.GenerateSeed(numPlayers)
    /// yields exactly that many, for example 60 for two players.
    /// </summary>
    public void GenerateDeck(List<string> seed, int numPlayers)
    {
        // The visual top is made only on the first call, and later calls reuse it.
        if (cardBack == null)
        {
            cardBack = Instantiate((GameObject)Resources.Load("Prefabs/Playing Card Back 1"), transform.position, transform.rotation);
            // add script
            cardBackScript = cardBack.GetComponent<Card>();
            cardBack.transform.SetParent(this.transform);
            cardBackScript.SetOwner(Match.Actor.Match);
            cardBackScript.SetDestination(DeckPos);
            cardBackScript.SetAsDeckCard();
            cardBack.name = "Decks-visual-top";
            cardBackScript.SetContainer(this); //set the container this is in
        }
        int numCards = 30;
        //Genereates the cards needed for each player (The 12 card variation)
        for (int j = 0; j < numPlayers * numCards; j++)
        {
            // Cards are added in seed order, and that order is the order in which RemoveCard hands
            // them out.
            decksCards.Add(GenerateCard(GetType(seed[j]), GetClass(seed[j])));
        } 

    }
    /// <summary>
    /// The lowercase first character picks the element; any character other than f, a, l, n or e
    /// falls through to water. These letters match DeckShuffler.TypeString.
    /// </summary>
    private Card.Type GetType(string seed)
    {
        if (seed[0] == 'f')
            return Card.Type.fire;
        else if (seed[0] == 'a')
            return Card.Type.air;
        else if (seed[0] == 'l')
            return Card.Type.lightning;
        else if (seed[0] == 'n')
            return Card.Type.nature;
        else if (seed[0] == 'e')
            return Card.Type.earth;
        return Card.Type.water;
    }

    /// <summary>
    /// The uppercase second character picks the class; anything other than W, S, H or B becomes
    /// golem. These letters match DeckShuffler.ClassString.
    /// </summary>
    private Card.Class GetClass(string seed)
    {
        if (seed[1] == 'W')
            return Card.Class.wizard;
        else if (seed[1] == 'S')
            return Card.Class.sprite;
        else if (seed[1] == 'H')
            return Card.Class.human;
        else if (seed[1] == 'B')
            return Card.Class.beast;
        return Card.Class.golem;
    }

    Card GenerateCard(Card.Type type, Card.Class myClass)
    {
        Card newCard = new Card();
        Card.Class temp = myClass;
        Card.Type temp2 = type;

        //asigns a prefab card and assigns its parent as the deck
        GameObject card = Instantiate((GameObject)Resources.Load("Prefabs/Playing Card Back 1"), cardBack.transform.position, transform.rotation);
        newCard = card.GetComponent<Card>();
        newCard.SetCard(temp2, temp);
        newCard.transform.SetParent(this.transform);
        newCard.SetOwner(Match.Actor.Match);
        newCard.revealedCard = false;
        newCard.name = temp2 + "_" + temp + " Card #" + decksCards.Count;
        card.SetActive(false);
        // Every seeded card is also registered in Match2's shared cardList.
        Match2.script.cardList.Add(newCard);
        // The number is the card's index in decksCards at creation, 0 for the first card.
        // Card.FlipCard sends this number to Match2.
        newCard.cardNumber = decksCards.Count;
        return newCard;
    }
}
