/*
 * Shows a goon's stats and the time since its last activity in a stat row. SetGoon registers this
 * row with the goon through SetStatRef and redraws it at once. Init caches the widgets only on its
 * first call, so UpdateGoon can run even before Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoonStat : MonoBehaviour 
{
	private GoonsPanel.Goon goon;
	private Text chips;
	private Text cash;
	private Text nameText;
	private Text time;
	private Text rep;
	private Text level;
	private GameObject gift;

	private bool initialized;

	private void Awake()
	{
		Init();
		UpdateGoon();
	}

	public void Init()
	{
		if (!initialized)
		{
			cash = transform.FindDeepChild("Cash/Text").GetComponent<Text>();
			chips = transform.FindDeepChild("Chip/Text").GetComponent<Text>();
			nameText = transform.FindDeepChild("Name").GetComponent<Text>();
			rep = transform.FindDeepChild("Rep/Text").GetComponent<Text>();
			level = transform.FindDeepChild("LevelText").GetComponent<Text>();
			time = transform.FindDeepChild("TimeText").GetComponent<Text>();
			initialized = true;
		}
	}

	public void SetGoon(GoonsPanel.Goon goon)
	{
		this.goon = goon;
		if (goon != null)
		{
			goon.SetStatRef(this);
		}
		UpdateGoon();
	}

	public GoonsPanel.Goon GetGoon()
	{
		return goon;
	}

	/// <summary>
	/// With a null goon the texts keep whatever they last showed.
	/// </summary>
	public void UpdateGoon()
	{
		Init();
		if (goon != null)
		{
			nameText.text = goon.name;
			cash.text = goon.cash.ToString();
			chips.text = goon.chips.ToString();
			level.text = goon.level.ToString();
			rep.text = goon.rep.ToString();

			long lastActivity;
			// The timestamp is held as a string. With a timestamp of "1000" and a game time of
			// 4600, the formatter receives 3600. A timestamp that does not parse clears the text.
			if (long.TryParse(goon.timestamp, out lastActivity))
			{
				var now = GameContext.Instance.Time;
				time.text = SafeUtils.GetHighestFormattedTime((int)(now - lastActivity));
			}
			else
			{
				time.text = string.Empty;
			}
		}
	}
}
