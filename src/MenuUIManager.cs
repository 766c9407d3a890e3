/*
 * Toggles three menu panels by activating their objects. Start shows only the main menu, and each
 * setter changes one panel without touching the others.
 */
using UnityEngine;

public class MenuUIManager : MonoBehaviour 
{
    public CanvasGroup MainMenuUI;
    public CanvasGroup JoinUI;
    public CanvasGroup HostUI;

    void Start () 
    {
        MainMenuUI.gameObject.SetActive(true);
        JoinUI.gameObject.SetActive(false);
        HostUI.gameObject.SetActive(false);
    }

    void Update()
    {
    }

    public void SetJoinVisibility(bool show)
    {
        JoinUI.gameObject.SetActive(show);
    }

    public void SetHostVisibility(bool show)
    {
        HostUI.gameObject.SetActive(show);
    }

    public void SetMainMenuVisibility(bool show)
    {
        MainMenuUI.gameObject.SetActive(show);
    }
}
