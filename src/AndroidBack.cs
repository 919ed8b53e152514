/*
 * Registers its object with GameManager as the active quit modal while enabled, and on disable
 * releases it and plays the button sound.
 */
using UnityEngine;

public class AndroidBack : MonoBehaviour
{
    void OnEnable()
    {
        GameManager.Instance.setQuitModal(gameObject);
    }
    void OnDisable()
    {
        if (GameManager.HasInstance)
            GameManager.Instance.releaseQuitModal();
        if (AudioManager.HasInstance)
            AudioManager.Instance.playSound("start_button");
    }
}
