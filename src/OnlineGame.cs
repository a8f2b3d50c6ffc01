using UnityEngine;

/// <summary>
/// Placeholder mode with no game loop; it starts nothing.
/// </summary>
public class OnlineGame : TGame {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
