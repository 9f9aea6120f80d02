/*
 * Drives the online menus against real loopback sockets on Server.defaultPort: hosting, hosting on
 * a port already taken, editing the address, joining, a dropped or failed join, and how a remote
 * player's name label fades with distance. Until keeps running frames, and with them the network
 * dispatch, until the expected log line or state shows up.
 */
using System.Net;
using System.Net.Sockets;

using UnityEngine;
using Xunit;

public class OnlineTests : GameTest {
	private string Screen {
		get { return Game.Show(); }
	}

	private void OnJoinScreen() {
		Run("Down", "Accept", "Down", "Accept");
	}

	[Fact]
	public void HostServerStartsSpawnsTheOwnCopyAndLogsPlayersComingAndGoing() {
		Assert.Contains("state 0", Run("Down", "Accept", "Accept"));
		// The "Server started" line is only in the log after one more frame.
		Assert.Contains("Server started", Run(string.Empty) + log);
		PlayerRemote own = Assert.Single(PlayerRemote.players);
		Assert.True(own.networkView.isMine);
		Run("Horizontal 1", "wait 0.5");
		Assert.Equal(Player.instance.transform.position, own.transform.position);
		Assert.Equal("SkyDieVer", own.playerName);
		using(TcpClient other = new TcpClient()) {
			other.Connect(IPAddress.Loopback, Server.defaultPort);
			// Closing the client at the end of the using block is what makes the server log the
			// player leaving.
			Until(() => log.ToString().Contains("Player 127.0.0.1 has connected to the server!"));
		}
		Until(() => log.ToString().Contains("Player 127.0.0.1 has left the game!"));
	}

	[Fact]
	public void HostingOnAPortInUseStartsNothingAndHostingCanBeTriedAgain() {
		TcpListener taken = new TcpListener(IPAddress.Loopback, Server.defaultPort);
		taken.Start();
		Run("Down", "Accept", "Accept", "wait 0.5");
		taken.Stop();
		Assert.DoesNotContain("Server started", log.ToString());
		Assert.Empty(PlayerRemote.players);
		// With the port free again, backs out of the failed attempt and hosts once more.
		Run("Escape", "Down", "Accept", "Down", "Accept", "Accept", string.Empty);
		Assert.Contains("Server started", log.ToString());
	}

	[Fact]
	public void TheAddressScreenEditsPastesAndCancels() {
		OnJoinScreen();
		Assert.Contains("> 127.0.0.15", Run("type 5"));
		Assert.Contains("> 127.0.0.1\n", Run("backspace"));
		// copy puts localhost on the clipboard, and Down then Accept pick Paste from Clipboard,
		// which replaces the address.
		Assert.Contains("  localhost\n", Run("copy localhost", "Down", "Accept"));
		Assert.Contains("> Host Server", Run("Down", "Accept"));
	}

	[Fact]
	public void JoiningAServerSpawnsTheOwnCopyAndItsStopReturnsToTheMenu() {
		TcpListener host = new TcpListener(IPAddress.Loopback, Server.defaultPort);
		host.Start();
		OnJoinScreen();
		Assert.Contains("! Connecting... / Please Wait.", Run("Accept"));
		Until(() => PlayerRemote.players.Count == 1);
		Assert.DoesNotContain("!", Screen);
		host.AcceptTcpClient().Close();
		host.Stop();
		// A negative game state marks the lost connection.
		Until(() => GameStates.gameState < 0);
		Assert.Contains("! Disconnected from / host", Screen);
		Assert.Empty(PlayerRemote.players);
		// The player list is empty at once, but destroys are only carried out at the end of a
		// frame, so one more frame runs before no PlayerRemote is left.
		Run(string.Empty);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<PlayerRemote>());
	}

	[Fact]
	public void JoiningWithNothingListeningOrNoAddressFailsAndTheAddressIsKept() {
		OnJoinScreen();
		Run("Accept");
		Until(() => GameStates.gameState < 0);
		Assert.Contains("> Play!", Screen);
		Assert.Contains("! Failed to connect / to host", Screen);
		OnJoinScreen();
		// Nine backspaces clear all nine characters of 127.0.0.1.
		for(int x = 0; x < 9; x++) Run("backspace");
		// An empty address fails on the same command, without waiting for frames.
		Assert.Contains("! Failed to connect\n", Run("Accept"));
		Restart();
		OnJoinScreen();
		// The emptied address is what comes back after a restart.
		Assert.Contains("> \n  Paste from Clipboard", Screen);
	}

	[Fact]
	public void GameoverMainMenuStopsTheServer() {
		Run("Down", "Accept", "Accept", "wait 0.1", "Escape", "Down", "Accept");
		Assert.False(Network.isServer);
		Assert.Contains("> Play!", Screen);
		Assert.Empty(PlayerRemote.players);
	}

	[Fact]
	public void ACopyThatIsNotThisMachinesShowsItsNameAndFadesItsLabel() {
		PlayerRemote copy = (PlayerRemote)UnityEngine.Object.Instantiate(Server.instance.playerSlave, new Vector3(0, 5000, 325), Quaternion.identity);
		copy.networkView.RPC("SetName", RPCMode.AllBuffered, "Bob");
		Run(string.Empty, string.Empty);
		GUIText label = copy.label.guiText;
		Assert.Equal("Bob", label.text);
		// Expected alpha is 0.5 at z 325, 1 at z 100 and 0 at z 400; behind the player, at z -10,
		// the label is hidden.
		Assert.Equal(0.5f, label.color.a, 0.01f);
		Assert.True(label.enabled);
		copy.transform.position = new Vector3(0, 5000, 100);
		Run(string.Empty);
		Assert.Equal(1f, label.color.a);
		copy.transform.position = new Vector3(0, 5000, 400);
		Run(string.Empty);
		Assert.Equal(0f, label.color.a);
		copy.transform.position = new Vector3(0, 5000, -10);
		Run(string.Empty);
		Assert.False(label.enabled);
	}
}
