using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;
using SelneRa;

/// <summary>
/// Plays the engine's part: starts the game on a new GameObject, runs about 60 frames a second and
/// hands each line typed on standard input to the dev console, until input ends.
/// </summary>
public static class Program
{
    public static void Main()
    {
        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        bool inputEnded = false;
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
            Volatile.Write(ref inputEnded, true);
        });
        reader.IsBackground = true;

        new GameObject("GameStart").AddComponent<GameStart>();
        reader.Start();
        while (true)
        {
            bool ended = Volatile.Read(ref inputEnded);
            Engine.RunFrame();

            string typed;
            while (lines.TryDequeue(out typed))
            {
                UiConsole.Execute(typed);
            }
            if (ended)
            {
                break;
            }
            Thread.Sleep(16);
        }
    }
}
