/*
 * Checks that the HUD's rotate slider turns the active coloured game. The test builds a game and
 * the GameUI inside a GameRig, registers the game as the static active game, dispatches the
 * game-enabled event, and then drives the slider with scripted touches. A finally block clears the
 * static so later tests start without it.
 */
using Altetia.UI;
using UnityEngine;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Game;
using ValreRio.ValdaLor.UI.Control.Slider;
using ValreRio.ValdaLor.UI.HUD;
using Xunit;

namespace ValdaLor.Tests
{
	public class RotateSliderTests
	{
		[Fact]
		public void DraggingTheGameScreensSliderTurnsTheColouredGame()
		{
			using (GameRig rig = new GameRig())
			{
				AbstractGame game = rig.Make("Game", typeof(AbstractGame)).GetComponent<AbstractGame>();
				GameRig.Set(game, "sceneRoot", GameRig.Child(game.gameObject, "sceneRoot"));
				game.gameObject.SetActive(true);
				game.coloured = true;
				AppContent.UI_MANAGER.Show(UIFactory.Create<GameUI>("GameUI"));
				rig.Run(0.5f);
				Transform thumb = rig.Shown<GameUI>("HUD").transform.Find("rotateSlider/ThumbBtn");
				// Before any game is active, the thumb must stay hidden.
				Assert.False(thumb.gameObject.activeInHierarchy);

				// This static is global state, so it is set only inside the try whose finally
				// clears it.
				GameScaffold.activeGame = game;
				try
				{
					AppData.DispatchGameEnabled();
					Assert.True(thumb.gameObject.activeInHierarchy);
					Vector2 at = rig.ScreenOf(thumb);
					rig.Touches(GameRig.Finger(0, at, TouchPhase.Began));
					rig.Touches(GameRig.Finger(0, at + new Vector2(100f, 0f), TouchPhase.Moved));
					rig.Touches(GameRig.Finger(0, at + new Vector2(100f, 0f), TouchPhase.Ended));
					// From the middle (no turn) a quarter of the track to the right: a quarter turn.
					Assert.Equal(90f, game.transform.localEulerAngles.y, 2);
					// This press starts far to the right, away from the thumb, so the angle must
					// not change.
					rig.Touches(GameRig.Finger(0, at + new Vector2(1000f, 0f), TouchPhase.Began));
					rig.Touches(GameRig.Finger(0, at + new Vector2(1000f, 0f), TouchPhase.Ended));
					Assert.Equal(90f, game.transform.localEulerAngles.y, 2);

					// Released off the thumb, then dragged again: one change a frame, as in the first drag.
					int changes = 0;
					rig.Shown<GameUI>("HUD").GetComponentInChildren<Slider>().OnPercentageChange += p => changes++;
					for (int drag = 0; drag < 2; drag++)
					{
						// The position is read again on each pass because the previous drag moved
						// the thumb 400 to the left.
						at = rig.ScreenOf(thumb);
						rig.Touches(GameRig.Finger(0, at, TouchPhase.Began));
						rig.Touches(GameRig.Finger(0, at - new Vector2(400f, 0f), TouchPhase.Moved));
						rig.Touches(GameRig.Finger(0, at - new Vector2(400f, 0f), TouchPhase.Ended));
					}
					// Each of the two drags raises two changes, so the total is 4. A press left
					// over from the off-thumb touch would add to the count.
					Assert.Equal(4, changes);
				}
				finally
				{
					// Cleared even if an assertion fails, so no other test sees this game as
					// active.
					GameScaffold.activeGame = null;
				}
			}
		}
	}
}
