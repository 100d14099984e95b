using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the places a card can lie in: the Deck, the Discard and each player's Field. A card
/// keeps the container it is in and checks its type to tell them apart.
/// </summary>
public class CardContainer : MonoBehaviour
{
    public Match.Actor owner;
    public List<Card> cardList;
}
