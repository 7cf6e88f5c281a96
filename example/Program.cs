/*
 * Runs the game from the console. Main checks the player count, seeds the random generator if
 * asked, registers Load as the scene loader and builds the scene. It then alternates between one
 * typed command and Settle, which runs frames until input is needed and prints the board. Do turns
 * each command into the call, click or key a person would make. Load rebuilds the scene on any
 * scene change and replaces the shared scene and players fields.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host: builds the game scene, runs the stand-in's frames and turns typed commands into the
/// clicks, keys and button presses a person would make.
/// </summary>
public static class Program
{
    static GameScene scene;
    static int players;
    const string commands = "commands: roll, die, r, 1-4, pause, exit, yes, no, home, menu, replay, quit";

    public static void Main(string[] args)
    {
        // Only 1 or 2 players are accepted. Anything else prints usage and ends.
        if (args.Length < 1 || !int.TryParse(args[0], out players) || players < 1 || players > 2)
        {
            Console.WriteLine("usage: dotnet run --project example -- PLAYERS(1 or 2) [SEED]");
            return;
        }
        if (args.Length > 1)
            UnityEngine.Random.InitState(int.Parse(args[1]));
        // Set before any frame runs, because Engine.Frame hands a requested scene change to this
        // loader after clearing the old scene.
        Engine.sceneLoader = Load;
        scene = GameScene.Build(players);
        Console.WriteLine(commands);
        Settle();
        string line;
        // Ends on end of input or once Application.Quit has set Engine.quit.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Do(line.Trim());
            if (!Engine.quit)
                Settle();
        }
    }

    // Scene 1 is the game; scene 0 and "Main Menu" stand for the menu, which asks for the players.
    static void Load(object sceneToLoad)
    {
        // Only a boxed int 1 is the game scene. 0, "Main Menu", or even the string "1" leads to
        // the menu prompt.
        if (!Equals(sceneToLoad, 1))
        {
            Console.WriteLine("Main menu: number of players (1 or 2)?");
            // Any answer but 2, including end of input, gives one player.
            players = Console.ReadLine()?.Trim() == "2" ? 2 : 1;
            // Engine.Clear leaves Time.timeScale alone, so a menu load sets it back to 1.
            // Reloading scene 1 keeps the current value.
            Time.timeScale = 1;
        }
        scene = GameScene.Build(players);
    }

    static void Do(string command)
    {
        Turn_Manager tm = scene.tm;
        int n;
        // Board commands are refused while the Ludo object is hidden, as it is behind the menus.
        bool board = new[] { "roll", "die", "r", "1", "2", "3", "4" }.Contains(command);
        if (board && !tm.ludoObj.activeSelf) Console.WriteLine("The board is hidden: use the buttons shown");
        else if (command == "roll" && tm.diceRollButt.activeSelf) tm.RollTheDice();
        else if (command == "die") Engine.Click(scene.dice.transform.position);
        else if (command == "r")
        {
            // Holds R for 30 frames. Release puts R in Input.released, so GetKeyUp sees it during
            // the next frame, the first one Settle runs.
            Engine.Hold(KeyCode.R);
            Engine.Run(0.5f);
            Engine.Release(KeyCode.R);
        }
        else if (int.TryParse(command, out n) && n >= 1 && n <= 4) Engine.Click(tm.currentTurn.meriGotiya[n - 1].transform.position);
        else if (command == "pause") tm.PauseGame();
        else if (command == "exit") tm.ExitMethod();
        else if (command == "yes") tm.btnYes();
        else if (command == "no") tm.btnNo();
        else if (command == "home") tm.btnHome();
        else if (command == "menu") tm.BTM();
        else if (command == "replay") tm.Replay();
        else if (command == "quit") Application.Quit();
        else if (command != "roll") Console.WriteLine(commands);
    }

    static string Positions()
    {
        // A snapshot of all eight pieces, compared between frames to tell whether anything moved.
        return string.Join(";", scene.red.meriGotiya.Concat(scene.green.meriGotiya).Select(p => p.transform.position));
    }

    // Runs frames until a person has to act, the match is over, the game is paused or 60 s pass.
    static void Settle()
    {
        string before = Positions();
        // At most 3600 frames, 60 seconds at a sixtieth of a second each.
        for (int i = 0; i < 3600 && !Engine.quit; i++)
        {
            Engine.Frame();
            string now = Positions();
            Color_Manager_Script turn = scene.tm.currentTurn;
            if (turn == null)
                continue; // a scene just loaded
            bool human = !turn.CPU;
            bool pick = turn.meriGotiya.Any(p => p.GetComponent<Goti_Status>().actionPhase);
            // Stops for a pause, the end of the match, or a human turn that needs a pick. It also
            // stops when the roll button is shown and no piece moved since the last frame, so that
            // moves finish first.
            if (Time.timeScale == 0 || scene.tm.gameCompletionObj.activeSelf || human && (pick || scene.tm.diceRollButt.activeSelf && now == before))
                break;
            before = now;
        }
        if (!Engine.quit)
            Print();
    }

    static void Print()
    {
        Turn_Manager tm = scene.tm;
        Console.WriteLine();
        Console.WriteLine("Turn: " + tm.currentTurn.myName + (tm.currentTurn.CPU ? " (CPU)" : " (human)") + ", die: " + tm.dc.dInp);
        foreach (Color_Manager_Script cms in new[] { scene.red, scene.green })
            Console.WriteLine(string.Join(", ", cms.meriGotiya.Select(p => p.name + ": " + Where(p.GetComponent<Goti_Status>()))));
        if (tm.diceRollButt.activeSelf && !tm.currentTurn.CPU && tm.ludoObj.activeSelf)
            Console.WriteLine("Roll button shown (roll, die or r)");
        if (tm.currentTurn.meriGotiya.Any(p => p.GetComponent<Goti_Status>().actionPhase))
            Console.WriteLine("Pick a piece: " + string.Join(" ", Enumerable.Range(1, 4).Where(i => tm.currentTurn.meriGotiya[i - 1].GetComponent<Goti_Status>().actionPhase)));
        if (tm.isPaused)
            Console.WriteLine("Paused (pause to resume)");
        if (tm.PopUpExit.activeSelf)
            Console.WriteLine("Exit the game? (yes, no, home, menu)");
        if (tm.gameCompletionObj.activeSelf)
            Console.WriteLine(tm.tmwinner.text + " / " + tm.tmlosser.text + " (replay, menu or quit)");
    }

    // A piece is where its position matches its path; pieces off the path are won or in the box.
    public static string Where(Goti_Status gs)
    {
        // Compares only x and y within 0.01. Index 51 onward is the home column: red at (2, 2)
        // matches path[52] and gives home column 2.
        Transform[] path = gs.myManger.myPath;
        for (int i = 0; i < path.Length; i++)
        {
            Vector3 d = path[i].position - gs.transform.position;
            if (Math.Abs(d.x) < 0.01f && Math.Abs(d.y) < 0.01f)
                return i < 51 ? "square " + path[i].GetComponent<WorldPos>().worldPos : "home column " + (i - 50);
        }
        return gs.myState == Goti_Status.typeOfState.won ? "won" : "box";
    }
}
