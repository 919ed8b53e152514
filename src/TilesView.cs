using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The city's tiles: one group a planet level, shown as the city grows.
/// </summary>
public class TilesView : MonoBehaviour {
    [SerializeField]
    private GameManager status;

    /// <summary>
    /// Group i is shown from planet level i+1, so the 13 groups cover levels 1 to 13.
    /// </summary>
    [SerializeField]
    private GameObject[] tiles;

    /// <summary>
    /// Shows the groups up to the planet level at full colour and hides the rest.
    /// </summary>
    public void reset() {
        for (int i = 0; i < tiles.Length; i++) {
            tiles[i].SetActive(i < status.planetLevel);
        }
        setAlpha(1.0f);
    }

    public void levelUp() {
        tiles[status.planetLevel - 1].SetActive(true);
    }

    /// <summary>
    /// Fades the shown tiles out over one second.
    /// </summary>
    public IEnumerator fadeOut() {
        for (float alpha = 1.0f; alpha > 0.0f; alpha -= 0.1f) {
            setAlpha(alpha);
            yield return null;
        }
        setAlpha(0.0f);
    }

    private void setAlpha(float alpha) {
        foreach (Image image in GetComponentsInChildren<Image>()) {
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
        }
    }
}
