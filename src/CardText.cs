/*
 * Fills a card's face with its element and class info: type name and color, cancel and buff icons,
 * and unit and modifier bonuses as text. Start reads the type and class once from the Card on the
 * same object and fills everything in. Update blanks the three text fields while the card is
 * hidden and refills them once when it becomes revealed, using textCalculated so the work runs
 * only on the first revealed frame. Sprites come from the shared Match2.script instance.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(Card))]
public class CardText : MonoBehaviour {

    private Card parentCard;

    public TMP_Text topText;
    public TMP_Text typeText;
    public TMP_Text bottomText;

    /// <summary>
    /// Cached in Start, so later changes to the card's type or class aren't picked up.
    /// </summary>
    private Card.Type cardType;
    private Card.Class cardClass;

    public SpriteRenderer classSprite;
    public SpriteRenderer typeSprite;
    public SpriteRenderer buffIcon;
    public SpriteRenderer cancelIcon;

    /// <summary>
    /// True once text has been built for the current reveal; it is reset whenever the card is
    /// hidden so the next reveal recalculates.
    /// </summary>
    bool textCalculated;





	void Start () {
        parentCard = GetComponent<Card>();
        cardType = parentCard.GetCardType();
        cardClass = parentCard.GetCardClass();
        CalcCardText();
	}
	
	void Update () {
        // Only the text fields are cleared while hidden; the sprites keep whatever CalcCardText
        // last set.
        if (!parentCard.revealedCard)
        {
            bottomText.text = string.Empty;
            typeText.text = string.Empty;
            topText.text = string.Empty;
            textCalculated = false;
        }
        else
        {
            if(!textCalculated)
            {
                CalcCardText();
                textCalculated = true;
                // After recalculating, typeText and bottomText are cleared again, so on reveal
                // only topText keeps text from CalcCardText and the icons carry the type and
                // relationship info.
                typeText.text = string.Empty;
                bottomText.text = string.Empty;
            }
        }

    }

    /// <summary>
    /// Works in two passes. The type switch sets typeText's first line, bottomText, the type
    /// sprite, the color and both icons. The class switch then appends the class name to typeText
    /// and replaces topText. Order matters because the class step uses += on typeText, which the
    /// type step resets with =; for example, fire plus golem gives typeText "Fire\nGolem".
    /// </summary>
    void CalcCardText()
    {
        // Each element cancels one element and buffs another; for example, air cancels nature and
        // buffs fire.
        switch (cardType)
        {
            case Card.Type.air:
                typeText.text = "Air\n";
                bottomText.text = "Cancels Nature";
                typeSprite.sprite = Match2.script.air;
                cancelIcon.sprite = Match2.script.nature;
                buffIcon.sprite = Match2.script.fire;
                bottomText.text += "\nBuffs Fire";
                typeText.color = Color.magenta;
                break;
            case Card.Type.earth:
                typeText.text = "Earth\n";
                bottomText.text = "Cancels Light";
                typeSprite.sprite = Match2.script.earth;
                cancelIcon.sprite = Match2.script.lightning;
                buffIcon.sprite = Match2.script.air;
                bottomText.text += "\nBuffs Air";
                // Brown, given as byte RGBA.
                typeText.color = new Color32(87, 45, 9, 255);
                break;
            case Card.Type.fire:
                typeText.text = "Fire\n";
                bottomText.text = "Cancels Water";
                typeSprite.sprite = Match2.script.fire;
                cancelIcon.sprite = Match2.script.water;
                buffIcon.sprite = Match2.script.lightning;
                // "Light" in the text refers to the lightning type, whose icon is used here.
                bottomText.text += "\nBuffs Light";
                typeText.color = Color.red;
                break;
            case Card.Type.lightning:
                typeText.text = "Lightning\n";
                bottomText.text = "Cancels Earth";
                typeSprite.sprite = Match2.script.lightning;
                cancelIcon.sprite = Match2.script.earth;
                buffIcon.sprite = Match2.script.water;
                bottomText.text += "\nBuffs Water";
                typeText.color = Color.yellow;
                break;
            case Card.Type.nature:
                typeText.text = "Nature\n";
                bottomText.text = "Cancels Air";
                typeSprite.sprite = Match2.script.nature;
                cancelIcon.sprite = Match2.script.air;
                buffIcon.sprite = Match2.script.earth;
                bottomText.text += "\nBuffs Earth";
                typeText.color = Color.green;
                break;
            case Card.Type.water:
                typeText.text = "Water\n";
                bottomText.text = "Cancels Fire";
                typeSprite.sprite = Match2.script.water;
                cancelIcon.sprite = Match2.script.fire;
                buffIcon.sprite = Match2.script.nature;
                bottomText.text += "\nBuffs Nature";
                typeText.color = Color.blue;
                break;
            // An unknown type leaves text and sprites untouched, so the class step's += appends to
            // whatever typeText already held.
            default:
                break;
        }

        switch (cardClass)
        {
            case Card.Class.beast:
                typeText.text += "Beast";
                classSprite.sprite = Match2.script.beast;
                // topText holds the unit value on the first line, then a blank line, then the
                // modifier text.
                topText.text = "Unit: +3\n";
                topText.text += "\nMod: +3 to adj.";
                break;
            case Card.Class.golem:
                typeText.text += "Golem";
                classSprite.sprite = Match2.script.golem;
                topText.text = "Unit: +5\n";
                topText.text += "\nMod: +5 to adj.";
                break;
            case Card.Class.human:
                typeText.text += "Human";
                classSprite.sprite = Match2.script.human;
                topText.text = "Unit: +2\n";
                topText.text += "\nMod: +1 to adj.\nMod:+1 to all";
                break;
            case Card.Class.sprite:
                typeText.text += "Sprite";
                classSprite.sprite = Match2.script.sprite;
                topText.text = "Unit: +1\n";
                topText.text += "\nMod: +3 to all";
                break;
            case Card.Class.wizard:
                typeText.text += "Wizard";
                classSprite.sprite = Match2.script.wizard;
                topText.text = "Unit: +3\n";
                topText.text += "\nMod: +5 to all";
                break;
            default:
                break;
        }
    }
}
