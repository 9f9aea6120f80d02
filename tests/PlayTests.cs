/*
 * Plays jumps through the text front end and checks the numbers seen: walking on the island at
 * height 5000, stepping off into the fall, speed and steering, rock scores, the two kinds of death
 * with their analytics events and sounds, the game-over menu, the music fades and the in-play
 * keys.
 */
using UnityEngine;
using Xunit;

public class PlayTests : GameTest {
	private Vector3 position {
		get { return Player.instance.transform.position; }
	}

	private float fallSpeed {
		// Negated so that falling gives a positive speed.
		get { return -Player.instance.velocity.y; }
	}

	private void StepOff() {
		// Play!, then walks sideways until the state turns to 1, the fall.
		Run("Accept", "Horizontal 1");
		Until(() => GameStates.gameState == 1);
		Run("Horizontal 0");
	}

	[Fact]
	public void PlayWalksTheIslandThenStepsOffIntoTheFall() {
		Assert.Contains("state 0 height 5000.0", Run("Accept"));
		Run("Vertical 1", "wait 1", "Vertical 0");
		// Holding Vertical through a one second wait moves z to about 2, while y stays at the
		// island's height.
		Assert.Equal(2.0f, position.z, 0.1f);
		Assert.Equal(5000f, position.y);
		StepOff();
		Assert.InRange(position.y, 4996.5f, 4997f);
		Assert.Contains("Countly event Jump", log.ToString());
		Run("wait 1");
		Assert.True(FatController.instance.wind.isPlaying);
		Assert.InRange(FatController.instance.wind.volume, 0.3f, 0.4f);
	}

	[Fact]
	public void TheFallBuildsToItsMaximumAndSpeedUpSlowDownAndSteeringChangeIt() {
		StepOff();
		Assert.True(Player.instance.speedParticles.enableEmission);
		Run("SpeedUp 1", "wait 1");
		float fast = fallSpeed;
		Run("SpeedUp 0");
		// Both ratios are taken against the speed just after release: SpeedUp gives 1.35 times
		// that speed and SlowDown 0.65 times.
		Assert.Equal(1.35f, fast / fallSpeed, 0.02f);
		Run("SlowDown 1", "wait 1");
		float slow = fallSpeed;
		Run("SlowDown 0");
		Assert.Equal(0.65f, slow / fallSpeed, 0.02f);
		float z = position.z;
		Run("Vertical 1", "Vertical 0");
		Assert.Equal(2.4f, position.z - z, 0.01f);
		// After 18 more seconds the fall has reached its cap of 400.
		Run("wait 18");
		Assert.Equal(400f, fallSpeed, 0.01f);
	}

	[Fact]
	public void RocksAndTheScoreTriggerAddTheirScores() {
		StepOff();
		floatingRockScore rock = UnityEngine.Object.FindObjectsOfType<floatingRockScore>()[2];
		Until(() => position.y < 2400);
		Assert.Equal(35, GameStates.gameScore);
		Assert.Equal(rock.transform.position, rock.woosh.transform.position);
		Assert.True(rock.woosh.isPlaying);
		Until(() => position.y < 1400);
		// By height 1400 the score has risen from 35 to 48.
		Assert.Equal(48, GameStates.gameScore);
	}

	[Fact]
	public void TouchingTheFloorDies() {
		StepOff();
		Until(() => GameStates.gameState != 1);
		FatController fat = FatController.instance;
		Assert.Contains("Countly event Die count 1 sum 100 [Death Type, Floor]", log.ToString());
		Assert.False(fat.wind.isPlaying);
		Assert.True(fat.hit.isPlaying);
		Assert.False(fat.victory.isPlaying);
		Assert.False(fat.radio.enabled);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<FadeCameras>());
		// The player is already back at the top while the FadeCameras object still exists.
		Assert.Equal(new Vector3(0, 5000, 0), position);
		Assert.Equal("  Score: 48\n> Jump Again!\n  Main Menu\n\n", Run("wait 1"));
		Assert.True(fat.victory.isPlaying);
		Run("wait 6");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<FadeCameras>());
	}

	[Fact]
	public void TouchingTheObstacleDies() {
		StepOff();
		Until(() => position.y < 600);
		// Steering sideways near the bottom runs into the obstacle rather than the floor, which
		// gives a Die sum of 460 instead of 100.
		Run("Horizontal 1");
		Until(() => GameStates.gameState != 1);
		Assert.Contains("Countly event Die count 1 sum 460 [Death Type, Obstacle]", log.ToString());
	}

	[Fact]
	public void GameoverSkipsTheScoreAndJumpAgainFadesVictoryOutAndRadioIn() {
		StepOff();
		Until(() => GameStates.gameState != 1);
		Assert.Contains("> Main Menu", Run("wait 1", "Up"));
		Assert.Contains("> Jump Again!", Run("Up"));
		FatController.instance.victory.volume = 0.5f;
		Assert.Contains("state 0", Run("Accept"));
		Assert.InRange(FatController.instance.radio.volume, 0f, 0.01f);
		Run("wait 1");
		// Victory fades from 0.5 to about 0.375 in one second, and the 4.1 second total wait lets
		// it stop, after which its volume is back at 0.5 and the radio is at full volume.
		Assert.InRange(FatController.instance.victory.volume, 0.37f, 0.38f);
		Run("wait 3.1");
		Assert.False(FatController.instance.victory.isPlaying);
		Assert.Equal(0.5f, FatController.instance.victory.volume);
		Assert.True(FatController.instance.radio.isPlaying);
		Assert.Equal(1f, FatController.instance.radio.volume);
	}

	[Fact]
	public void ResetJumpEscapeAndHomeInPlay() {
		StepOff();
		Run("wait 1", "ResetJump", string.Empty);
		Assert.Equal(0, GameStates.gameState);
		Assert.Equal(new Vector3(0, 5000, 0), position);
		// Input checks KeyCode.Home by its name, so a press named Home switches to cameraRift.
		Run("Home", string.Empty);
		Assert.False(Player.instance.cameraPC.gameObject.activeSelf);
		Assert.True(Player.instance.cameraRift[0].gameObject.activeSelf);
		Assert.True(Player.instance.cameraRift[0].enabled);
		Assert.Contains("> Jump Again!", Run("Escape", string.Empty));
		Run(string.Empty);
		// cameraRift is disabled one frame after the menu opens.
		Assert.False(Player.instance.cameraRift[0].enabled);
		Run("Home", string.Empty);
		Assert.True(Player.instance.cameraPC.gameObject.activeSelf);
	}
}
