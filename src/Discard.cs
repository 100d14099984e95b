using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The top and second cards sit in their own slots, and older cards go in cardList. numCards counts
/// all of them.
/// </summary>
public class Discard : CardContainer
{
    public Card topCard, secondCard;
    public GameObject empty;
    public GameObject topCardPos, secondCardPos;
    public int numCards;
    private bool started;
    private Match match;
    public static Discard script;

    //MonoBehaviour
    private void Start()
    {
        script = this;
    }

    private void Update()
    {
        // Depth is pinned again every frame so the top card always sits at -4, ahead of the second
        // at -2.
        if(topCard != null)
        {
            topCard.cardZval = -4;
        }
        if(secondCard != null)
        {
            secondCard.cardZval = -2;
        }
        
    }

    private void Awake()
    {
        match = GetComponentInParent<Match>();
        cardList = new List<Card>();

        topCardPos = Instantiate(empty, new Vector3(transform.position.x, transform.position.y, 0), transform.rotation);
        topCardPos.transform.parent = transform;
        topCardPos.name = "topCardPosition";
        secondCardPos = Instantiate(empty, new Vector3(transform.position.x, transform.position.y, 0), transform.rotation);
        secondCardPos.transform.parent = transform;
        secondCardPos.name = "secondCardPosition";
        owner = Match.Actor.Match;
    }

    //setter functions (THESE ARE THE ONLY FUNCTIONS WE SHOULD CALVE)
    public void RecieveCard(Card card)
    {
        // A card always arrives face up. EnableSelf stops DisableRoutine from hiding it.
        card.RevealSelf(); //reveal this always when it enters the discard
        card.EnableSelf();
        if (numCards == 0) //if there are no cards its our job to just add the card
        {
            SetTopCard(card);
        }
        else if (numCards == 1) //if there is 1 card, then add the new card AND then set the current one to the 2nd card container
        {
            SetSecondCard(topCard);
            SetTopCard(card);
        }
        else //if there are more cards
        {
            // The displaced second card moves into cardList at z 2. While shuffling it is stacked
            // by count instead; for example, the third listed card gets -3.
            secondCard.transform.parent = transform;
            AddToList(secondCard);
            if(Match2.shuffling)
                secondCard.cardZval = -1 * cardList.Count;
            SetSecondCard(topCard);
            SetTopCard(card);
        }
        numCards++;
        card.SetContainer(this); //set the container this is in
    }

    public void AddToList(Card card)
    {
        //handle a new card, add to list
        card.cardZval = 2;
        cardList.Add(card); 
    }

    /// <summary>
    /// Returns the top card and moves the second up into the top slot. When more than two cards are
    /// held, the last card of cardList, the one buried most recently, fills the second slot. An
    /// empty pile logs and returns null.
    /// </summary>
    public Card SendCard()
    {
        if (numCards == 0)
        {
            Debug.LogError("Sending card from discard when empty!");
        }
        else if (numCards == 1)
        {
            numCards = 0;
            Card sendCard = topCard;
            topCard = null;
            return sendCard; 
        }
        else if (numCards == 2)
        {
            numCards--;
            Card sendCard = topCard;
            SetTopCard(secondCard);
            secondCard = null;
            return sendCard;
        }
        else if (numCards > 2)
        {
            numCards--;
            Card sendCard = topCard;
            SetTopCard(secondCard);
            SetSecondCard(cardList[cardList.Count - 1]);
            cardList.RemoveAt(cardList.Count - 1);
            return sendCard;
        }
        return null;
    }

    //getter functions
    public bool IsTop( Card inCard)
    {
        if (inCard == topCard)
            return true;
        return false;
    }

    //HIDDEN STUFF
    private void SetTopCard(Card inCard)
    {
        inCard.transform.parent = topCardPos.transform;
        inCard.SetDestination(topCardPos.gameObject);
        inCard.cardZval = -4;
        topCard = inCard;
        //NO CALCVALUES FOR DISCARD, she's not a field
    }

    private void SetSecondCard(Card inCard)
    {
        inCard.transform.parent = secondCardPos.transform;
        inCard.SetDestination(secondCardPos.gameObject);
        inCard.cardZval = -2;
        secondCard = inCard;
    }
}
