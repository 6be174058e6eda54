/*
 * Runs the built Player.dll under dotnet as a child process, writes a command script to its
 * standard input and returns what it printed. NewDataFolder gives each run an empty temporary
 * folder. InOrder then checks that expected texts appear in sequence in that output.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ValdaLor.Tests
{
	/// <summary>Starts the built Player as its own process with a command script and returns what it printed.</summary>
	public static class PlayerRun
	{
		public static string NewDataFolder()
		{
			// The "N" format gives 32 hex digits with no hyphens, so each run gets its own folder.
			string dir = Path.Combine(Path.GetTempPath(), "valdalor-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string Run(string script, string dataFolder = null)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
				WorkingDirectory = AppContext.BaseDirectory,
			};
			foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), "--data", dataFolder ?? NewDataFolder() })
			{
				info.ArgumentList.Add(arg);
			}
			using (Process process = Process.Start(info))
			{
				// Both pipes are read asynchronously before any input is written, so the child
				// cannot block on a full output pipe.
				var error = process.StandardError.ReadToEndAsync();
				var output = process.StandardOutput.ReadToEndAsync();
				// Carriage returns are removed so Windows line endings do not reach the commands.
				process.StandardInput.Write(script.Replace("\r", ""));
				// Closing standard input marks the end of the script for the Player.
				process.StandardInput.Close();
				// The Player gets 180000 ms, which is three minutes, to exit.
				Assert.True(process.WaitForExit(180000), "the Player did not quit");
				Assert.Equal(0, process.ExitCode);
				return output.Result + error.Result;
			}
		}

		/// <summary>Asserts that the texts stand in the output in this order.</summary>
		public static void InOrder(string output, params string[] texts)
		{
			int at = 0;
			foreach (string text in texts)
			{
				int found = output.IndexOf(text, at, StringComparison.Ordinal);
				Assert.True(found >= 0, "missing, in order: " + text + "\n--- output ---\n" + output);
				// The next search starts after the end of this match, so texts cannot overlap. For
				// example, "ab" found at 3 moves the next search to 5.
				at = found + text.Length;
			}
		}
	}
}
