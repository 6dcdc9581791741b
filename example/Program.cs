using System;
using UnityEngine;

// Plays the game from typed commands, one a line, until the input ends or the game quits.
var arena = new Arena();
string line;
while((line = Console.ReadLine()) != null)
{
    var shown = arena.Command(line);
    if(shown != null)
    {
        Console.WriteLine(shown);
    }
    if(Application.quitCalled)
    {
        Console.WriteLine("quit");
        break;
    }
}
