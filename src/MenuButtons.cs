/*
 * Keeps the page buttons in step with a ScrollSnap pager. A button press calls ChangePage, which
 * asks the snap to scroll. The snap's page-change event then runs Toggle, which re-animates the
 * buttons, raises the from and to events and records the new page in activeButton, which both
 * paths share.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MenuButtons : MonoBehaviour
{
	public enum MenuPages
	{
		Shop = 0,
		Crew = 1,
		Battle = 2,
    	Slots = 3,
    	Clans = 4,
	}
	
	public delegate void PageChangedFrom(int page);
	public event PageChangedFrom onPageChangedFrom;
	
	public delegate void PageChangedTo(int page);
	public event PageChangedTo onPageChangedTo;

	public ScrollSnap snap;
	
	private Button[] buttons;
	/// <summary>
	/// Button array indices are used as page numbers, so the child Button order must match
	/// MenuPages; the menu starts on Battle.
	/// </summary>
	private int activeButton = (int)MenuPages.Battle;
	private int previousPage = (int)MenuPages.Battle;

	void Start()
	{
		buttons = this.GetComponentsInChildren<Button>();
		snap.onPageChange += Toggle;
		
		buttons[activeButton].GetComponent<Animator>().SetBool("Expand", true);
		buttons[activeButton].GetComponent<Animator>().SetTrigger("InstantActive");
	}
	
	void OnDestroy()
	{
		// Unsubscribes so the snap cannot call Toggle on a destroyed component.
		snap.onPageChange -= Toggle;
	}
	
	public void ChangePage(int index)
	{
		// Check if we are intentionally scrolling to same page...
		if (activeButton == index)
		{
			return;
		}

        AudioManager.Instance.PlaySound(AudioManager.SoundClip.Stats);
		snap.ChangePage(index);
	}
	
	public void Toggle(int index)
	{
		// Check if we scrolled to the same page...
		if (activeButton == index)
		{
			return;
		}
	
		foreach (Button b in buttons)
		{
			b.GetComponent<Animator>().SetBool("Expand", false);
		}
		
		buttons[index].GetComponent<Animator>().SetBool("Expand", true);
		buttons[index].GetComponent<Animator>().SetTrigger("Pressed");
		
		if (onPageChangedFrom != null)
		{
			// Listeners get the old page first and then the new one, both before activeButton
			// changes.
			onPageChangedFrom(activeButton);
		}
		
		if (onPageChangedTo != null)
		{
			onPageChangedTo(index);
		}
		
		previousPage = activeButton;
		activeButton = index;

		if (previousPage == (int)MenuButtons.MenuPages.Slots)
        {
			// Leaving Slots sends its spin count to analytics, then zeroes it so the same spins
			// are not logged again.
			Slots5Reels slots = Singleton<GameContext>.Instance.ui.gameObject.transform.FindDeepChild("Slots").GetComponent<Slots5Reels>();

			if (slots.TotalNumberOfSpins > 0)
			{
				Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.Slots, "Spins", "5reel", slots.TotalNumberOfSpins);
				slots.TotalNumberOfSpins = 0;
			}
        }

		ResetChildScrollers();
	}
	
	void ResetChildScrollers()
	{
		ScrollRectEx[] scrolls = snap.GetComponentsInChildren<ScrollRectEx>();
		foreach (ScrollRectEx scroll in scrolls)
		{
			// Skips the snap's own scroll rect, so only scrollers inside pages return to their
			// start position.
			if (scroll.gameObject != snap.gameObject)
			{
				scroll.ResetPosition();
			}
		}
	}
}
