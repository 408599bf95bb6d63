using UnityEngine;

/// <summary>
/// An area of the stage that answers while an item is viewed. The stage slides under the fixed item
/// view, so SetPosition puts the area back where it was when the stage was set and lets it be touched.
/// </summary>
public class ActionInViewManager : MonoBehaviour {

	private Vector3 position;

	void Awake () {
		position = transform.position;
	}

	public void SetPosition () {
		transform.position = position;
		GetComponent<BoxCollider2D>().enabled = true;
	}
}
