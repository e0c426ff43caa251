/*
 * Loads the scene, then plays each console line until quit or input ends.
 */
using System;
using UnityEngine;

Engine.Load(Scene.Build);
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    Engine.Play(line);
}
