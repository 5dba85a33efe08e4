// A small replacement of the maker's Ixvera.Proglibs.Dus diagnostics library: a failed assert and
// a fatal error throw.
using System;

namespace Ixvera.Proglibs.Dus
{
    public static class Dus
    {
        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new InvalidOperationException(message);
            }
        }

        public static void Assert(bool condition, string message, string module, string file, int line, string method)
        {
            Assert(condition, module + ": " + message + " (" + method + ")");
        }

        public static void Fatal(string message)
        {
            throw new InvalidOperationException(message);
        }
    }
}
