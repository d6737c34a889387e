/*
 * Reads a whitespace-separated matrix file, takes its first non-blank row as the criterion weights
 * and every later row as an alternative, then runs one of the two methods and prints its three
 * result rows. Options after the file name can switch to the no-path method or set Zeta0 and
 * Zeta1. Any exception, from reading, parsing or the method itself, becomes a message on standard
 * error and exit code 1.
 */
using System;
using System.IO;
using System.Linq;

namespace NewMethodApplication
{
    public class Program
    {
        /// <summary>
        /// Reads the matrix file (first line the criterion weights, every further line one
        /// alternative), runs the path or no-path method and prints its three result rows.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: NewMethodApplication <matrix file> [--nopath] [--zeta0 <number>] [--zeta1 <number>]");
                return 1;
            }
            try
            {
                var def = new NewMethodDefinition();
                // Blank and whitespace-only lines are dropped, and spaces or tabs may separate
                // values, so "2\t2" gives one two-value row.
                var rows = File.ReadAllLines(args[0]).Where(line => line.Trim().Length > 0)
                    .Select(line => new Vector(line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))).ToList();
                // An empty or all-blank file makes First throw, which the catch below reports.
                def.criteriumWeight = rows.First();
                def.alternatives.AddRange(rows.Skip(1));
                // Options start at index 1 because args[0] is the file. A value option moves i
                // past its value, and a missing value throws into the catch.
                for (int i = 1; i < args.Length; i++)
                {
                    if (args[i] == "--nopath") def.usePathAlgo = false;
                    else if (args[i] == "--zeta0") def.Zeta0 = float.Parse(args[++i]);
                    else if (args[i] == "--zeta1") def.Zeta1 = float.Parse(args[++i]);
                    else throw new ArgumentException("unknown option: " + args[i]);
                }
                // The path method runs unless --nopath cleared usePathAlgo.
                var method = def.usePathAlgo ? new NewMethod(def) : new NewMethodNopath(def);
                var results = method.GetResults();
                Console.WriteLine("up: " + results[0]);
                Console.WriteLine("down: " + results[1]);
                Console.WriteLine("down-up: " + results[2]);
                return 0;
            }
            catch (Exception e)
            {
                // Only the message is printed, with no stack trace.
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
