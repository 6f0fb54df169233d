using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// The stand-ins write to the console, which the tests capture, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XsquarePublication.Tests
{
    /// <summary>
    /// Captures what is written to the console until disposed.
    /// </summary>
    internal sealed class ConsoleOutput : IDisposable
    {
        private readonly TextWriter _original = Console.Out;
        private readonly StringWriter _text = new StringWriter();
        private readonly TextWriter _writer;

        public ConsoleOutput()
        {
            _writer = TextWriter.Synchronized(_text);
            Console.SetOut(_writer);
        }

        public string Text
        {
            get { lock (_writer) return _text.ToString(); }
        }

        /// <summary>
        /// Waits up to ten seconds for the text to appear in the output.
        /// </summary>
        public bool WaitFor(string text)
        {
            var watch = Stopwatch.StartNew();
            while (!Text.Contains(text) && watch.Elapsed < TimeSpan.FromSeconds(10))
                Thread.Sleep(100);
            return Text.Contains(text);
        }

        public void Dispose()
        {
            Console.SetOut(_original);
        }
    }
}
