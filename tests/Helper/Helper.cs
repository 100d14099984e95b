using UnityEngine;
using UnityEngine.SceneManagement;

// For tests and tries: opens the named scene (NewUI with its demo panel put away) and then runs
// as the start program does. Usage: mono Helper.exe SCENE
internal static class Helper
{
    static void Main(string[] args)
    {
        Program.Setup();
        SceneManager.Load(args.Length > 0 ? args[0] : "NewUI", LoadSceneMode.Single);
        var panel = GameConsole.Find("Menu/DemoPanel");
        if (panel != null) panel.SetActive(false);
        Program.Run(new GameConsole());
    }
}
