using UnityEngine;
using System;
using System.Collections.Generic;

namespace SelneRa
{
    /// <summary>
    /// The dev console: runs each typed line through the handler registered for its first word.
    /// </summary>
    public static class UiConsole
    {
        private static Dictionary<string, IConsole> mHandlers = new Dictionary<string, IConsole>(StringComparer.OrdinalIgnoreCase);

        public static void Register(string inCommand, IConsole inHandler)
        {
            mHandlers[inCommand] = inHandler;
        }

        public static void WriteLine(string inText)
        {
            Console.WriteLine(inText);
        }

        /// <summary>
        /// "Currency add 5" calls the Currency handler with args [add, 5]. A handler that returns false
        /// shows its help; one that throws has the exception logged.
        /// </summary>
        public static void Execute(string inLine)
        {
            string[] words = inLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            IConsole handler;
            if (words.Length == 0)
            {
                return;
            }
            if (!mHandlers.TryGetValue(words[0], out handler))
            {
                WriteLine("Unknown command : " + words[0]);
                return;
            }

            try
            {
                if (!handler.OnExecute(words[1..], words[0]))
                {
                    handler.OnHelp();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
