/*
 * Runs the example program as two child dotnet processes, a server and then a client, and checks
 * the sequence of calls each one printed to standard output. Calls cuts each output line down to
 * the text before its first parenthesis, so printed arguments don't affect the comparison.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Ixvera.IFace.Scani.Example;
using Xunit;

namespace Ixvera.IFace.Scani.Tests
{
    public class ExampleTests
    {
        private static Process Start(string mode)
        {
            var start = new ProcessStartInfo("dotnet") {RedirectStandardOutput = true};
            // dotnet is given the test's reference to the example assembly, so the example runs
            // apart from the test process, with the mode as its first argument.
            start.ArgumentList.Add(typeof(Program).Assembly.Location);
            start.ArgumentList.Add(mode);
            // A port of its own, apart from the one that the other tests use.
            start.Environment["IPC2_PORT"] = "47511";
            return Process.Start(start);
        }

        private static string[] Calls(string output)
        {
            // For example, "server: StartScan(...)" becomes "server: StartScan";
            // RemoveEmptyEntries drops the blank piece after the final newline.
            return output.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split('(')[0]).ToArray();
        }

        [Fact]
        public void ServerAndClientRunAsTwoProcesses()
        {
            using Process server = Start("server");
            string clientOutput;
            try
            {
                // ReadLine blocks until the server prints its ready line, so the client starts
                // only after the server has registered.
                Assert.Equal("server: registered, Ctrl+C stops it", server.StandardOutput.ReadLine());
                using Process client = Start("client");
                clientOutput = client.StandardOutput.ReadToEnd();
                client.WaitForExit();
                Assert.Equal(0, client.ExitCode);
            }
            finally
            {
                // Kill sits in finally so a failed assertion or a stuck client never leaves the
                // server running; the server's output is read only after this, to the end of the
                // stream.
                server.Kill();
            }
            Assert.Equal(new[]
                         {
                             "server: RegisterClient", "server: StartScan", "server: SuspendScan", "server: ResumeScan",
                             "server: AbortScan", "server: ProcessBitmaps", "server: UnregisterClient",
                         },
                         Calls(server.StandardOutput.ReadToEnd()));
            Assert.Equal(new[]
                         {
                             "client: ScanDeviceAvailable", "client: BitmapReady", "client: BitmapReady", "client: ScanFinished",
                             "client: ScanSuspended", "client: ScanAborted", "client: BitmapReady", "client: BitmapReady",
                             "client: ScanFinished", "client: ScanDeviceUnavailable",
                         },
                         Calls(clientOutput));
        }
    }
}
