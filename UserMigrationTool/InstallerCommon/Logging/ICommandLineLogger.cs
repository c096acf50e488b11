namespace InstallerCommon.Logging;

/// <summary>
/// The log of a command-line tool: a file, echoed to the console when verbose.
/// </summary>
public interface ICommandLineLogger
{
    /// <summary>Writes a line to the log.</summary>
    void Log(string message);

    /// <summary>Where the log is written: the path of its file.</summary>
    string GetSink();
}
