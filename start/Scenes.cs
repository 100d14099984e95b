using UnityEngine;

// Registers every scene and prefab the scripts load, each built in code.
internal static class Scenes
{
    internal static void Register()
    {
        Engine.scenes["NewUI"] = MenuScene.Build;
        Engine.scenes["RevisedMatch"] = MatchScene.Build;
        Engine.scenes["MasterServer"] = ServerScene.Build;
        Engine.scenes["SaveEOS"] = OldMenuScene.Build;
        Engine.scenes["Tutorials"] = OldMenuScene.BuildTutorials;
        Engine.scenes["PresentationScene"] = OldMenuScene.BuildPresentation;
        MatchScene.RegisterPrefabs();
        ServerScene.RegisterPrefabs();
    }
}
