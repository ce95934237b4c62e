// The engine's part, and no more: loads the scene data into a World, runs the frames with the keys
// read from standard input (one line a frame), then saves the last frame's screen.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

if (args.Length == 0)
{
    Console.Error.WriteLine("usage: dotnet run --project player -- FRAMES [MAP] [SCREENSHOT]");
    return 1;
}
int frames = int.Parse(args[0]);
string map = args.Length > 1 ? args[1] : "src/Map.png";
string screenshot = args.Length > 2 ? args[2] : "screen.png";

World world = JsonSerializer.Deserialize<World>(File.ReadAllText("src/World.json"), new JsonSerializerOptions { IncludeFields = true });
world.Map = new Texture2D(1, 1);
world.Map.LoadImage(File.ReadAllBytes(map));

Engine engine = new Engine(world);
for (int i = 0; i < frames; i++)
{
    // Key names as KeyCode spells them; WheelUp and WheelDown are one step of the mouse wheel.
    string line = Console.IsInputRedirected ? Console.In.ReadLine() : null;
    string[] tokens = line?.Split(' ', StringSplitOptions.RemoveEmptyEntries) ?? new string[0];
    float wheel = tokens.Count(t => t == "WheelUp") - tokens.Count(t => t == "WheelDown");
    engine.RunFrame(tokens.Where(t => !t.StartsWith("Wheel")).Select(Enum.Parse<KeyCode>), wheel);
}
ScreenCapture.CaptureScreenshot(screenshot);
Console.WriteLine(screenshot);
return 0;
