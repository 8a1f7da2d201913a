/*
 * Drives the battle scene as a console. One frame runs before the first read, so the scene's Start
 * methods run and there is a first screen. After that, each command becomes a scene call, and the
 * screen is printed again. Any first word that is not a known command is taken as the name of a
 * menu button.
 */
using System;
using System.Globalization;
using BattleModeExample;

// Reads the player's input line by line; each line but "run N" is one frame. End of input ends the battle.
BattleScene scene = new BattleScene();
scene.RunFrames(1);
PrintScreen();

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    switch (words[0])
    {
        case "run":
            scene.RunFrames(int.Parse(words[1]));
            break;
        case "aim":
            scene.Aim(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
            break;
        case "click":
            scene.PressMouseButton(0);
            break;
        case "back":
            // The position decider treats a right click as going back to the action menu.
            scene.PressMouseButton(1);
            break;
        default:
            // Click runs a frame whether or not the button exists, so an unknown word still moves
            // the battle on by one frame.
            if (!scene.Click(words[0])) Console.WriteLine($"No {words[0]} button on the screen");
            break;
    }
    PrintScreen();
}

scene.End();

void PrintScreen()
{
    Console.WriteLine($"Frame: {scene.FrameText}");
    if (scene.MenuButtons.Length > 0) Console.WriteLine($"Menu: {string.Join(" ", scene.MenuButtons)}");
    foreach (var marker in scene.ShownMarkers) Console.WriteLine($"Marker: {marker}");
    Console.WriteLine($"Hero: {scene.Hero.transform.position}  Guard: {scene.Guard.transform.position}");
}
