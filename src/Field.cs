/*
 * Holds one player's ten cards: five units in a lower row and five modifiers in an upper row, with
 * each index pairing a unit with the modifier above it. Awake creates the slot positions.
 * RecieveInitialCards deals cards in fixed order, and RecieveCard and SendCard fill and empty
 * slots during play. CalcValues, which Card runs after a card finishes flipping inside a Field,
 * scores only face-up cards. It first finds cancelled slot pairs, then adds the unit values, then
 * adds the modifier bonuses, and leaves the total in fieldValue. The counting and scoring loops
 * read every slot, so all ten slots must hold cards.
 */
using System.Collections.Generic;
using UnityEngine;

public class Field : CardContainer
{
    /// <summary>
    /// Five slot pairs per field; every array here and every scoring loop uses this length.
    /// </summary>
    static public readonly int fieldSize = 5;

    /// <summary>
    /// unitCards[i] and modifierCards[i] form one pair at the same x offset, and that pairing
    /// drives cancellation and same-slot bonuses.
    /// </summary>
    public Card[] unitCards;
    public Card[] modifierCards;

    public GameObject[] unitPositions;
    public GameObject[] modifierPositions;

    public int numCards;
    public GameObject fieldPositionPrefab;
    public int fieldValue;

    public int numRevealed;
    public bool allRevealed;
    /// <summary>
    /// Not read or written anywhere in this class.
    /// </summary>
    public bool alreadyFlipped;

    //MonoBehaviour
    private void Awake()
    {
            unitCards = new Card[fieldSize];
            modifierCards = new Card[fieldSize];
        unitPositions = new GameObject[fieldSize];
        modifierPositions = new GameObject[fieldSize];

        GenerateSlots();
    }

    //Setters
    public void SetOwner(Match.Actor owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Gathers every face-down card from both rows and picks one uniformly at random. It returns
    /// null only when all ten cards are face up.
    /// </summary>
    public Card GetRandomUnflippedCard()
    {
        List<Card> unflippedCards = new List<Card>();
        for (int i = 0; i < 5; i++)
        {
            if(unitCards[i].revealedCard == false)
            {
                unflippedCards.Add(unitCards[i]);
            }
            if(modifierCards[i].revealedCard == false)
            {
                unflippedCards.Add(modifierCards[i]);
            }
        }
        if(unflippedCards.Count < 1) //should never be possible
        {
            return null;
        }
        int randomInt = Random.Range(0, unflippedCards.Count);
        return unflippedCards[randomInt];
    }

    /// <summary>
    /// Slot x offsets spread out from the centre, alternating sides. For the unit row, i = 0 to 4
    /// gives 0, -2.5, +2.5, -5 and +5. The modifier row, i = 5 to 9, gives the same offsets, so
    /// each modifier sits directly above its unit.
    /// </summary>
    private void GenerateSlots()
    {
        int counterEven = 0;
        int counterOdd = 1;
        GameObject temp;

        for (int i = 0; i < fieldSize * 2; i++)
        {
            // At i = 5 the odd index comes first, so the counters swap starting values and the
            // modifier row also begins at offset 0.
            if (i == 5)
            {
                counterOdd = 0;
                counterEven = 1;
            }
            Vector3 pos = transform.localPosition;
            if (i >= 5)
            {
                if (i % 2 == 0)
                {
                    pos.x -= (counterEven % 5) * 2.5f;
                    counterEven++;
                }
                else
                {
                    pos.x += (counterOdd % 5) * 2.5f;
                    counterOdd++;
                }
            }
            else
            {
                if (i % 2 == 0)
                {
                    pos.x += (counterEven % 5) * 2.5f;
                    counterEven++;
                }
                else
                {
                    pos.x -= (counterOdd % 5) * 2.5f;
                    counterOdd++;
                }
            }

            if (i >= 5)
            {
                pos.y += 3.4f;
            }
            // Units end at y - 3.8, and modifiers at y - 3.8 + 3.4, which is y - 0.4.
            pos.y -= 3.8f;  
            temp = GameObject.Instantiate(fieldPositionPrefab, pos, transform.rotation);
            temp.transform.parent = this.transform;
            if (i >= 5)
            {
                // Both rows are named from 1 to 5; for example i = 5 becomes ModifierPosition_1.
                temp.name = "ModifierPosition_" + (i - 4);
            }
            else
            {
                temp.name = "UnitPosition_" + (i + 1);
            }
            // The position is assigned again as a local position after parenting, so the offsets
            // are relative to the field.
            temp.transform.localPosition = pos;
            temp.transform.rotation = this.transform.rotation;
            temp.transform.rotation = new Quaternion(this.transform.rotation.x, this.transform.rotation.y, this.transform.rotation.z - 180, this.transform.rotation.w);
            if (i >= 5)
            {
                modifierPositions[i - 5] = temp;
            }
            else
            {
                unitPositions[i] = temp;
            }
        }
    }

    public void SetRotation(float inputRotation)
    {
        transform.Rotate(0f, 0f, inputRotation, Space.Self);
    }

    /// <summary>
    /// The first five cards dealt fill unit slots 0 to 4 in order, and the next five fill modifier
    /// slots 0 to 4. Each card is made face down, given this field's owner, and parented under its
    /// slot.
    /// </summary>
    public void RecieveInitialCards(Card card)
    {
        numRevealed = 0;
        card.cardZval = -2;
        allRevealed = false;
        card.EnableSelf();
        card.revealedCard = false;
        card.SetOwner(owner);
        // A full field, ten cards, is reported through the log.
        if (numCards == 10)
        {
            Debug.LogError("Too many cards in this field");
        }
        if (numCards < 5)
        {
            unitCards[numCards] = card;
            card.SetDestination(unitPositions[numCards]);
            card.gameObject.transform.SetParent(unitPositions[numCards].transform);
        }
        else
        {
            modifierCards[numCards - 5] = card;
            card.SetDestination(modifierPositions[numCards - 5]);
            card.gameObject.transform.SetParent(modifierPositions[numCards - 5].transform);
        }
        numCards++;
        card.SetContainer(this); //set the container this is in

    }

    /// <summary>
    /// Recounts face-up cards across both rows. allRevealed becomes true only when all ten are face
    /// up. It is never set back to false here; only RecieveInitialCards clears it.
    /// </summary>
    public void CountRevealedCards()
    {
        numRevealed = 0;
        for (int i = 0; i < Field.fieldSize; i++)
        {
            if(unitCards[i].revealedCard)
            {
                numRevealed++;
            }
            if(modifierCards[i].revealedCard)
            {
                numRevealed++;
            }
        }
        if(numRevealed >= fieldSize * 2)
        {
            allRevealed = true;
        }
    }

    /// <summary>
    /// Cards that are already face up are skipped by Card.RevealSelf, so only face-down cards flip.
    /// </summary>
    public void RevealAllCards()
    {
        for(int i = 0; i < fieldSize; i++)
        {
            modifierCards[i].RevealSelf();
            unitCards[i].RevealSelf();
        }

    }

    //handlecard
    public void RecieveCard(Card card)
    {
        // Places a card in the first empty slot, scanning units 0 to 4 before modifiers 0 to 4. If
        // no slot is empty, the card still gets this container but no destination.
        card.SetContainer(this); //set the container this is in
        card.EnableSelf();
        card.cardZval = -2;
        for (int i = 0; i < fieldSize * 2; i++)
        {
            if (i < fieldSize)
            {
                if (unitCards[i] == null)
                {
                    unitCards[i] = card;
                    card.SetDestination(unitPositions[i].gameObject);
                    card.transform.parent = unitPositions[i].transform;
                    break;
                }
            }
            else
            {
                if (modifierCards[i - fieldSize] == null)
                {
                    modifierCards[i - fieldSize] = card;
                    card.SetDestination(modifierPositions[i - fieldSize].gameObject);
                    card.transform.parent = modifierPositions[i - fieldSize].transform;
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Empties every slot that holds this card and returns the card whether or not it was found.
    /// numCards is left unchanged.
    /// </summary>
    public Card SendCard(Card card)
    {
        for (int i = 0; i < fieldSize * 2; i++)
        {
            if (i < 5)
            {
                if (unitCards[i] == card)
                {
                    unitCards[i] = null;
                }
            }
            else
            {
                if (modifierCards[i - 5] == card)
                {
                    modifierCards[i - 5] = null;
                }
            }
        }
        return card;
    }

    /// <summary>
    /// The order matters: the skip list must exist before either scoring pass reads it. For
    /// example, suppose slot 0 has a golem earth unit under a lightning modifier, and slot 1 has a
    /// human fire unit under an air beast modifier, with all four face up. Slot 0 is cancelled, and
    /// slot 1 scores 2 for the human plus 3 for the beast bonus, a total of 5.
    /// </summary>
    public void CalcValues()
    {
        fieldValue = 0;
        List<int> skipList = CalcSkips();
        CalcUnits(skipList);
        CalcModValues(skipList);
    }

    /// <summary>
    /// Base values for face-up units in slots that are not cancelled: wizard 3, sprite 1, human 2,
    /// beast 3, golem 5.
    /// </summary>
    private void CalcUnits(List<int> skipList)
    {
        for (int i = 0; i < fieldSize; i++)
        {
            if (skipList.Contains(i)){
                continue;
            }
            Card card = unitCards[i];
            if (!card.revealedCard)
            {
                continue;
            }
            switch (card.GetCardClass())
            {
                case Card.Class.wizard:
                    fieldValue += 3;
                    break;
                case Card.Class.sprite:
                    fieldValue += 1;
                    break;
                case Card.Class.human:
                    fieldValue += 2;
                    break;
                case Card.Class.beast:
                    fieldValue += 3;
                    break;
                case Card.Class.golem:
                    fieldValue += 5;
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// A slot is cancelled when both cards are face up and the modifier's element opposes the
    /// unit's. The opposing pairs work in both directions: fire and water, lightning and earth, air
    /// and nature.
    /// </summary>
    private List<int> CalcSkips()
    {
        List<int> returnInt = new List<int>();
        for (int i = 0; i < fieldSize; i++)
        {

            Card mod = modifierCards[i];
            Card unit = unitCards[i];
            if (!mod.revealedCard)
            {
                continue;
            }
            if (!unit.revealedCard)
            {
                continue;
            }
            switch (mod.GetCardType())
            {
                case Card.Type.fire:
                    if (unit.GetCardType() == Card.Type.water)
                        returnInt.Add(i);
                    break;
                case Card.Type.lightning:
                    if (unit.GetCardType() == Card.Type.earth)
                        returnInt.Add(i);
                    break;
                case Card.Type.air:
                    if (unit.GetCardType() == Card.Type.nature)
                        returnInt.Add(i);
                    break;
                case Card.Type.earth:
                    if (unit.GetCardType() == Card.Type.lightning)
                        returnInt.Add(i);
                    break;
                case Card.Type.water:
                    if (unit.GetCardType() == Card.Type.fire)
                        returnInt.Add(i);
                    break;
                case Card.Type.nature:
                    if (unit.GetCardType() == Card.Type.air)
                        returnInt.Add(i);
                    break;
            }
        }
        return returnInt;
    }

    /// <summary>
    /// Each face-up unit is checked against every face-up modifier. A pair is skipped if the unit's
    /// slot or the modifier's slot is cancelled. A cancelled modifier therefore gives no bonus
    /// anywhere, and a cancelled unit receives none.
    /// </summary>
    private void CalcModValues(List<int> skipList)
    {
        Card modifier;
        Card unit;
        for (int i = 0; i < fieldSize; i++)
        {
            unit = unitCards[i];
            for (int j = 0; j < fieldSize; j++)
            {
                if (skipList.Contains(i) || skipList.Contains(j))
                {
                    continue;
                }
                modifier = modifierCards[j];
                
                if (!unit.revealedCard)
                {
                    continue;
                }
                if (!modifier.revealedCard)
                {
                    continue;
                }
                // When the elements match, a wizard modifier adds 5 and a sprite adds 3 to every
                // unit. A human adds 1, or 2 in its own slot. A beast adds 3 and a golem adds 5,
                // but only in their own slot.
                switch (modifier.GetCardClass())
                {
                    case Card.Class.wizard:
                        if (BuffMatch(modifier.GetCardType(), unit.GetCardType()))
                            fieldValue += 5;//bind buff used
                        break;
                    case Card.Class.sprite:
                        if (BuffMatch(modifier.GetCardType(), unit.GetCardType()))
                            fieldValue += 3;
                        break;
                    case Card.Class.human:
                        if (BuffMatch(modifier.GetCardType(), unit.GetCardType()))
                        {
                            fieldValue += 1;
                            if (i == j)
                                fieldValue += 1;
                        }
                        break;
                    case Card.Class.beast:
                        if (BuffMatch(modifier.GetCardType(), unit.GetCardType()))
                            if (i == j)
                                fieldValue += 3;
                        break;
                    case Card.Class.golem:
                        if (BuffMatch(modifier.GetCardType(), unit.GetCardType()))
                            if (i == j)
                                fieldValue += 5;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The match is one-way, from the modifier's element to the unit's: air to fire, fire to
    /// lightning, earth to air, lightning to water, nature to earth, water to nature.
    /// </summary>
    private bool BuffMatch(Card.Type type1, Card.Type type2)
    {
        switch (type1)
        {
            case Card.Type.air:
                if (type2 == Card.Type.fire)
                    return true;
                break;
            case Card.Type.fire:
                if (type2 == Card.Type.lightning)
                    return true;
                break;
            case Card.Type.earth:
                if (type2 == Card.Type.air)
                    return true;
                break;
            case Card.Type.lightning:
                if (type2 == Card.Type.water)
                    return true;
                break;
            case Card.Type.nature:
                if (type2 == Card.Type.earth)
                    return true;
                break;
            case Card.Type.water:
                if (type2 == Card.Type.nature)
                    return true;
                break;
            default:
                break;
        }
        return false;
    }

    public void CalcVisuals()
    {
    }

    /// <summary>
    /// Returns the total from the last CalcValues call; it is not recomputed here.
    /// </summary>
    public int GetValue()
    {
        return fieldValue;
    }
}
