using System.Reflection;
using System.Runtime.CompilerServices;

namespace Tests
{
    internal static class Host
    {
        /// <summary>
        /// The libraries read their data files from the entry assembly, the program that hosts
        /// them. Under the test runner that is the runner, so this assembly, which embeds the
        /// files, takes its place before any test runs.
        /// </summary>
        [ModuleInitializer]
        internal static void Initialize()
        {
            Assembly.SetEntryAssembly(typeof(Host).Assembly);
        }
    }
}
