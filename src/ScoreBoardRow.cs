/*
 * Shows one scoreboard line: the name tinted in the player's colour, plus the kill and death
 * counts. Its parent and its local y position can be set from outside.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoardRow : MonoBehaviour 
{
	public Text nameText;
	public Text killCountText;
	public Text deathCountText;

	private RectTransform _rect;

	public void SetParent(Transform parent)
	{
		_rect.SetParent(parent);
	}

	public void SetData(string name, int killCount, int deathCount, Color color)
	{
		nameText.text = name;
		nameText.color = color;
		killCountText.text = killCount.ToString();
		deathCountText.text = deathCount.ToString();
	}

	void Awake()
	{
		_rect = GetComponent<RectTransform>();
	}

	public float Height
	{
		get
		{
			return _rect.localPosition.y;
		}
		set
		{
			// Only y changes, and assigning a Vector2 sets local z to 0.
			_rect.localPosition = new Vector2(_rect.localPosition.x, value);
		}
	}

    void Update() 
    {
    }
}
