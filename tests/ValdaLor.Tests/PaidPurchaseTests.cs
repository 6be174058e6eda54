using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

namespace ValdaLor.Tests
{
	/// <summary>
	/// A paid purchase: the billing stand-in answers paid only on a test's own call, so this boots the Player in a
	/// load context of its own (its statics apart from every other test's) and makes that call there first.
	/// </summary>
	public class PaidPurchaseTests
	{
		class Isolated : AssemblyLoadContext
		{
			public Isolated() : base("paid", true) { }

			protected override Assembly Load(AssemblyName name)
			{
				string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
				return name.Name is "UnityEngine" or "Plugins" or "ValdaLor" or "Player" ? LoadFromAssemblyPath(path) : null;
			}
		}

		[Fact]
		public void APaidPurchaseUnlocksTheContentAndShowsTheSuccessDialog()
		{
			Isolated context = new Isolated();
			context.LoadFromAssemblyName(new AssemblyName("Plugins")).GetType("Prime31.GoogleIAB").GetMethod("AnswerPaidForTests").Invoke(null, null);
			MethodInfo main = context.LoadFromAssemblyName(new AssemblyName("Player")).GetType("Player.Program").GetMethod("Main");
			TextReader input = Console.In;
			TextWriter output = Console.Out;
			StringWriter printed = new StringWriter();
			Console.SetIn(new StringReader("wait 8\ntap noBtn\nwait 4\ntap yesBtn\nwait 4\nswipe right 2 600\nwait 4\nshow\ntap continueBtn\nwait 4\nshow\n"));
			Console.SetOut(printed);
			try
			{
				main.Invoke(null, new object[] { new[] { "--data", PlayerRun.NewDataFolder() } });
			}
			finally
			{
				Console.SetIn(input);
				Console.SetOut(output);
				context.Unload();
			}
			PlayerRun.InOrder(printed.ToString(), "UI_PARENTS_SWIPE_SUCCESS", "SAVE_OK", "ERROR: SuccessModal", "YOU DID IT",
				"> tap continueBtn", "VIEW: DownloadView", "button downloadBlingoBtn");
			Assert.DoesNotContain("SOMETHING WENT WRONG", printed.ToString());
		}
	}
}
