using System;

// The start: builds the scene, then reads one player action a line and prints the screen after each.
var scene = Scene.Build();
scene.Do("wait 1");
Console.WriteLine(scene.Screen());
for (var line = Console.ReadLine(); line != null; line = Console.ReadLine())
{
    Console.WriteLine($"> {line}");
    if (!scene.Do(line)) break;
    Console.WriteLine(scene.Screen());
}
