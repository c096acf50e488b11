namespace InstallerCommon.Logging;

public class CommandLineLogger : ICommandLineLogger
{
    private readonly bool _verbose;
    private readonly string _path;

    /// <param name="verbose">Whether log lines are also written to the console.</param>
    /// <param name="name">The name of the log file (in the temporary folder), followed by the time it was started.</param>
    public CommandLineLogger(bool verbose, string name)
    {
        _verbose = verbose;
        // The file name uses local time to the second. Two loggers with the same name started in
        // the same second append to one file.
        _path = Path.Combine(Path.GetTempPath(), $"{name}-{DateTime.Now:yyyyMMdd-HHmmss}.log");
    }

    public void Log(string message)
    {
        // The file is opened and closed for every line. The console gets the message without the
        // timestamp.
        File.AppendAllText(_path, $"{DateTime.Now:O} {message}{Environment.NewLine}");
        if (_verbose)
        {
            Console.WriteLine(message);
        }
    }

    public string GetSink()
    {
        return _path;
    }
}
