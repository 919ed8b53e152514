/*
 * Switches between screens by deactivating the current layout object and activating the requested
 * one.
 */
using UnityEngine;

public class LayoutManager : MonoBehaviour {

	public enum layoutList {
		START, PROLOGUE, MAIN, ENDING
	}

	/// <summary>
	/// This starts at START, so the first change deactivates layouts[0].
	/// </summary>
	private layoutList currentLayout;
	/// <summary>
	/// Entries must follow the order of layoutList.
	/// </summary>
	public GameObject[] layouts;

	public void changeLayout(layoutList layout) {
		closeLayout(currentLayout);
		openLayout(layout);
	}

	private void closeLayout(layoutList layout) {
		layouts[(int)layout].SetActive(false);
	}

	private void openLayout(layoutList layout) {
		layouts[(int)layout].SetActive(true);
		currentLayout = layout;
	}
}
