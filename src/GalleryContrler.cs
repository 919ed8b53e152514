/*
 * Shows the seven standard endings, BAD1 through GOOD at indices 0 to 6. On each enable, the
 * buttons of cleared endings are made usable. Pressing one opens a modal with that ending's title,
 * text and animated tile, and CloseModal destroys the tile.
 */
using UnityEngine;
using UnityEngine.UI;

public class GalleryContrler : MonoBehaviour
{
    [SerializeField]
    private EndingManager endingManager;
    [SerializeField]
    private LayoutManager layoutManager;
    [SerializeField]
    private AudioManager audioManager;

    [SerializeField]
    private Button[] endingList;
    [SerializeField]
    private GameObject modal;
    [SerializeField]
    private Text type;
    [SerializeField]
    private Text information;
    [SerializeField]
    private Object tile;
    [SerializeField]
    private Button prologue;

    private void Awake()
    {
        for (int i = 0; i <= 6; i++)
        {
            // Copied on each pass so every listener keeps its own index, because all the lambdas
            // share the single loop variable.
            int num = i;
            endingList[i].onClick.AddListener(() =>
            {
                openEnding(num);
            });
        }

        prologue.onClick.AddListener(() =>
        {
            layoutManager.changeLayout(LayoutManager.layoutList.PROLOGUE);
        });
    }

    private void OnEnable()
    {
        setEndingList();
    }

    public void CloseModal()
    {
        audioManager.playSound("start_button");
        Destroy(tile);
    }

    private void setEndingList()
    {
        for (int i = 0; i <= 6; i++)
        {
            if (endingManager.checkClear(i))
            {
                ableTouch(i);
            }
        }
    }

    /// <summary>
    /// For a cleared ending, shows the button's first child, hides its second and enables the
    /// button. Buttons for uncleared endings keep their scene setup.
    /// </summary>
    private void ableTouch(int num)
    {
        GameObject lockIcon = endingList[num].transform.GetChild(0).gameObject;
        GameObject text = endingList[num].transform.GetChild(1).gameObject;
        lockIcon.SetActive(true);
        text.SetActive(false);
        endingList[num].enabled = true;
    }

    private void openEnding(int num)
    {
        audioManager.playSound("start_button");
        type.text = endingManager.getTitle(num);
        information.text = endingManager.getInformation(num);
        tile = Instantiate(endingManager.getAnimatedTile(num), transform, false);
        modal.SetActive(true);
    }
}
