// Stand-in for PaperPlaneTools' InternetTime: with no time server, the fallback time is the device's UTC clock.
using System;

namespace PaperPlaneTools
{
    public static class InternetTime
    {
        public static DateTime _pFallbackNow { get { return DateTime.UtcNow; } }
    }
}
