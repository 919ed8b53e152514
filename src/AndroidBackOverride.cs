/*
 * On disable, hands the quit-modal role back to beforeModal and asks it to run CloseModal, instead
 * of releasing the role.
 */
using UnityEngine;

public class AndroidBackOverride : AndroidBack
{
    
    [SerializeField] GameObject beforeModal;
    void OnDisable()
    {
        if (GameManager.HasInstance)
            GameManager.Instance.setQuitModal(beforeModal);

        beforeModal.SendMessage("CloseModal", SendMessageOptions.DontRequireReceiver);
        
        if (AudioManager.HasInstance)
            AudioManager.Instance.playSound("start_button");

    }
}
