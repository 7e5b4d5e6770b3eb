using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the built start (host) as a child process with its own save folder, feeds it a command
/// script and gives back what it printed.
/// </summary>
public class HostRun
{
    public string SaveDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
    public string Log = string.Empty;

    /// <summary>
    /// When true (the default), the save starts with the tutorial guide done.
    /// </summary>
    public bool GuideDone = true;

    public string Run(string script)
    {
        if (GuideDone && !Directory.Exists(SaveDir))
        {
            Directory.CreateDirectory(SaveDir);
            File.WriteAllText(Path.Combine(SaveDir, "GuideRecord.txt"), "GuideEnd\ttrue\n");
        }
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "host.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        psi.Environment["PERSISTENT_DATA_PATH"] = SaveDir;
        using (Process p = Process.Start(psi))
        {
            var err = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(script.Replace("\r", string.Empty) + "\nquit\n");
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Log = err.Result;
            return output;
        }
    }

    /// <summary>
    /// The lines of the last "show" block printed by a run.
    /// </summary>
    public static string LastShow(string output)
    {
        string[] blocks = output.Split("--\n", StringSplitOptions.RemoveEmptyEntries);
        return blocks.Length == 0 ? string.Empty : blocks[blocks.Length - 1];
    }
}
