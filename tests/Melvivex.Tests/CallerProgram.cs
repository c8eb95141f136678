using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using Xunit;

namespace Melvivex.Tests
{
    /// <summary>
    /// A small program that calls the program's classes from its Main, for the parts that read the
    /// entry assembly's folder (AQWrap's aq_dic, AppUpdater's Application.StartupPath): under the
    /// test host there is no entry assembly, and the start-up folder is the SDK's.
    /// </summary>
    public static class CallerProgram
    {
        /// <summary>
        /// Compiles "caller.exe" (product name "Caller") into folder with body as its Main, runs it
        /// with mono (the program's assemblies found in the test's output folder) and returns what
        /// it writes.
        /// </summary>
        public static string Run(string folder, string body)
        {
            string exe = Path.Combine(folder, "caller.exe");
            CompilerParameters options = new CompilerParameters(new[] { "System.dll", "System.Windows.Forms.dll",
                Path.Combine(TestFiles.BinFolder, "Melvivex.exe") }, exe);
            options.GenerateExecutable = true;
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(options,
                "[assembly: System.Reflection.AssemblyProduct(\"Caller\")]\n" +
                "static class Caller { static void Main() { " + body + " } }");
            Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>()));

            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.WorkingDirectory = folder;
            info.EnvironmentVariables["MONO_PATH"] = TestFiles.BinFolder;
            using (Process process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                }
                Assert.True(process.ExitCode == 0, error.Result);
                return output;
            }
        }

        /// <summary>
        /// Text as a C# string literal in \u escapes (the caller's source keeps to ASCII).
        /// </summary>
        public static string Literal(string text)
        {
            return "\"" + string.Concat(text.Select(c => "\\u" + ((int)c).ToString("x4"))) + "\"";
        }
    }
}
