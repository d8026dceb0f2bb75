using System.Threading.Tasks;

namespace Norrorix.Tests
{
    /// <summary>
    /// The test executable's entry point, in place of the one xunit generates. Mono 6.8 aborts when the first
    /// timer is started while the process exits, which xunit's exit watchdog can do: start the timer thread first.
    /// </summary>
    internal static class Program
    {
        public static int Main(string[] args)
        {
            Task.Delay(1).Wait();
            return (Xunit.Runner.InProc.SystemConsole.ConsoleRunner.Run(args).GetAwaiter().GetResult());
        }
    }
}
