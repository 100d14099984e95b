using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Proximity is required because SetOwner and OnMouseUp read it to find the card dropped onto.
/// </summary>
[RequireComponent(typeof(Proximity))]
public class Card : MonoBehaviour
{
    bool deckCard, disableSelf, grabbed, dragged;
    public bool rotating;
    private int frameCounter;
    /// <summary>
    /// This is the z depth the card is pinned to while it moves. Containers set it: the deck uses
    /// -1, the field uses -2, the discard top uses -4 and the discard second slot uses -2.
    /// </summary>
    public int cardZval;
    private Proximity proximity;
    private Vector3 velocity = Vector3.zero;

    public Vector3 targetPosition;
    public GameObject cardsAssignedPosition;

    public Match.Actor owner;
    public bool revealedCard, flipReveal;

    public CardContainer container;
    public int cardNumber;

    SpriteRenderer spriteRenderer;

    private Class cardClass;
    private Type cardType;

    //Settter
    public void SetContainer(CardContainer inContainer) //set the container this is in
    {
        container = inContainer;
    }
    //Accessors and Mutators
    public Class GetCardClass() { return cardClass; }
    public void SetCardClass(Class inclass) { cardClass = inclass; }

    public Type GetCardType() { return cardType; }
    public void SetCardType(Type intype) { cardType = intype; }

    //Class is the name of card
    public enum Class { wizard, sprite, human, beast, golem };
    //Type is the element
    public enum Type { fire, air, lightning, nature, earth, water };

    // Use this for initialization
    void Start()
    {
        proximity = base.GetComponentInChildren<Proximity>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        cardZval = -2;
    }

    // Update is called once per frame
    void Update()
    {
        transform.localScale = new Vector3(.4f, .4f, .4f);
        if (!Match.fieldCardFlipped) //this stops a bug
        {
            if (!rotating) //calls diable routine if it is not rotating
            {
                DisableRoutine();
            }
            if (cardsAssignedPosition != null && !grabbed) //if this colider is assinged a position, and we aren't holding this card, then move the colider to that position
            {
                // The card moves toward its slot at 42 units per second. The next line then forces
                // z straight to cardZval, so depth changes at once instead of easing.
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(cardsAssignedPosition.transform.position.x, cardsAssignedPosition.transform.position.y, cardZval), 42 * Time.deltaTime);
                transform.position = new Vector3(transform.position.x, transform.position.y, cardZval);
                // Skipped while flipping or face up, so this does not undo the rotation
                // RevealRoutine applies.
                if (!rotating && !revealedCard)
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, cardsAssignedPosition.transform.rotation, 480 * Time.deltaTime);
            }
            if (grabbed && !rotating && !Match2.PlayerLock()) //if we are holding this card as decided by OnMouseOver
            {
                // The button must be held for 9 frames before a press counts as a drag. A shorter
                // press stays a click and flips the card in OnMouseUp.
                frameCounter++; //this prevents it from being considered a drag immediatly
                if (frameCounter > 8)
                {
                    dragged = true; //tell the code that this card has been dragged. This allows us to diferenciate between clicking and dragging
                    //move the card
                    //get the mouse position of left mouse button
                    targetPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    targetPosition.z = -6;

                    // && binds tighter than ||, so the card follows the mouse if it belongs to the
                    // current player or if it is the top card of the discard.
                    if (owner ==  Match2.currentPlayersTurn || container.GetType() == typeof(Discard) && ((Discard)container).IsTop(this)) //need to check if this is card is on top.
                    { //move the card to that position
                        transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, 0.05f, 1000f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// This hides a disabled card once it is within 0.001 of its slot, but not while shuffling.
    /// Deck.RemoveCard activates it again.
    /// </summary>
    void DisableRoutine()
    {
        if (disableSelf && !Match2.shuffling)
        {
            if (Vector2.Distance(new Vector2(transform.position.x, transform.position.y), new Vector2(cardsAssignedPosition.transform.position.x, cardsAssignedPosition.transform.position.y)) < .001f)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
    }
    //Setters
    public void SetAsDeckCard()
    {
        deckCard = true;
    }
    public void SetDestination(GameObject gameObj) { cardsAssignedPosition = gameObj; }

    public void SetOwner(Match.Actor owner)
    {
        this.owner = owner;
        // Proximity is fetched again because Deck calls SetOwner right after Instantiate, before
        // Start has run.
        proximity = base.GetComponentInChildren<Proximity>();
        proximity.SetOwner(owner);
    }

    public void SetCard(Type assignedCardType, Class assignedCardClass)
    {
        cardType = assignedCardType;
        cardClass = assignedCardClass;
    }

    public void SetCard(Card card)
    {
        cardType = card.cardType;
        cardClass = card.GetCardClass();
    }

    private void OnMouseDown()
    {
        grabbed = true;
        if(!Match2.PlayerLock() && container.GetType() == typeof(Deck)) //if this a card on the deck, q and clic on the deck DEBUGGING
        {
            Match2.script.ExtraCardCALL();
        }
    }

    void ExtraCardClientRequest()
    {
        Match2.script.ExtraCardClientRequest();
    }

    void CallMatchSwap(Card tempCard, CardContainer container2)
    {
        // There are only three container kinds. Passing these checks means one card sits on a
        // Field and the other on the Discard, and SwapCALL gets the Field-side card with its
        // field.
        if (tempCard.container.GetType() != container.GetType() && tempCard.container.GetType() != typeof(Deck) && container.GetType() != typeof(Deck))
        {
            if (tempCard.container.GetType() == typeof(Field))
            {
                Match2.script.SwapCALL(tempCard, (Field) tempCard.container);
            }
            else
            {
                Match2.script.SwapCALL(this, (Field) container);
            }
        }
    }

    private void OnMouseUp()
    {
        grabbed = false;
        // A swap is tried only when the card is released next to another card after a real drag.
        if (!proximity.IsListEmpty() && !rotating)
        {
            Card tempCard = proximity.GetClosest().GetComponent<Proximity>().card;
            if (tempCard != null && tempCard.container != null && dragged)
            {
                //swap positions
                CallMatchSwap(tempCard, tempCard.container);
            }
        }
        // A click with no drag flips only this player's own face-down card, on their turn, when
        // input is not locked.
        if (!dragged && owner == Match2.currentPlayersTurn && !Match2.PlayerLock() && !revealedCard)
        {
            FlipCard();
        }
        dragged = false;
        frameCounter = 0;
    }

    /// <summary>
    /// The flip goes through Match2 by cardNumber. FlipCardBase runs the animation directly.
    /// </summary>
    public void FlipCard()
    {
        Match2.script.FlipCardCALL(cardNumber);
    }

    public void FlipCardBase()
    {
        StartCoroutine(RevealRoutine());
    }

    /// <summary>
    /// Unlike FlipCardBase, this does nothing if the card is already face up.
    /// </summary>
    public void RevealSelf()
    {
        if (!revealedCard)
        {
            StartCoroutine(RevealRoutine());
        }
    }

    private void SpriteSwap()
    {
        spriteRenderer.sprite = Match2.script.cardFrontSprite;
    }

    public void ResetSprite()
    {
        spriteRenderer.sprite = Match2.script.cardBackSprite;
        revealedCard = false;
    }

    public void DisableSelf()
    {
        disableSelf = true;
    }

    public void EnableSelf()
    {
        disableSelf = false;
    }
    
    IEnumerator RevealRoutine()
    {
        // The card is marked face up before the rotating check, so a reveal that exits early still
        // counts as revealed.
        revealedCard = true;
        if (rotating)
            yield break;
        rotating = true;
        // The flip is 60 steps of 3 degrees, which makes 180 degrees, with at least 0.01 s per
        // step. The sprite changes at step 30 (90 degrees), when the card is edge-on.
        for (int i = 0; i < 30 * 2; i++)
        {
            if (i == 30)
            {
                SpriteSwap();
                revealedCard = true;
            }
            transform.Rotate(new Vector3(0, 3, 0));
            yield return new WaitForSeconds(.01f);
        }
        Match2.script.CalcScores();
        // This snaps the y angle to exactly 180 so stepping errors do not build up.
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 180f, transform.localEulerAngles.z);
        if (flipReveal)
        {
            yield return new WaitForSeconds(.2f);
            Match.script.AdvanceTurn();
        }
        // A face-up card changes its field's score, so the field recalculates after the reveal.
        if (this.container.GetType() == typeof(Field))
        {
            ((Field)this.container).CalcValues();
        }
        rotating = false;
    }
}
