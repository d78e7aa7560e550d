using System;

namespace Alsaren.IUS.Common.Log
{
    /// <summary>
    /// Writes timestamped lines to the standard error stream. It is called from catch blocks and
    /// background tasks, so a failure to write is swallowed.
    /// </summary>
    public static class Logger
    {
        public static void WriteLineError(string message)
        {
            WriteLine("Error", message);
        }

        public static void WriteLineInfo(string message)
        {
            WriteLine("Info", message);
        }

        private static void WriteLine(string level, string message)
        {
            try
            {
                Console.Error.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}");
            }
            catch (Exception)
            {
            }
        }
    }
}
