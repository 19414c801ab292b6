/*
 * Runs Globalizer.exe from the same folder as this assembly and passes it the command line. The
 * first argument comes first, followed by a single /build and then the remaining arguments. The
 * tool's standard output is echoed line by line, and its exit code is returned. Missing arguments,
 * a missing executable or any exception print a resource message and return 1.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace GlobalizerCmd
{
    class Program
    {
        static int Main(string[] args)
        {
            try
            {
                if (args.Length < 1)
                {
                    Console.WriteLine(GlobalizerCmd.Properties.Resources.InsufficentArgumentsMsg);
                    return 1;
                }

                StringBuilder argsBuilder = new StringBuilder();

                // A leading /? is forwarded on its own, and any other arguments are dropped.
                if (args[0] == "/?")
                {
                    argsBuilder.Append(args[0]);
                }
                else
                {
                    // Each argument is wrapped in quotes so paths with spaces reach the tool as
                    // one argument; trailing backslashes are doubled so they don't escape the closing
                    // quote, and an argument that itself holds a quote is passed unescaped.
                    argsBuilder.AppendFormat("\"{0}\" /build ", Regex.Replace(args[0], @"\\+$", "$0$0"));

                    // Starts at 1 because the first argument is already written. For example,
                    // `C:\My Proj\` `/BUILD` `x` becomes `"C:\My Proj\\" /build "x" `.
                    for (int i = 1; i < args.Length; i++)
                    {
                        string arg = args[i];
                        // A user-supplied /build in any letter case is skipped, so the switch
                        // appears only once.
                        if (arg.ToLowerInvariant() != "/build")
                        {
                            argsBuilder.AppendFormat("\"{0}\" ", Regex.Replace(arg, @"\\+$", "$0$0"));
                        }
                    }
                }

                Assembly currentAsm = Assembly.GetExecutingAssembly();
                string currentDir = Path.GetDirectoryName(currentAsm.Location);

                //process to run Globalizer.exe
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = Path.Combine(currentDir, "Globalizer.exe");
                psi.Arguments = argsBuilder.ToString();
                psi.RedirectStandardOutput = true;
                // Redirecting standard output requires UseShellExecute to be false.
                psi.UseShellExecute = false;

                if(!File.Exists(psi.FileName))
                {
                    Console.WriteLine(GlobalizerCmd.Properties.Resources.GlobalizerMissingMsg, psi.FileName);
                    return 1;
                }

                Process globalizerProcess = Process.Start(psi);

                //print out whatever Globalizer.exe outputs
                StreamReader globalizerOutput = globalizerProcess.StandardOutput;
                // Output is drained before WaitForExit so the child cannot block on a full pipe;
                // its standard error is not redirected.
                while (!globalizerOutput.EndOfStream)
                {
                    string line = globalizerOutput.ReadLine();
                    Console.WriteLine(line);
                }

                // The wait is needed before ExitCode can be read.
                globalizerProcess.WaitForExit();
                return globalizerProcess.ExitCode;
            }

            catch (Exception ex)
            {
                Console.WriteLine(GlobalizerCmd.Properties.Resources.UnhandledExceptionMsg, ex.GetType().FullName, ex.Message, ex.StackTrace);
                return 1;
            }
        }
    }
}
