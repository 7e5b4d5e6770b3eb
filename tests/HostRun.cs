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
        if (GuideDone && !File.Exists(Path.Combine(SaveDir, "GuideRecord.txt")))
        {
            Append("GuideRecord", "GuideEnd\ttrue\n");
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
    /// A new save holding the given record files: name, lines, name, lines...
    /// </summary>
    public static HostRun Seeded(params string[] files)
    {
        HostRun host = new HostRun();
        for (int i = 0; i < files.Length; i += 2)
        {
            host.Append(files[i], files[i + 1]);
        }
        return host;
    }

    /// <summary>
    /// Adds lines to a saved record; a later line overrides an earlier one with the same key.
    /// </summary>
    public void Append(string record, string lines)
    {
        Directory.CreateDirectory(SaveDir);
        File.AppendAllText(Path.Combine(SaveDir, record + ".txt"), lines);
    }

    public string Record(string name)
    {
        string path = Path.Combine(SaveDir, name + ".txt");
        return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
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
