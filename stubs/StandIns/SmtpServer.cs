// Starts the SMTP server of the stand-ins: Debian's aiosmtpd run by /usr/bin/python3 through
// SmtpServer.py, as a child process. Not part of the product.
using System.Diagnostics;

namespace StandIns
{
    public static class SmtpServer
    {
        private const string Python = "/usr/bin/python3";

        /// <summary>
        /// Starts the server on 127.0.0.1:port for the login userName/password, keeping the messages under maildir/new;
        /// null when /usr/bin/python3 or its aiosmtpd (python3-aiosmtpd) is missing. It stops with the process that started it.
        /// </summary>
        public static async Task<Process> StartAsync(int port, string userName, string password, string maildir)
        {
            if (!File.Exists(Python))
            {
                return null;
            }
            var start = new ProcessStartInfo(Python) { RedirectStandardInput = true, RedirectStandardOutput = true };
            foreach (var argument in new[] { Path.Combine(AppContext.BaseDirectory, "SmtpServer.py"), "127.0.0.1", port.ToString(), userName, password, maildir })
            {
                start.ArgumentList.Add(argument);
            }
            var process = Process.Start(start);
            if (await process.StandardOutput.ReadLineAsync() == "ready")
            {
                return process;
            }
            process.Dispose();
            return null;
        }
    }
}
