using System.IO;
using Altetia.UI;
using UnityEngine;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.UI.HUD;
using Xunit;

namespace ValdaLor.Tests
{
	public class DefaultHudTests
	{
		[Fact]
		public void TheDefaultHudMuteButtonTogglesAndSavesAndHomeGoesBackToTheMenu()
		{
			using (GameRig rig = new GameRig())
			{
				int backToMenu = 0;
				AppData.OnBackToMenu += () => backToMenu++;
				AppContent.UI_MANAGER.Show(UIFactory.Create<DefaultUI>("DefaultHUD"));
				rig.Run(0.2f);
				DefaultUI hud = rig.Shown<DefaultUI>("HUD");
				GameObject on = hud.transform.Find("audioBtn/OnState").gameObject, off = hud.transform.Find("audioBtn/OffState").gameObject;
				Assert.True(off.activeSelf && !on.activeSelf);

				rig.Tap(rig.ScreenOf(off.transform));
				Assert.True(AppData.IS_MUTED && on.activeSelf && !off.activeSelf);
				Assert.True(File.Exists(Path.Combine(Host.PersistentDataPath, "UserProfile1.dat")));
				rig.Tap(rig.ScreenOf(on.transform));
				Assert.False(AppData.IS_MUTED || on.activeSelf);

				rig.Tap(rig.ScreenOf(hud.transform.Find("homeBtn")));
				rig.Run(0.1f);
				Assert.Equal(1, backToMenu);
				Assert.Null(rig.Shown<DefaultUI>("HUD"));
			}
		}
	}
}
