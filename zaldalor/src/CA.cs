/*
 * Implements a file-based request and response exchange in the working directory: the command name
 * comes from a "command" file and comma-separated parameters from a "params" file. Results go to
 * "results.csv", followed by an empty "done.alarm" marker. It also converts between jagged string
 * arrays and comma-separated text. Unless a debugger is attached, WriteOutput deletes the request
 * files, so it belongs at the end of a run.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace zaldalor
{
    static class CA
    {
        public static string GetCommand()
        {
            // With no command file, the error is still written through WriteOutput, so a waiting
            // caller gets results and the marker before exit code 1.
            if (!File.Exists("command"))
            {
                WriteOutput("<ERROR> NO COMMAND SPECIFIED");
                Environment.Exit(1);
            }
            // Line breaks are removed, not trimmed, so the text must match a command key exactly,
            // spaces included.
            return File.ReadAllText("command").Replace("\n","").Replace("\r","");
        }

        public static string[] GetParams()
        {
            if (!File.Exists("params"))
            {
                return new string[0];
            }
            // This is a plain comma split with no trimming or quoting: "3,true\r\n" gives
            // ["3","true"], and an empty file gives one empty string.
            return File.ReadAllText("params").Replace("\n","").Replace("\r","").Split(',');
        }

        public static void WriteOutput(string Output)
        {
            File.WriteAllText("results.csv", Output);
            // The results file is fully written before the marker exists, so a caller waiting on
            // done.alarm finds results.csv in place.
            Thread.Sleep(100);
            File.Create("done.alarm").Dispose();
            // Under a debugger the request files stay, so the next run reads the same command
            // again.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                return;
            }
            File.Delete("command");
            File.Delete("params");
        }
        public static string ConvertMDToCSV(string[][] inp)
        {
            List<string> cache = new List<string>();
            foreach (var Record in inp)
            {
                // Fields are joined with ", ": {"a","b"} becomes "a, b\n". An empty input returns
                // "".
                cache.Add(string.Join(", ",Record) + "\n");
            }
            return string.Join("", cache);
        }
        public static string[][] ConvertCSVtoMD(string[] Lines)
        {
            List<string[]> cache = new List<string[]>();
            foreach (var Line in Lines)
            {
                // "1,Smith,25" becomes {"1","Smith","25"}. Commas inside a field split it.
                cache.Add(Line.Split(','));
            }
            return cache.ToArray();
        }
    }
}
