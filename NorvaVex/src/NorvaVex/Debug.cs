using System;
using System.IO;

namespace NorvaVex
{
    /// <summary>
    /// Debug log: the "err" log goes to standard error, every other log ("mss", ...) to standard
    /// output.
    /// </summary>
    public class Debug
    {
        public void Write(string logName, string text)
        {
            getWriter(logName).Write(text);
        }

        public void WriteLine(string logName, string text)
        {
            getWriter(logName).WriteLine(text);
        }

        public void WriteSeparator(string logName)
        {
            WriteLine(logName, new string('-', 40));
        }

        private TextWriter getWriter(string logName)
        {
            if (logName == "err")
                return Console.Error;
            return Console.Out;
        }
    }
}
