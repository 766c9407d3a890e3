/*
 * Wraps a UI text component so its text can be set and its object shown or hidden. Awake caches
 * both the text component and the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class RespawnTimer : MonoBehaviour 
{
	private Text _text;

    private GameObject _gameObject;

	void Awake()
	{
		_gameObject = gameObject;
		_text = GetComponent<Text>();
	}

	public string Text
	{
		get
		{
			return _text.text;
		}
		set
		{
			_text.text = value;
		}
	}

	public void Hide()
	{
		_gameObject.SetActive(false);
	}

	public void Show()
	{
		_gameObject.SetActive(true);
	}

    void Update() 
    {
    }
}
