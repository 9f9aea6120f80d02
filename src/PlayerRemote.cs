using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Networked copy of a player, spawned by Server. The copy that is this machine's follows the local
/// player and sends the saved name to all; every other copy shows that name in a label over itself.
/// </summary>
[RequireComponent(typeof(NetworkView))]
public class PlayerRemote : MonoBehaviour {
	//===============================================================================================//
	public static List<PlayerRemote> players = new List<PlayerRemote>();

	public string playerName = string.Empty;
	public PlayerLabel label;

	//===============================================================================================//
	private void Awake() {
		players.Add(this);
	}

	private void Start() {
		if(networkView.isMine) {
			networkView.RPC("SetName", RPCMode.AllBuffered, PlayerPrefs.GetString("PlayerName"));
		} else {
			label = new GameObject("PlayerLabel").AddComponent<PlayerLabel>();
			label.target = this.transform;
		}
	}

	[RPC]
	private void SetName(string name) {
		playerName = name;
	}

	//===============================================================================================//
	private void Update() {
		Transform local = Player.instance.transform;
		if(networkView.isMine) {
			this.transform.position = local.position;
			this.transform.rotation = local.rotation;
		} else {
			// Fully shown within fadeLabelDistance, fading out to nothing at maxLabelDistance.
			float distance = Vector3.Distance(this.transform.position, local.position);
			float fade = (distance - Player.instance.fadeLabelDistance) / (Player.instance.maxLabelDistance - Player.instance.fadeLabelDistance);
			label.guiText.text = playerName;
			label.guiText.color = new Color(1, 1, 1, 1 - Mathf.Clamp01(fade));
		}
	}

	private void OnDestroy() {
		players.Remove(this);
		if(label != null) Destroy(label.gameObject);
	}
}
