/*
 * Instantiates one row per AddRow call, fills it with data and parents it under this object's
 * RectTransform, which Awake caches.
 */
using UnityEngine;

public class ScoreBoard : MonoBehaviour 
{
	public ScoreBoardRow rowPrefab;

	private RectTransform _rect;
	
	public void AddRow(string name, int killCount, int deathCount, Color color)
	{
		ScoreBoardRow row = (ScoreBoardRow)Instantiate(rowPrefab);
		row.SetData(name, killCount, deathCount, color);
		// The row is filled before it is parented.
		row.SetParent(_rect);
	}

	void Awake()
	{
		_rect = GetComponent<RectTransform>();
	}

    void Update() 
    {
    }
}
