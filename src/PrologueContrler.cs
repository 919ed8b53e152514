/*
 * Steps through localized prologue sentences loaded from the prologueText resource and shows the
 * matching image for each. count holds the index of the next sentence, so the sentence on screen
 * is count - 1. Past the last sentence, next switches to the start layout when the review object
 * is active and to the main layout otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using I2.Loc;

//SCENE NAME => PROLOGUE

//프롤로그 문장들을 보여줌
//next, back 버튼으로 변경, 이전 문장으로
public class PrologueContrler : MonoBehaviour {

    [SerializeField]
    private LayoutManager layoutManager;

    [SerializeField]
    private AudioManager audioManager;

    //프롤로그 문장들
    [SerializeField]
    private JSONNode prologue;

    //문장 순서별 효과
    [SerializeField]
    private GameObject[] images;

    [SerializeField]
    private Text content;

    [SerializeField]
    private Button next;

    [SerializeField]
    private Button back;

    //planet modal에서 온 경우 활성화
    [SerializeField]
    private GameObject review;
    //문장카운터가 1일때는 first보여주고back 버튼이 새로 활성화될대, first 제거 
    private int count = 0;

    void Awake() {
        next.onClick.AddListener(changeNext);
        back.onClick.AddListener(changeBack);

        // The local variable hides the field of the same name, hence this.prologue.
        TextAsset prologue = Resources.Load("prologueText") as TextAsset;
        this.prologue = JSONNode.Parse(prologue.text);
    }

	void OnEnable () {
        audioManager.playSound("prologue_music");
        // Restarting at 0 and calling changeNext shows sentence 0 and leaves count at 1.
        count = 0;
        changeNext();
        back.gameObject.SetActive(false);
        // firstClick is added after changeNext, so the next press first advances and then reveals
        // back and removes itself.
        next.onClick.AddListener(firstClick);
    }

    //문장 문장 순서별 오브젝트변경, 문장들이 다 text 변경
    private void changeNext() {
        // images needs at least as many entries as prologue has sentences.
        if(count > 0) {
            images[count - 1].SetActive(false);
        }
        if(count >= prologue.Count) {
            if(review.activeSelf) {
                layoutManager.changeLayout(LayoutManager.layoutList.START);
            } else {
                layoutManager.changeLayout(LayoutManager.layoutList.MAIN);
            }
            return;
        }
        images[count].SetActive(true);
        content.text = ScriptLocalization.Get(prologue[count]);
        count++;
        audioManager.playSound("start_button");
    }

    private void firstClick() {
        back.gameObject.SetActive(true);
        next.onClick.RemoveListener(firstClick);
    }

    /// <summary>
    /// Example: with count 3 (sentence 2 on screen), back sets count to 2, hides image 2, and shows
    /// image 1 with sentence 1. Reaching count 1 hides back again and rearms firstClick.
    /// </summary>
    private void changeBack() {
        audioManager.playSound("start_button");
        count--;
        images[count].SetActive(false);
        images[count - 1].SetActive(true);
        content.text = ScriptLocalization.Get(prologue[count - 1]);
        if(count <= 1) {
            back.gameObject.SetActive(false);
            next.onClick.AddListener(firstClick);
        }
    }
}
