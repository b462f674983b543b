using UnityEngine;

/// <summary>
/// Inspector-filled list of words.
/// </summary>
public class BlockedWords : MonoBehaviour {
	
	public System.Collections.Generic.List<string> list;
}
