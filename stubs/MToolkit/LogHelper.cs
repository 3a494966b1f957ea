// Stand-in for the maker's logging toolkit, which no registry serves: only the member the library
// calls, writing through System.Diagnostics.Trace.
using System.Diagnostics;

namespace MToolkit.Log
{
    public static class LogHelper
    {
        public static void LogInfo(string message)
        {
            Trace.TraceInformation(message);
        }
    }
}
