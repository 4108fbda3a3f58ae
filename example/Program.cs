// The start: does the engine's part for the game's scripts. It loads the scene that they expect,
// built in code, then turns typed commands into button presses and waits into fixed steps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

var quit = false;
Application.quitting += () => quit = true;
Scene.Load();
var canvas = Scene.canvasMgr;
// Each button with the index of its screen in Scene.Screens.
var buttons = new Dictionary<string, (int screen, Action press)>
{
    ["start"] = (0, canvas.GameStart), ["privacy"] = (0, canvas.ToPrivacy), ["quit"] = (0, canvas.Quit),
    ["up"] = (1, Scene.gameMgr.Up), ["pause"] = (1, canvas.Suspend),
    ["again"] = (2, canvas.Again), ["home"] = (2, canvas.BackHome),
    ["resume"] = (3, canvas.Suspend),
    ["close"] = (4, canvas.ClosePrivacy), ["enter"] = (4, canvas.Enter),
};
Console.WriteLine(Scene.Show());
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
    {
        Scene.Wait(seconds);
    }
    else if (words.Length != 1 || !buttons.TryGetValue(words[0], out var button))
    {
        Console.WriteLine("commands: " + string.Join(", ", buttons.Keys) + ", wait SECONDS");
    }
    else if (Scene.Screens[button.screen] != Scene.Screens.Last(s => s.activeInHierarchy))
    {
        Console.WriteLine(words[0] + ": not on screen");
    }
    else
    {
        button.press();
        Loop.StartNew();
    }
    Console.WriteLine(Scene.Show());
}

// The scene that the scripts expect, built in code.
public static class Scene
{
    public static GameMgr gameMgr;
    public static CanvasMgr canvasMgr;
    public static DataMgr dataMgr;

    // The screens from the bottom of the stack to its top.
    public static GameObject[] Screens => new[] { canvasMgr.canvas_home, canvasMgr.canvas_game, canvasMgr.canvas_gameover, canvasMgr.canvas_suspend, canvasMgr.canvas_privacy };

    static GameObject Make(string name, string tag = "Untagged", GameObject parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y);
        return g;
    }

    static void Box(GameObject g, float width, float height) => g.AddComponent<Collider2D>().size = new Vector3(width, height);

    static Text Label(GameObject screen) => Make("label", parent: screen).AddComponent<Text>();

    public static void Load()
    {
        Loop.Clear();
        var manager = Make("GameManager", "GameManager");
        gameMgr = manager.AddComponent<GameMgr>();
        dataMgr = manager.AddComponent<DataMgr>();
        canvasMgr = manager.AddComponent<CanvasMgr>();
        canvasMgr.canvas_home = Make("home");
        canvasMgr.canvas_game = Make("game");
        canvasMgr.canvas_gameover = Make("gameover");
        canvasMgr.canvas_suspend = Make("pause");
        canvasMgr.canvas_privacy = Make("privacy");
        gameMgr.curscore_game = Label(canvasMgr.canvas_game);
        gameMgr.bestscore_game = Label(canvasMgr.canvas_game);
        gameMgr.curscore_gameover = Label(canvasMgr.canvas_gameover);
        gameMgr.bestscore_gameover = Label(canvasMgr.canvas_gameover);
        gameMgr.playerpos = Make("playerpos", x: -5);
        gameMgr.limit_startpos = Make("limit_startpos", x: 10);

        // The prefabs sit under an inactive holder, so that they are neither found nor updated.
        var prefabs = Make("prefabs");
        prefabs.SetActive(false);
        var buttle = Make("buttle", "Buttle", prefabs);
        buttle.AddComponent<ButtleControl>();
        Box(buttle, 0.2f, 0.2f);
        gameMgr.playerprefab = Make("player", "Player", prefabs);
        gameMgr.playerprefab.AddComponent<PlayerControl>().buttle = buttle;
        Box(gameMgr.playerprefab, 0.5f, 0.5f);
        gameMgr.limitprefab = Make("wall", "LimitParent", prefabs);
        gameMgr.limitprefab.AddComponent<LimitControl>();
        for (int i = 0; i < 8; i++)
        {
            var block = Make("block", "Limit", gameMgr.limitprefab, 0, -4.375f + 1.25f * i);
            block.AddComponent<Limit>();
            Box(block, 1, 1.25f);
            // Nine blank images in place of the block's art, then its number.
            for (int k = 0; k < 9; k++) Make("image", parent: block).SetActive(false);
            Make("text", parent: block).AddComponent<Text>();
        }

        // The screen's edges: a player who leaves the screen ends the round, and bullets that miss go.
        Box(Make("top", "Limit", y: 5.5f), 30, 1);
        Box(Make("bottom", "Limit", y: -5.5f), 30, 1);
        Box(Make("right", "Limit", x: 12), 1, 12);
        Loop.Step();
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Time.fixedDeltaTime); i++) Loop.Step();
    }

    static string Shown(GameObject screen, params Text[] labels) =>
        screen.activeInHierarchy ? screen.name + string.Concat(labels.Select(l => " " + l.text)) + "; " : "";

    // One line in place of the screen: the screens shown with their score labels, the player,
    // the bullets and each wall's x with the numbers of its blocks still standing.
    public static string Show()
    {
        var player = GameObject.FindGameObjectsWithTag("Player").LastOrDefault()?.transform.position;
        return Shown(canvasMgr.canvas_home)
            + Shown(canvasMgr.canvas_game, gameMgr.curscore_game, gameMgr.bestscore_game)
            + Shown(canvasMgr.canvas_gameover, gameMgr.curscore_gameover, gameMgr.bestscore_gameover)
            + Shown(canvasMgr.canvas_suspend) + Shown(canvasMgr.canvas_privacy)
            + (player == null ? "no player" : $"player ({player.Value.x:0.00}, {player.Value.y:0.00})")
            + "; bullets " + GameObject.FindGameObjectsWithTag("Buttle").Length
            + string.Concat(GameObject.FindGameObjectsWithTag("LimitParent").Select(w => $"; wall x={w.transform.position.x:0.00} ["
                + string.Join(" ", GameObject.FindGameObjectsWithTag("Limit").Where(b => b.transform.parent == w.transform).Select(b => b.GetComponent<Limit>().nub)) + "]"));
    }
}
