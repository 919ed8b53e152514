/*
 * Loads ending titles, texts and types from a JSON resource and keeps a saved list of cleared
 * endings. Every getter takes an endingType index into the JSON arrays or the serialized tile
 * arrays.
 */
using UnityEngine;
using SimpleJSON;

public class EndingManager : MonoBehaviour {
    private JSONNode endingText;
    private JSONNode clearEnding;

    [SerializeField]
    private Sprite[] tiles;
    [SerializeField]
    private GameObject[] animatedTiles;

    public enum endingType {BAD1, BAD2, BAD3, NORMAL1, NORMAL2, NORMAL3, GOOD, BBAD, BGOOD };

    private void Awake()
    {
        TextAsset jsonFile = Resources.Load("endingText") as TextAsset;
        endingText = JSON.Parse(jsonFile.text);
        // Defaults to nine false flags, one per endingType value.
        clearEnding = JSON.Parse(ZPlayerPrefs.GetString("ENDING", "[false,false,false,false,false,false,false,false,false]"));
    }

    public string getType(int num)
    {
        return endingText["type"][num];
    }

    public string getTitle(int num)
    {
        return I2.Loc.ScriptLocalization.Get(endingText["title"][num]);
    }

    public string getInformation(int num)
    {
        return I2.Loc.ScriptLocalization.Get(endingText["information"][num]);
    }

    /// <summary>
    /// Writes the whole flag list back after each clear.
    /// </summary>
    public void setClearEnding(int num)
    {
        clearEnding[num].AsBool = true;
        ZPlayerPrefs.SetString("ENDING", clearEnding.ToString());
    }

    public bool checkClear(int num)
    {
        return clearEnding[num].AsBool;
    }

    public Sprite getTile(int num)
    {
        return tiles[num];
    }

    public GameObject getAnimatedTile(int num)
    {
        return animatedTiles[num];
    }
}
