/*
 * Builds the MasterServer scene's object tree in code: a root with a NetworkView, a chat box, a
 * scoreboard and a MasterServer component, then text boxes, admin buttons wired to that
 * component's methods, and a nested scroller ending in an empty ServerContainer. RegisterPrefabs
 * separately registers the Server prefab, whose button calls SelectServer on its own Server
 * component.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

// The MasterServer scene: the master server with its text boxes, admin buttons, server list, chat
// log and scoreboard, and the server prefab it creates for each match.
internal static class ServerScene
{
    internal static void Build()
    {
        var root = Obj("MasterServer", null);
        root.AddComponent<NetworkView>();
        var chat = MatchScene.ChatBox(root.transform);
        MatchScene.Scoreboard(root.transform);
        var master = root.AddComponent<MasterServer>();
        master.chatBox = chat;

        var texts = Obj("Textboxes", root.transform).transform;
        Text("NumServerInstances", texts, "Servers - 0 curr, 0 total");
        Text("NumUsers", texts, "Users - 0 curr, 0 total");
        Text("SelectedServer", texts, "Selected Server - null");
        Text("ServerScoreboard", texts);

        var buttons = Obj("Buttons", root.transform).transform;
        var global = Obj("Global Message", buttons).transform;
        Field("InputBox", global);
        Button("Send", global, master.GlobalMessage);
        Button("Flip All", buttons, master.FlipAllOnServer);
        Button("Request Scoreboard", buttons, master.RequestScoreboardUpdate);
        for (int n = 2; n <= 4; n++)
        {
            // A C# for loop shares one n across iterations, and after the loop n is 5, so without
            // this copy every button would call CreateServer(5) instead of 2, 3 or 4.
            int players = n;
            Button("Create " + n + "P Server", buttons, () => master.CreateServer(players));
        }

        var scroller = Obj("ServerInstanceScroller", Obj("ServerInstance", Obj("Scrollbars", root.transform).transform).transform).transform;
        Obj("ServerContainer", scroller);
    }

    internal static void RegisterPrefabs()
    {
        // Building inside Engine.Asset leaves the prefab's root in no scene, so it is never active
        // and its scripts do not run until Instantiate copies it.
        Engine.prefabs["Prefabs/UI Fabs/Server_Prefab"] = Engine.Asset(() =>
        {
            var server = Obj("Server_Prefab", null).AddComponent<Server>();
            var button = server.gameObject.AddComponent<Button>();
            button.onClick.AddListener(server.SelectServer);
            server.text = Text("Text", server.transform);
            return server.gameObject;
        });
    }
}
