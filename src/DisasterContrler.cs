/*
 * Checks on each call whether a disaster is pending and drives how it is shown. During defense
 * status it only switches back to normal once the turn counter is spent. Otherwise it opens the
 * alarm modal for a new disaster, and shows the icon, effect object and looping sound when
 * showDisaster is called. When no disaster is pending it hides all effects, stops the disaster
 * sound and zeroes GameManager.effectScale.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisasterContrler : MonoBehaviour
{
    [SerializeField] GameManager status;
    [SerializeField] SaveManager save;
    [SerializeField] AudioManager audioManager;

    [SerializeField] GameObject condition;

    [SerializeField] Text conditionCount;
    [SerializeField] Sprite[] disasterIcon;
    [SerializeField] GameObject[] disasterEffect;
    [SerializeField] GameObject disasterModal;
    [SerializeField] GameObject alarmModal;

    [SerializeField] GameObject defenseModal;
    [SerializeField] Text shieldPoint;


    public void checkCondition()
    {
        // 재해 감지
        updateShield(); // 현재 쉴드량 확인
        if (isDefense()) return; // 현재 쉴드로 방어하는 경우 return
        disaster(); // 재해 발생!
    }

    public void updateShield()
    {
        shieldPoint.text = status.ability.shield.ToString("#0");
    }

    bool isDefense() // 지난턴에 재해 방어에 성공한 경우 && 얼마나 남았는지 팝업띄우기 (1턴 뒤에 꺼짐)
    {
        if (status.currentStatus == GameManager.calamity.DEFENSE)
        {
            // The call that finds the counter spent still returns true, so disaster checks resume
            // only on the following call.
            if (status.disasterTurn <= 0)
            {
                status.currentStatus = GameManager.calamity.NORMAL;
            }
            return true;
        }
        return false;
    }

    void disaster() // 재해 감지!
    {
        // A positive checkDisaster value means a disaster is pending.
        if (status.checkDisaster() > 0)
        {
            // The counter updates on every call, but the alarm only opens while the condition icon
            // is hidden, so a disaster already on screen doesn't alarm again.
            conditionCount.text = status.disasterTurn.ToString();
            if (!condition.activeSelf) // 조건 발동이 아직 덜 되었을 때 
            {
                alarmModal.SetActive(true); // 경고모달 출력
                audioManager.playSound("disaster_alarm"); // 재해 감지 알림소리
                if (!save.rumbleOFF) Handheld.Vibrate(); // 설정에서 진동이 꺼져있지 않은 경우 진동
            }
        }
        else
        {
            offEffect();
            condition.SetActive(false);
        }
    }

    void offEffect()
    {
        for (int i = 0; i < disasterEffect.Length; i++)
        {
            disasterEffect[i].SetActive(false);
        }
        audioManager.stopDisaster();
        status.effectScale = 0f;
    }

    public void showDisaster() // 모달 출력.
    {
        condition.SetActive(true); // 재해 우측상단 이미지 띄우기
        // Disaster numbers start at 1, so index 0 of disasterIcon and disasterEffect belongs to
        // disaster 1.
        condition.GetComponent<Image>().sprite = disasterIcon[(status.checkDisaster() - 1)]; // 이미지 변경
        disasterModal.SetActive(true); // 상세정보 모달 출력
        audioManager.playSound("disaster_start");
        disasterEffect[status.checkDisaster() - 1].SetActive(true);

        soundDisaster(status.checkDisaster());
    }
    void soundDisaster(int num)
    {
        // Values outside 1–6 start no disaster loop.
        switch (num)
        {
            case 1:
                audioManager.playDisaster("flood");
                break;
            case 2:
                audioManager.playDisaster("heavysnow");
                break;
            case 3:
                audioManager.playDisaster("drought");
                break;
            case 4:
                audioManager.playDisaster("earthquake");
                break;
            case 5:
                audioManager.playDisaster("infectionous");
                break;
            case 6:
                audioManager.playDisaster("war");
                break;
        }
    }
}
