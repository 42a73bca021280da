using System;
using System.Diagnostics;

/// <summary>Reads the test database of the SQL Server stand-in (SQLite) for what no page shows.</summary>
public static class Db
{
    /// <summary>
    /// Relative to the test's working directory unless SITE_DB is set.
    /// </summary>
    static readonly string File = Environment.GetEnvironmentVariable("SITE_DB") ?? "../run/test/survey.db";

    public static string Scalar(string sql)
    {
        var info = new ProcessStartInfo("sqlite3", new[] { File, sql }) { RedirectStandardOutput = true };
        using (var process = Process.Start(info))
        {
            // Output is read before waiting, so a full pipe cannot block the exit.
            string output = process.StandardOutput.ReadToEnd().Trim();
            process.WaitForExit();
            return output;
        }
    }
}
