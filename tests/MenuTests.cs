/*
 * Checks the main menu through its text screen: moving the selector with wrap-around and with the
 * d-pad axis, entering and leaving screens, name entry saved to PlayerPrefs, quitting from
 * Game.Main, and the quality level given on the command line.
 */
using System;
using System.IO;

using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	[Fact]
	public void StartShowsTheMainMenuWithTheSelectorAtPlay() {
		Assert.Equal("> Play!\n  Online\n  Player Name\n  Exit\n\n", Game.Show());
	}

	[Fact]
	public void UpAndDownMoveAndWrapAround() {
		// With four items, Up from Play! wraps to Exit, and Down from Exit wraps back.
		Assert.Contains("> Exit", Run("Up"));
		Assert.Contains("> Play!", Run("Down"));
		Assert.Contains("> Online", Run("Down"));
	}

	[Fact]
	public void DPadMovesOneStepUntilItReturnsToTheMiddle() {
		Assert.Contains("> Online", Run("XboxDY 1", "wait 0.5"));
		// A half-way value is not a new step, so the selector stays on Online.
		Assert.Contains("> Online", Run("XboxDY 0.5"));
		Assert.Contains("> Play!", Run("XboxDY -1", "wait 0.5"));
	}

	[Fact]
	public void AcceptEntersTheChosenScreenAndBackReturns() {
		Assert.Contains("> Host Server", Run("Down", "Accept"));
		Assert.Contains("> Play!", Run("Down", "Down", "Accept"));
	}

	[Fact]
	public void NameEntryBlinksEditsSavesAndSurvivesARestart() {
		// Up twice reaches Player Name, and the bar after the name shows and hides as the cursor
		// blinks.
		Assert.Contains("> SkyDieVer|\n", Run("Up", "Up", "Accept", "wait 0.5"));
		Assert.Contains("> SkyDieVer\n", Run("wait 1"));
		Assert.Contains("> SkyDieVerBo", Run("type Bob", "backspace"));
		Assert.Contains("> Play!", Run("Accept"));
		// Restart keeps the temporary working folder, so the saved name is read back from
		// PlayerPrefs.txt.
		Restart();
		Assert.Contains("> SkyDieVerBo\n", Run("Up", "Up", "Accept"));
	}

	[Fact]
	public void CancelRestoresTheSavedName() {
		Run("Up", "Up", "Accept", "type Bob", "Down", "Accept");
		Assert.Contains("> SkyDieVer\n", Run("Up", "Up", "Accept"));
	}

	[Fact]
	public void ExitEndsTheProgramAndQuittingDisablesTheMessengerHelper() {
		PlayerLoop.Shutdown();
		// Up and Accept choose Exit, so the test expects Main to end there and leave Down unread.
		Console.SetIn(new StringReader("Up\nAccept\nDown\n"));
		Game.Main(new string[0]);
		Assert.Equal("Down", Console.In.ReadLine());
		Assert.Contains("OVRMessenger cleanup", log.ToString());
	}

	[Fact]
	public void QualityLevelOneTurnsOffTheEffectsAndRendersVertexLit() {
		Assert.True(Player.instance.effectBloom[0].enabled);
		PlayerLoop.Shutdown();
		Console.SetIn(new StringReader(string.Empty));
		Game.Main(new[] { "1" });
		// Shutdown does not reset the static quality level, so it is set back to 0 for the tests
		// that follow.
		QualitySettings.SetQualityLevel(0);
		Assert.Equal(RenderingPath.VertexLit, Player.instance.cameraPC.renderingPath);
		Assert.False(Player.instance.effectBloom[0].enabled);
		Assert.False(Player.instance.fisheyeController.enabled);
	}
}
