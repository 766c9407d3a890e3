using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component can be used to display a "You killed x" announcement on the UI
/// </summary>
public class KillAnnouncement : MonoBehaviour 
{
    /// <summary>
    /// The text ui element to display the announcement on
    /// </summary>
    public Text announcementText;

    /// <summary>
    /// After this time _gameObject will be hidden
    /// </summary>
    public float fadeOutSeconds = 1.0f;
    
    /// <summary>
    /// Helper property used to fade the announcement out
    /// </summary>
    private CanvasGroup _canvasGroup;

    /// <summary>
    /// Cached in Awake so Hide and Announce avoid the gameObject property.
    /// </summary>
    private GameObject _gameObject;

    /// <summary>
    /// Resets alpha to fully visible, so a new message restarts the fade.
    /// </summary>
    public void Announce(string text)
    {
        _canvasGroup.alpha = 1;
        announcementText.text = text;
        _gameObject.SetActive(true);
    }

    public void Hide()
    {
        _gameObject.SetActive(false);
    }

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _gameObject = gameObject;
    }

    /// <summary>
    /// Alpha falls by 1/fadeOutSeconds each second. With 1.0 it hides after about one second; a
    /// value of zero divides by zero.
    /// </summary>
    void Update() 
    {
        _canvasGroup.alpha -= Time.deltaTime / fadeOutSeconds;
        if(_canvasGroup.alpha <= 0)
            Hide();
    }
}
