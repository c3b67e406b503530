using UnityEngine;

/// <summary>
/// A spent casing that removes itself after a fixed time.
/// </summary>
public class BulletShell : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Invoke ("Remove", Utility.BulletShellRemoveTime);
	}

	void Remove(){
		Destroy (gameObject);
	}

}
