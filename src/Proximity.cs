using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the list of the other cards lying near this object and gives the closest one, so a card
/// that is dropped finds the card it was dropped onto. Nearness is the distance between the objects
/// in the table's plane; the closest also counts depth, so the top card of a pile wins.
/// </summary>
public class Proximity : MonoBehaviour
{
    public Card card;
    public Match.Actor owner;
    public float range = 1.25f;

    private List<Proximity> nearList = new List<Proximity>();

    void Awake()
    {
        if (card == null)
            card = GetComponent<Card>();
    }

    public void SetOwner(Match.Actor owner)
    {
        this.owner = owner;
    }

    public bool IsListEmpty()
    {
        UpdateList();
        return nearList.Count == 0;
    }

    public GameObject GetClosest()
    {
        UpdateList();
        Proximity closest = nearList.OrderBy(p => Vector3.Distance(p.transform.position, transform.position)).FirstOrDefault();
        return closest == null ? null : closest.gameObject;
    }

    private void UpdateList()
    {
        Vector2 here = transform.position;
        nearList = FindObjectsOfType<Proximity>()
            .Where(p => p != this && p.card != null && Vector2.Distance(p.transform.position, here) <= range)
            .ToList();
    }
}
