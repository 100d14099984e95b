/*
 * Builds the match scene's camera, controller, UI and table objects in code. It also registers
 * factories for the card, deck, field and discard prefabs under the paths the match scripts load.
 * Build wires each script's public fields straight to the objects it creates, and binds buttons to
 * components made earlier in the same call. Camera views, field positions and deck destinations
 * are all derived from FieldCentres, so they line up with one another.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

// RevisedMatch (loaded additively by Menu) and the prefabs that Match2, Deck, Field and Discard load.
internal static class MatchScene
{
    // Where each player's field lies on the table, seen from the match camera.
    static readonly Vector3[] FieldCentres = { new Vector3(0, -12, 0), new Vector3(-16, 0, 0), new Vector3(0, 12, 0), new Vector3(16, 0, 0) };

    internal static void Build()
    {
        var camera = Obj("Match Camera", null, new Vector3(0, 0, -1000));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var cameraMovement = camera.AddComponent<CameraMovement>();
        var views = Obj("Camera Positions", null).transform;
        // Index 0 is the whole-table view at the origin, and index i + 1 sits over player i + 1's
        // field centre.
        cameraMovement.playerPositions = new System.Collections.Generic.List<GameObject> { Obj("Match", views, Vector3.zero) };
        for (int i = 0; i < 4; i++) cameraMovement.playerPositions.Add(Obj("Player " + (i + 1), views, FieldCentres[i]));

        var controller = Obj("MatchController", null);
        controller.AddComponent<NetworkView>();
        controller.AddComponent<MatchController>();

        var ui = Obj("Match UI", null).transform;
        // Created first under Match UI, so by the console's covering rule its Image lies beneath
        // every later UI element.
        Obj("Cover Panel", ui).AddComponent<Image>();
        // The scoreboard is built as the argument, so it exists before the button that toggles it.
        Button("Scores", ui, Scoreboard(ui).ToggleVisible);
        ChatBox(ui);
        Text("Text", Add<Timer>("Timer", ui).transform);
        Text("FPSText", ui).gameObject.AddComponent<FPSText>();

        var match = Obj("Match", null);
        var match2 = match.AddComponent<Match2>();
        var positions = Obj("Player Positions", match.transform).transform;
        match2.playerPositions = new System.Collections.Generic.List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            // Match2 places each field at its own position, then turns it by i * 90 - 180 degrees
            // about the table's centre; this puts the field's centre at FieldCentres[i].
            Quaternion turn = Quaternion.Euler(0, 0, i * 90f - 180);
            // For i = 0 the turn is -180°, its inverse takes (0,-12,0) to (0,12,0), and the
            // negation stores (0,-12,0). For i = 1 the turn is -90°, its inverse takes (-16,0,0)
            // to (0,-16,0), and the stored position is (0,16,0).
            match2.playerPositions.Add(Obj("Player " + (i + 1), positions, -(Quaternion.Inverse(turn) * FieldCentres[i])));
        }
        match2.DeckPos = Obj("DeckPos", match.transform, new Vector3(0, 0, -10));
        var deckMover = match2.DeckPos.AddComponent<DeckMover>();
        var destinations = Obj("Deck Destinations", match.transform).transform;
        deckMover.Destinations = new GameObject[5];
        deckMover.Destinations[0] = Obj("Match", destinations, new Vector3(-4, 0, 0));
        // Destinations[0] lies 4 units left of the centre, and entry i + 1 sits halfway toward
        // player i + 1's field, shifted the same 4 left. For player 1 this gives (-4,-6,0).
        for (int i = 0; i < 4; i++) deckMover.Destinations[i + 1] = Obj("Player " + (i + 1), destinations, FieldCentres[i] * 0.5f + new Vector3(-4, 0, 0));
        match2.DiscardPos = Obj("DiscardPos", match.transform, Vector3.zero);
        match2.cardFrontSprite = Sprite("Card Front");
        match2.cardBackSprite = Sprite("Card Back");
        match2.golem = Sprite("Golem");
        match2.human = Sprite("Human");
        match2.sprite = Sprite("Sprite");
        match2.wizard = Sprite("Wizard");
        match2.beast = Sprite("Beast");
        match2.fire = Sprite("Fire");
        match2.water = Sprite("Water");
        match2.air = Sprite("Air");
        match2.earth = Sprite("Earth");
        match2.nature = Sprite("Nature");
        match2.lightning = Sprite("Lightning");
        // Finds the Cover Panel made above by its name; without it, GetComponent would be called
        // on null.
        match2.coverPanel = Get<Image>(ui, "Cover Panel");

        var buttons = Obj("PlayerButtons", ui);
        // The backgrounds come before the buttons, so under the covering rule they lie below the
        // buttons and never block them.
        for (int i = 1; i <= 4; i++) Obj("P" + i + "BG", buttons.transform).AddComponent<Image>();
        for (int i = 1; i <= 4; i++)
        {
            // The loop variable is copied so each lambda keeps its own player number instead of
            // the loop's final value.
            int view = i;
            Button("Player_" + i, buttons.transform, () => CameraMovement.script.SetCameraTarget(view));
        }
        buttons.AddComponent<PlayerButtons>();
        var skip = Obj("SkipTurn", ui);
        skip.AddComponent<SkipTurn>();
        Button("Skip", skip.transform, match2.SkipTurnCALL);
        // While this panel is active, its Image makes the console refuse clicks on every earlier
        // child of Match UI. The Rules button, added after it, stays clickable.
        var rules = Obj("Rules Panel", ui, false);
        rules.AddComponent<Image>();
        var panel = rules.AddComponent<TextPanel>();
        Text("Rules", rules.transform, "Flip, swap with the discard or take an extra card; the highest field wins.");
        Button("Rules", ui, panel.ToggleSelf);
    }

    static T Get<T>(Transform parent, string path) { return parent.Find(path).GetComponent<T>(); }

    internal static NewScoreboard Scoreboard(Transform parent)
    {
        var scoreboard = Add<NewScoreboard>("NewScoreboard", parent);
        scoreboard.usernames = Text("Usernames", scoreboard.transform);
        scoreboard.round1 = Text("Round 1", scoreboard.transform);
        scoreboard.round2 = Text("Round 2", scoreboard.transform);
        scoreboard.round3 = Text("Round 3", scoreboard.transform);
        return scoreboard;
    }

    internal static ChatBox ChatBox(Transform parent)
    {
        var chat = Add<ChatBox>("ChatBox", parent);
        var scroller = Add<ScrollRect>("TextLogScroller", chat.transform);
        Text("Text Container", scroller.transform);
        Field("Input", chat.transform);
        Add<Scrollbar>("TextLogScrollbar", chat.transform);
        Button("Send", chat.transform, chat.SendMessage);
        Button("Show Chat", chat.transform, chat.ToggleVisible);
        return chat;
    }

    /// <summary>
    /// Each path maps to Engine.Asset wrapped around a builder, and each builder creates a
    /// parentless root object.
    /// </summary>
    internal static void RegisterPrefabs()
    {
        Engine.prefabs["Prefabs/Field"] = Engine.Asset(() =>
        {
            var field = Obj("Field", null).AddComponent<Field>();
            field.fieldPositionPrefab = new GameObject("FieldPosition");
            field.fieldPositionPrefab.AddComponent<CardPosition>();
            return field.gameObject;
        });
        Engine.prefabs["Prefabs/Deck"] = Engine.Asset(() => Obj("Deck", null).AddComponent<Deck>().gameObject);
        Engine.prefabs["Prefabs/Discard"] = Engine.Asset(() =>
        {
            var discard = Obj("Discard", null).AddComponent<Discard>();
            discard.empty = new GameObject("Empty");
            return discard.gameObject;
        });
        Engine.prefabs["Prefabs/Playing Card Back 1"] = Engine.Asset(() =>
        {
            var card = Obj("Playing Card Back 1", null);
            card.AddComponent<SpriteRenderer>().sprite = Sprite("Card Back");
            var script = card.AddComponent<Card>();
            // No Proximity is added here, so this relies on one being present once Card is added.
            // Setting its card field matters because Proximity only counts objects whose card is
            // set.
            card.GetComponent<Proximity>().card = script;
            var text = card.AddComponent<CardText>();
            text.topText = Text("Top Text", card.transform);
            text.typeText = Text("Type Text", card.transform);
            text.bottomText = Text("Bottom Text", card.transform);
            text.classSprite = Add<SpriteRenderer>("Class Icon", card.transform);
            text.typeSprite = Add<SpriteRenderer>("Type Icon", card.transform);
            text.buffIcon = Add<SpriteRenderer>("Buff Icon", card.transform);
            text.cancelIcon = Add<SpriteRenderer>("Cancel Icon", card.transform);
            return card;
        });
    }
}
