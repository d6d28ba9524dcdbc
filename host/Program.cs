/*
 * Console host. It reads backend, data folder and position options into Setup, starts the app, and
 * then loops: pause, render the current screen, prompt, take one command. A background task moves
 * every typed line into LineQueue, which is also Setup's input. Lines read by a waiting dialog are
 * not taken as commands. The loop ends at end of input or when the presenter's Execute returns
 * false, and then the process exits.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace TELLALIX.Host
{
    /// <summary>
    ///     The host example: starts the app against the backend, then shows the current screen and reads
    ///     typed lines (set NAME VALUE, do NAME [ARGUMENT], back, quit).
    ///     Arguments: [--backend URL] [--data FOLDER] [--lat N --lng N].
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var lines = new LineQueue();
            var setup = new Setup { Input = lines };
            // Options are read in pairs. Unknown names are skipped with their value, and a last
            // name without a value is ignored.
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--backend": setup.BackendUrl = args[i + 1].TrimEnd('/'); break;
                    case "--data": setup.DataFolder = args[i + 1]; break;
                    // Invariant culture, so "40.5" parses the same on any machine.
                    case "--lat": setup.Latitude = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
                    case "--lng": setup.Longitude = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
                }
            }
            // Console.ReadLine blocks, so lines are read on a task-pool thread, and CompleteAdding
            // marks the end of input.
            Task.Run(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            });

            var presenter = setup.Start();
            do
            {
                // Pauses 300 ms before each render.
                Thread.Sleep(300);
                presenter.Render();
                Console.Write("> ");
            }
            while (lines.NextCommand(out var command) && presenter.Execute(command));
            Environment.Exit(0);
        }

        /// <summary>Typed lines, handed to a dialog that waits for an answer before the command prompt.</summary>
        private class LineQueue : TextReader
        {
            private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();
            /// <summary>
            /// Number of ReadLine calls now blocked. While it is above zero, NextCommand takes no
            /// lines.
            /// </summary>
            private int _waitingDialogs;

            public void Add(string line) => _lines.Add(line);

            public void CompleteAdding() => _lines.CompleteAdding();

            public override string ReadLine()
            {
                // The count is raised before the blocking take, so NextCommand leaves the next
                // line to this reader.
                Interlocked.Increment(ref _waitingDialogs);
                try
                {
                    // Waits with no time limit. After CompleteAdding with nothing left, TryTake
                    // gives false, so null is returned as at end of input.
                    return _lines.TryTake(out var line, Timeout.Infinite) ? line : null;
                }
                finally
                {
                    Interlocked.Decrement(ref _waitingDialogs);
                }
            }

            public bool NextCommand(out string command)
            {
                command = null;
                // Polls every 100 ms while any reader waits. Returns false only once input has
                // ended and every line has been taken.
                while (!_lines.IsCompleted)
                    if (Volatile.Read(ref _waitingDialogs) == 0 && _lines.TryTake(out command, 100))
                        return true;
                return false;
            }
        }
    }
}
