/*
 * Switches between the HUD and map canvases with a timed cross-fade and shows the round clock.
 * Start sends the player back to level 0 when there is no network session. Each frame the clock
 * reads the server's remaining time and, when the local player is not waiting and a spectate
 * target exists, adds that target's name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(AudioSource))]
public class UIManager : MonoBehaviour 
{
    public Canvas mapCanvas;
    public Canvas hudCanvas;
    public AudioClip onHudChange;

    public float UIFadeTime = 1.0f;

    public Text timeoutText;

    private bool _isInMap = false;
    private Map _map; 
    private AudioSource _audioSource;

	// Use this for initialization
	void Start () 
    {
        _audioSource = GetComponent<AudioSource>();

        // With neither a server nor a client connection, level 0 is loaded and the rest of setup
        // is skipped.
        if(!(Network.isServer || Network.isClient))
        {
            Application.LoadLevel(0);
            return;
        }

        mapCanvas.gameObject.SetActive(false);
        hudCanvas.gameObject.SetActive(true);

        NetworkServer.OnRoundTimerChanged += (_TimeRemained => { });

        _map = mapCanvas.GetComponent<Map>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Until the server object exists, there is no remaining time to show.
        if (NetworkServer.Instance == null)
            return;

        // For example, 125 seconds formats as 02:05.
        TimeSpan ts = TimeSpan.FromSeconds(NetworkServer.Instance.RoundTimeRemain);
        if(FirstPersonController.Instance.CurrentState == PlayerController.State.WAIT || SpectatorCamera.Instance.SpectatorTarget == null)
        {
            timeoutText.text = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
        }
        else
        {
            // The spectated object's parent carries the NetworkedPlayer whose name is shown.
            timeoutText.text = string.Format("{0:D2}:{1:D2}\n\rSpectating {2}", ts.Minutes, ts.Seconds, SpectatorCamera.Instance.SpectatorTarget.transform.parent.GetComponent<NetworkedPlayer>().PlayerData.Name);
        }
	}

    public void ShowMap()
    {
        _audioSource.PlayOneShot(onHudChange);
        // Any leftover path line and confirm button are cleared before the map fades in.
        _map.HideMoveConfirmAndPathLine();

        // The map canvas renders through the first camera found.
        mapCanvas.worldCamera = FindObjectOfType<Camera>();
        StartCoroutine(FadeCanvas(hudCanvas, mapCanvas));
        _isInMap = true;
    }

    public void ShowHUD()
    {
        _audioSource.PlayOneShot(onHudChange);
        StartCoroutine(FadeCanvas(mapCanvas, hudCanvas));
        _isInMap = false;
    }

    public bool IsInMap { get { return _isInMap; } }

    /// <summary>
    /// Both canvases are active during the cross-fade, and only the source is disabled at the end.
    /// Alpha lags one step behind time, so the target is set to 1 once the fade is over.
    /// </summary>
    IEnumerator FadeCanvas(Canvas from, Canvas to)
    {
        float time = 0.0f;

        CanvasGroup fromCanvasGroup = from.GetComponent<CanvasGroup>();
        CanvasGroup toCanvasGroup = to.GetComponent<CanvasGroup>();

        fromCanvasGroup.alpha = 1;
        toCanvasGroup.alpha = 0;

        from.gameObject.SetActive(true);
        to.gameObject.SetActive(true);

        while (time < UIFadeTime)
        {
            // Because pct is computed before time advances and is applied after the yield, with
            // UIFadeTime 1 and 0.3-second frames the target alpha goes 0, 0.3, 0.6, 0.9, and then
            // 1 after the loop.
            float pct = time / UIFadeTime;

            time += Time.deltaTime;

            yield return new WaitForEndOfFrame();

            fromCanvasGroup.alpha = 1 - pct;
            toCanvasGroup.alpha = pct;
        }
        toCanvasGroup.alpha = 1;

        from.gameObject.SetActive(false);
    }
}
