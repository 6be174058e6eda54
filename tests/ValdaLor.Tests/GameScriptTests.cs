/*
 * Runs the built Player through PlayerRun with scripts of commands and checks that the expected
 * output lines appear in order. The commands used are wait, tap by button name, swipe with a
 * direction and two numbers, type, enter, show and marker. PlayerRun.NewDataFolder gives a fresh
 * save folder; passing the same folder to a second run checks what the first run saved.
 * PastQuestion and ToCodeEntry are shared script openings.
 */
using System.IO;
using Xunit;

namespace ValdaLor.Tests
{
	/// <summary>The game's paths, each driven through the built Player with a command script.</summary>
	public class GameScriptTests
	{
		// Answers the first-run question "no" twice and leaves the free-page download view for the menu.
		const string PastQuestion = "wait 8\ntap noBtn\nwait 4\ntap noBtn\nwait 4\ntap continueBtn\nwait 4\ntap backBtn\nwait 4\n";
		/// <summary>
		/// Taps yes, swipes left, then taps codeInput, leaving the code field focused for a type
		/// command.
		/// </summary>
		const string ToCodeEntry = "wait 8\ntap yesBtn\nwait 4\nswipe left 2 600\nwait 4\ntap codeInput\n";

		[Fact]
		public void StartShowsTheSplashesThenTheMenuWithTheQuestion()
		{
			// show prints the active layers and their buttons, which is what the later names are
			// matched against.
			string output = PlayerRun.Run("wait 8\nshow\n");
			PlayerRun.InOrder(output, "APP_START_UP", "SHOWING SplashViewAndroid", "SHOWING SplashView(", "SHOWING MainView",
				"SHOWING OwnBookModal", "[UI Layer] - VIEW: MainView", "button playBtn", "[UI Layer] - MODAL: OwnBookModal", "button noBtn");
			Assert.DoesNotContain("Exception", output);
		}

		[Fact]
		public void NoToTheQuestionAndTheOfferShowsTheFreePageThenTheDownloadView()
		{
			string output = PlayerRun.Run("wait 8\ntap noBtn\nwait 4\nshow\ntap noBtn\nwait 4\nshow\ntap continueBtn\nwait 4\nshow\n");
			// Each "> show" is the echo of a show command, tying the lines after it to that point
			// in the script.
			PlayerRun.InOrder(output, "> show", "MODAL: IAPModal", "> show", "ERROR: SuccessModal", "FREE COLORING PAGE",
				"> show", "VIEW: DownloadView", "button downloadKatsumaFreeBtn");
		}

		[Fact]
		public void UnpaidPurchaseAfterTheGateEndsInTheErrorDialog()
		{
			string output = PlayerRun.Run("wait 8\ntap noBtn\nwait 4\ntap yesBtn\nwait 4\nshow\nswipe right 2 600\nwait 4\nshow\n");
			// The swipe passes the gate, but nothing is paid, so the error modal follows and the
			// success modal never appears.
			PlayerRun.InOrder(output, "UPPER_MODAL: ParentsSwipeModal", "UI_PARENTS_SWIPE_SUCCESS", "ERROR: ErrorModal", "SOMETHING WENT WRONG");
			Assert.DoesNotContain("SuccessModal", output);
		}

		[Fact]
		public void TheRightCodeUnlocksAndSaves()
		{
			string data = PlayerRun.NewDataFolder();
			string output = PlayerRun.Run(ToCodeEntry + "type 3dcolor\nwait 1\nshow\ntap continueBtn\nwait 4\nshow\n", data);
			// The lower-case code appears upper-cased in the field, and SAVE_OK comes before the
			// success modal.
			PlayerRun.InOrder(output, "MODAL: EnterCodeModal", "InputTextField: 3DCOLOR", "SAVE_OK", "ERROR: SuccessModal", "YOU DID IT");
			// Unlocked: the next start asks nothing and the download view offers every page.
			output = PlayerRun.Run("wait 8\ntap printBookBtn\nwait 3\nswipe right 2 600\nwait 4\nshow\ntap downloadBlingoBtn\n", data);
			Assert.DoesNotContain("OwnBookModal", output);
			PlayerRun.InOrder(output, "VIEW: DownloadView", "button downloadKatsumaBtn", "button downloadBlingoBtn", "button downloadKartBtn", "[WebView] http");
		}

		[Fact]
		public void AWrongCodeGivesTheErrorThenTheQuestionAgain()
		{
			// enter submits the wrong code without a continue tap.
			string output = PlayerRun.Run(ToCodeEntry + "type abc\nenter\nwait 4\nshow\ntap tryAgainBtn\nwait 4\nshow\n");
			PlayerRun.InOrder(output, "> show", "ERROR: ErrorModal", "> tap tryAgainBtn", "SHOWING OwnBookModal", "> show", "MODAL: OwnBookModal");
			Assert.DoesNotContain("SuccessModal", output);
		}

		[Fact]
		public void TheGateRestartsItsTimerOnAShortSwipeAndFailsAtItsLimit()
		{
			// swipe right 1 100 is shorter than the swipe right 2 600 that passes the gate in
			// other tests. The gate logs a timeout instead of success, and a later tap on
			// parentsBtn loads it again.
			string output = PlayerRun.Run(PastQuestion + "tap parentsBtn\nwait 4\nswipe right 1 100\nwait 4\nshow\nwait 4\ntap parentsBtn\n");
			PlayerRun.InOrder(output, "UI_PARENTS_SWIPE_LOADED", "> show", "UPPER_MODAL: ParentsSwipeModal", "UI_PARENTS_SWIPE_TIMEOUT",
				"> tap parentsBtn", "UI_PARENTS_SWIPE_LOADED");
			Assert.DoesNotContain("UI_PARENTS_SWIPE_SUCCESS", output);
		}

		[Fact]
		public void MuteIsSavedAndKeptOnRestart()
		{
			string data = PlayerRun.NewDataFolder();
			string output = PlayerRun.Run(PastQuestion + "show\ntap audioBtn\nwait 1\nshow\n", data);
			PlayerRun.InOrder(output, "button OffState", "APP_TOGGLE_VOLUME_OFF", "SAVE_OK", "button OnState");
			// The mute setting is saved to UserProfile1.dat in the data folder.
			Assert.True(File.Exists(Path.Combine(data, "UserProfile1.dat")));
			output = PlayerRun.Run("wait 8\nshow\n", data);
			PlayerRun.InOrder(output, "LOAD_OK", "VIEW: MainView", "button OnState");
			// The restart loads the profile, keeps mute, and shows no question modal.
			Assert.DoesNotContain("OwnBookModal", output);
		}

		[Fact]
		public void TheParentsAreaOpensStoreLinksRestoresAndCloses()
		{
			string output = PlayerRun.Run(PastQuestion + "tap parentsBtn\nwait 3\nswipe right 2 600\nwait 4\nshow\ntap icon1Btn\ntap restoreIAPBtn\nwait 1\ntap closeBtn\nwait 4\nshow\n");
			// The store icon opens a web view, and the restore logs the restored purchase list
			// before closing back to the menu.
			PlayerRun.InOrder(output, "VIEW: ParentView", "button restoreIAPBtn", "[WebView] https://apps.example/android/book1",
				"RESTORE_PURCHASE", "[{\"productId\"", "UI_PARENTS_BACK", "VIEW: MainView");
		}

		[Fact]
		public void TheLockedDownloadAreaOffersTheFreePageAndThePurchase()
		{
			string output = PlayerRun.Run(PastQuestion + "tap printBookBtn\nwait 3\nswipe left 2 600\nwait 4\nshow\ntap downloadKatsumaFreeBtn\ntap downloadBtn\nwait 4\nshow\n");
			PlayerRun.InOrder(output, "VIEW: DownloadView", "button downloadKatsumaFreeBtn", "button downloadBtn", "[WebView] http", "MODAL: OwnBookModal");
			// While locked, only the free page and the purchase are offered, not the other pages.
			Assert.DoesNotContain("button downloadBlingoBtn", output);
		}

		[Fact]
		public void TheFirstPlayShowsTheInstructionsAndLaterPlaysGoStraightToTheGame()
		{
			string data = PlayerRun.NewDataFolder();
			string output = PlayerRun.Run(PastQuestion + "tap playBtn\nwait 6\ntap nextBtn\nwait 8\ntap nextBtn\nwait 5\nshow\ntap nextBtn\nwait 3\nshow\n", data);
			// The first play shows the instructions, then the game, and SAVE_OK records that they
			// were seen.
			PlayerRun.InOrder(output, "VIEW: InstructionView", "stepThreeTxt", "GAME_VIEW_LOADED", "SAVE_OK", "HUD: GameUI", "button menuBtn");
			output = PlayerRun.Run("wait 8\ntap playBtn\nwait 3\nshow\n", data);
			Assert.DoesNotContain("InstructionView", output);
			// The restart with the same folder skips the instructions.
			PlayerRun.InOrder(output, "UI_MAINMENU_PLAY", "GAME_VIEW_LOADED", "HUD: GameUI");
		}

		[Fact]
		public void TheGameScreenCountsDownCapturesAndReturnsToTheMenu()
		{
			string output = PlayerRun.Run(PastQuestion + "tap playBtn\nwait 4\ntap skipBtn\nwait 3\nmarker AR4 found\nwait 1\nmarker AR4 partial\nwait 1\n" +
				"marker AR4 found\nwait 4\nshow\ntap recaptureBtn\nwait 1\ntap menuBtn\nwait 4\nshow\n");
			// A partial marker during the countdown disrupts the capture, and finding the marker
			// again restarts the countdown.
			PlayerRun.InOrder(output, "Trackable AR4 found", "ShowCountdown ", "Capture disrupted", "ShowCountdown ", "ShowCountdownTwo", "Capture complete",
				"> show", "button helpBtn", "button recaptureBtn", "> tap recaptureBtn", "ShowCountdown ", "> tap menuBtn", "UI_GAME_VIEW_QUIT", "VIEW: MainView");
		}

		[Fact]
		public void FoundTargetsLoadTheirGameUnlessTheyAreLocked()
		{
			string output = PlayerRun.Run(PastQuestion + "tap playBtn\nwait 4\ntap skipBtn\nwait 3\nmarker AR1 found\nwait 1\nmarker AR1 lost\nmarker AR4 found\nwait 1\nmarker AR4 lost\nwait 1\n");
			PlayerRun.InOrder(output, "Trackable AR1 found", "Trackable AR1 lost", "KatsumaFreeScene", "Trackable AR4 found", "Trackable AR4 lost");
			// AR1 loads KatsumaFreeScene, while no BlingoScene is ever loaded.
			Assert.DoesNotContain("BlingoScene", output);
		}
	}
}
