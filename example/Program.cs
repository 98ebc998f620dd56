/*
 * Reads enemy kinds and options from the command line, builds the room once, then advances it in
 * half-second runs until the requested seconds, printing Cyrus's health and the position of every
 * other live object that is not a wall. No kind, or an unknown kind, prints the usage line and
 * returns 1.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The start: builds the room with the enemies asked for and runs its frames, printing the scene every half second.
float Option(string name, float fallback) =>
    Array.IndexOf(args, name) is int i and >= 0 ? float.Parse(args[i + 1], CultureInfo.InvariantCulture) : fallback;

// A kind is any argument that does not start with -- and does not follow --depth or --seconds, so
// skeleton --depth 3 witch --seconds 5 gives skeleton and witch.
string[] kinds = args.Where((a, i) => !a.StartsWith("--") && (i == 0 || args[i - 1] != "--depth" && args[i - 1] != "--seconds")).ToArray();
if (kinds.Length == 0 || kinds.Except(Room.Kinds).Any())
{
    Console.WriteLine("usage: dotnet run --project example -- KIND... [--depth N] [--chilled] [--seconds S]   (KIND: " + string.Join(", ", Room.Kinds) + ")");
    return 1;
}

GameObject cyrus = Room.Build((int)Option("--depth", 1), args.Contains("--chilled"), kinds);
// The 0.01 margin stops one extra half-second run when float time lands just under the limit; with
// the default 20 s the loop runs 40 times.
for (float seconds = Option("--seconds", 20); Time.time < seconds - 0.01f;)
{
    Engine.Run(0.5f);
    var others = Engine.Live.Where(o => o.tag != "Wall" && o != cyrus).Select(o => $"{o.name}({o.transform.position.x:0.0},{o.transform.position.y:0.0})");
    Console.WriteLine($"{Time.time,5:0.0}s Cyrus {cyrus.GetComponent<PlayerHealth>().health,3} | {string.Join(" ", others)}");
}
return 0;
