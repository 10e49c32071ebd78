/*
 * Debug handlers for UI controls that toggle the FPS display, change screen resolution, force a
 * social login and grant the player currencies, cards and match modes. Setter methods store text
 * or choice input in fields that the action methods read later.
 */
using UnityEngine;

public class MenuDebugPanel : MonoBehaviour {
	private int width = 0;
	private int height = 0;
	private int dWidth;
	private int dHeight;
	public string userId = string.Empty;
	public string userName = string.Empty;
	public Network.SocialNetwork network = Network.SocialNetwork.GP;
	
	void Awake()
	{
		// Stores the starting resolution so ResetResolution can return to it.
		dWidth = Screen.currentResolution.width;
		dHeight = Screen.currentResolution.height;
	}
	
	public void EnableFPS()
	{
		GameObject fps = GameObject.Find("EntryCanvas").transform.FindChild("FPS").gameObject;
		fps.SetActive(!fps.activeSelf);
	}
	
	public void SetResolution()
	{
		Screen.SetResolution(width, height, true);
	}
	
	public void ResetResolution()
	{
		if (width > 0 && height > 0)
			Screen.SetResolution(dWidth, dHeight, true);
	}
	
	public void LoginToSocial()
	{
		if (userId.Length > 0 && userName.Length > 0)
		{
			Singleton<GameContext>.Instance.Network.HandleSocialLogin(userId, userName, network);
		}
	}
	
	public void SetWidth(string w)
	{
		// int.Parse throws a FormatException on text that is not a whole number.
		width = int.Parse(w);
	}
	
	public void SetHeight(string h)
	{
		height = int.Parse(h);
	}
	
	public void SetId(string id)
	{
		userId = id;
	}
	
	public void SetName(string name)
	{
		userName = name;
	}
	
	public void SetNetwork(int n)
	{
		// Only 0 selects GP; any other value selects GC.
		if (n == 0)
		{
			network = Network.SocialNetwork.GP;
		}
		else
		{
			network = Network.SocialNetwork.GC;
		}
	}
	
	public void AddSkulls(int count)
	{
		Singleton<GameContext>.Instance.Player.AddSkulls(count);
	}
	
	public void UnlockDeathmatch()
	{
		Singleton<GameContext>.Instance.Player.deathmatchUnlocked = true;
		Singleton<GameContext>.Instance.ui.UnlockMatchButtons();
	}
	
	public void UnlockCoop()
	{
		Singleton<GameContext>.Instance.Player.coopUnlocked = true;
		Singleton<GameContext>.Instance.ui.UnlockMatchButtons();
	}
	
	public void AddReputation(int rep)
	{
		Singleton<GameContext>.Instance.Player.AddReputation(rep);
	}
	
	public void AddXp(int xp)
	{
		Singleton<GameContext>.Instance.Player.AddXp(xp);
	}
	
	public void AddCards(int count)
	{
		foreach (var card in Singleton<GameContext>.Instance.Player.cards)
		{
			// Adds count to every owned card's count, so a negative value lowers them.
			card.Value.count = card.Value.count + count;
		}
	}
}
