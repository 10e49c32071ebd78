/*
 * A debug-build-only cheat panel driven by key presses in Update. Pressing = toggles the rest on
 * or off. While on, it can auto-play cards, recompute a test rating, switch languages, change
 * simulation speed, reshuffle the saved deck, grant safes, trigger network match events and clear
 * stored credentials. Nearly every key acts on its own, through GameContext.Instance. The only
 * shared state is the toggles and counters kept in this component's fields between frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DebugKeys : MonoBehaviour
{
	/// <summary>
	/// result, myRating and opponentRating are the inputs to Player.CalculateRating on each enabled
	/// frame, and newRating holds its output.
	/// </summary>
	public int result;
	public int newRating;
	public int myRating = 200;
	public int opponentRating = 300;

	/// <summary>
	/// Flipped by the = key; when false, Update stops right after that check.
	/// </summary>
	public bool keysEnabled;
	public bool autoUseCards;
	public bool useCardsAllPlayers;
	/// <summary>
	/// Position 0..2 in the Comma key's speed cycle; it is only changed by that key.
	/// </summary>
	public int speedState;
	/// <summary>
	/// countryCodes and countryNames are parallel arrays: the same index gives a code and its
	/// display name.
	/// </summary>
	private string[] countryCodes;
	private string[] countryNames;

	/// <summary>
	/// Counts BackQuote presses. It is wrapped into 0..5 before each use.
	/// </summary>
	private int countryCodeIndex;

	private void Awake()
	{
		countryCodes = new[] { "en", "de", "fr", "it", "es", "nl" };
		countryNames = new[] { "English", "German", "French", "Italian", "Hispanic", "Dutch" };
    }

	private void Update()
	{
		// Outside debug builds no key here does anything, including the = toggle.
		if (!Debug.isDebugBuild)
			return;

		// Checked before the keysEnabled gate, so this key works even while all other keys are
		// off.
		if (Input.GetKeyDown(KeyCode.Equals))
			keysEnabled = !keysEnabled;

		if (!keysEnabled)
			return;

		if (autoUseCards)
		{
			// Integer Random.Range excludes its upper bound, so this is true about one frame in
			// five.
			if (Random.Range(0, 5) == 0)
			{
				var mc = GameContext.Instance.mc;
				// Cards are only auto-played while a match controller exists and the match has no
				// result yet.
				if (mc && mc.GetResult() == MatchController.GameResult.None)
				{
					MatchProcessor player;
					// With useCardsAllPlayers (M key), a random player in the match acts;
					// otherwise only the local player does.
					if (useCardsAllPlayers)
					{
						player = mc.players.Random();
					}
					else
					{
						player = mc.players[mc.myPlayer];
					}
					if (player.IsAlive())
					{
						var hc = player.GetHandController();
						// Versus matches use a spawn square of ±10 on x and y, other game types
						// ±15; z stays 0.
						var spawnPosition = mc.gameType == MatchController.GameType.Versus ? new Vector3(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f), 0) : new Vector3(UnityEngine.Random.Range(-15f, 15f), UnityEngine.Random.Range(-15f, 15f), 0);
						// Picks one of hand slots 0 to 3 at random.
						var handCard = hc.GetHand()[Random.Range(0, 4)];
						var card = player.GetCardFromHand(handCard.handIndex);
						// Spawning is skipped, not queued, when the player's energy is below the
						// card's summon cost.
						if (player.energy >= card.data.summonCost)
							handCard.TryToSpawn(spawnPosition);
					}
				}
			}
		}
		// Recomputed every enabled frame, so editing the three input fields in the inspector shows
		// the new rating at once.
		newRating = Player.CalculateRating(myRating, opponentRating, result);

		// F1 to F6 load the language at countryCodes index 0 to 5 respectively.
		if (Input.GetKeyDown(KeyCode.F1))
		{
		    Localization.LoadLanguage(countryCodes[0]);
		}
		if (Input.GetKeyDown(KeyCode.F2))
		{
		    Localization.LoadLanguage(countryCodes[1]);
		}
		if (Input.GetKeyDown(KeyCode.F3))
		{
		    Localization.LoadLanguage(countryCodes[2]);
		}
		if (Input.GetKeyDown(KeyCode.F4))
		{
		    Localization.LoadLanguage(countryCodes[3]);
		}
		if (Input.GetKeyDown(KeyCode.F5))
		{
		    Localization.LoadLanguage(countryCodes[4]);
		}
		if (Input.GetKeyDown(KeyCode.F6))
		{
		    Localization.LoadLanguage(countryCodes[5]);
		}



		if (Input.GetKeyDown(KeyCode.BackQuote))
		{
			// The index wraps before it is used. After six presses it holds 6, so the seventh
			// press computes 6 % 6 = 0 and loads "en" again.
			countryCodeIndex %= 6;
			Localization.LoadLanguage(countryCodes[countryCodeIndex]);
			Debug.LogFormat("Language now displayed {0}", countryNames[countryCodeIndex]);
			// Incremented after use, so the first press shows index 0.
			countryCodeIndex++;
		}
		if (Input.GetKeyDown(KeyCode.N))
			autoUseCards = !autoUseCards;

		if (Input.GetKeyDown(KeyCode.M))
			useCardsAllPlayers = !useCardsAllPlayers;

		if (Input.GetKeyDown(KeyCode.Comma))
		{
			var mc = GameContext.Instance.mc;
			var simStepManager = mc.stepManager;
			// The cycle runs 0 → 1 → 2 → 0. Starting from 0, the first press selects speed 5, the
			// next 0.1, and the third goes back to 1.
			speedState = (speedState + 1) % 3;
			switch (speedState)
			{
				case 0:
					simStepManager.SetSpeed(1);
					break;
				
				case 1:
					simStepManager.SetSpeed(5);
					break;

				case 2:
					simStepManager.SetSpeed(0.1f);
					break;
			}
		}
		// Slash refills deck 0 with eight random unlocked cards.
		if (Input.GetKeyDown(KeyCode.Slash))
		{
			var player = GameContext.Instance.Player;

			// Reset deck
			for (int i = 0; i < 8; i++)
			{
				player.decks[0, i] = null;
			}

			var taken = new List<string>();
			for (int i = 0; i < 8; i++)
			{
				// Both unlocked cards and ids already placed are excluded, so the eight slots get
				// distinct ids.
				player.decks[0, i] = player.cards.Values.Where((Card c) => c.unlocked && !taken.Contains(c.id)).Random().id;
				taken.Add(player.decks[0, i]);
			}
			// The deck is persisted right away.
			player.SaveState();
		}

		// Add specific Safe
		if (Input.GetKeyDown(KeyCode.A))
		{
			var safe = new Safe(Safe.Type.Regular, 1, Safe.Status.Unlocked);
			safe.Open();
		}
		if (Input.GetKeyDown(KeyCode.S))
			GameContext.Instance.Player.safeController.ReceiveRandomSafe();

		if (Input.GetKeyDown(KeyCode.T))
		{
			// T plays every ParticleSystem on this object and its children.
			var systems = gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (var ps in systems)
			{
				ps.Play();
			}
		}

		if (Input.GetKeyDown(KeyCode.W))
		{
			// W sends a getMatch request with type 2 over the socket.
			var data = new JSONObject();
			data.AddField("type", 2);
			GameContext.Instance.Network.socket.Emit("getMatch", data);
			
		}
		// Unlike Slash, E fills the deck from every owned card id, unlocked or not.
		if (Input.GetKeyDown(KeyCode.E))
		{
			var player = GameContext.Instance.Player;

			// Reset deck
			for (int i = 0; i < 8; i++)
			{
				player.decks[0, i] = string.Empty;
			}

			// Each chosen id is removed from this set, so the eight slots are distinct.
			var ids = new HashSet<string>(player.cards.Keys);

			for (int i = 0; i < 8; i++)
			{
				var id = ids.Random();
				player.decks[0, i] = id;
				ids.Remove(id);
			}
			player.SaveState();
		}
		// R runs NetworkUtils.Compress on a fixed profile-style JSON sample.
		if (Input.GetKeyDown(KeyCode.R))
		{
			string test = "{\"oldUser\":true,\"name\":\"You\",\"cash\":100,\"chips\":100,\"greenChips\":1000,\"skulls\":0";
			NetworkUtils.Compress(test);
		}
		// F decodes the embedded base64 text and parses the result with JSONObject.Create.
		if (Input.GetKeyDown(KeyCode.F))
		{
			var resa = NetworkUtils.DecodeBase64("MIIVDgYJKoZIhvcNAQcCoIIU/zCCFPsCAQExCzAJBgUrDgMCGgUAMIIErwYJKoZIhvcNAQcBoIIEoASCBJwxggSYMAoCAQgCAQEEAhYAMAoCARQCAQEEAgwAMAsCAQECAQEEAwIBADALAgELAgEBBAMCAQAwCwIBDgIBAQQDAgFqMAsCAQ8CAQEEAwIBADALAgEQAgEBBAMCAQAwCwIBGQIBAQQDAgEDMAwCAQMCAQEEBAwCMjUwDAIBCgIBAQQEFgI0KzANAgENAgEBBAUCAwGHaTANAgETAgEBBAUMAzEuMDAOAgEJAgEBBAYCBFAyNDcwGAIBBAIBAgQQu7DiBRyJsU0wHEItgtazuTAbAgEAAgEBBBMMEVByb2R1Y3Rpb25TYW5kYm94MBwCAQUCAQEEFBa1cU1P2VfRBF4CC5JDoe+x0oIUMB4CAQwCAQEEFhYUMjAxNy0wMS0xMFQxNjowOToyMFowHgIBEgIBAQQWFhQyMDEzLTA4LTAxVDA3OjAwOjAwWjAfAgECAgEBBBcMFWNvbS5hdGFyaS5tb2JpbGUudmljZTA8AgEGAgEBBDQcnh28lLmsebR+tFXZ9OUDAwtb+KNnIo/phtHft4qSVN2KksZKW4eK5RnfARJeui8jgKcvMEcCAQcCAQEEPzPWZSsaLKNhLnKotJFjb6J1JJX1ZvjCyAzbp2dZ5oZLrs3CfnvFtNFTqQvn5y2T18vRTHwU9vhXI3aN/ygrCjCCAVECARECAQEEggFHMYIBQzALAgIGrAIBAQQCFgAwCwICBq0CAQEEAgwAMAsCAgawAgEBBAIWADALAgIGsgIBAQQCDAAwCwICBrMCAQEEAgwAMAsCAga0AgEBBAIMADALAgIGtQIBAQQCDAAwCwICBrYCAQEEAgwAMAwCAgalAgEBBAMCAQEwDAICBqsCAQEEAwIBATAMAgIGrgIBAQQDAgEAMAwCAgavAgEBBAMCAQAwDAICBrECAQEEAwIBADAXAgIGpgIBAQQODAxpb3NfY2hpcHNfMzAwGwICBqcCAQEEEgwQMTAwMDAwMDI2Mzk3NzYyNzAbAgIGqQIBAQQSDBAxMDAwMDAwMjYzOTc3NjI3MB8CAgaoAgEBBBYWFDIwMTctMDEtMTBUMTU6MTU6NThaMB8CAgaqAgEBBBYWFDIwMTctMDEtMTBUMTU6MTU6NThaMIIBUgIBEQIBAQSCAUgxggFEMAsCAgasAgEBBAIWADALAgIGrQIBAQQCDAAwCwICBrACAQEEAhYAMAsCAgayAgEBBAIMADALAgIGswIBAQQCDAAwCwICBrQCAQEEAgwAMAsCAga1AgEBBAIMADALAgIGtgIBAQQCDAAwDAICBqUCAQEEAwIBATAMAgIGqwIBAQQDAgEBMAwCAgauAgEBBAMCAQAwDAICBq8CAQEEAwIBADAMAgIGsQIBAQQDAgEAMBgCAgamAgEBBA8MDWlvc19jaGlwc18xMDAwGwICBqcCAQEEEgwQMTAwMDAwMDI2Mzk4MjI2NjAbAgIGqQIBAQQSDBAxMDAwMDAwMjYzOTgyMjY2MB8CAgaoAgEBBBYWFDIwMTctMDEtMTBUMTU6MzA6MTVaMB8CAgaqAgEBBBYWFDIwMTctMDEtMTBUMTU6MzA6MTVaoIIOZTCCBXwwggRkoAMCAQICCA7rV4fnngmNMA0GCSqGSIb3DQEBBQUAMIGWMQswCQYDVQQGEwJVUzETMBEGA1UECgwKQXBwbGUgSW5jLjEsMCoGA1UECwwjQXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMxRDBCBgNVBAMMO0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MB4XDTE1MTExMzAyMTUwOVoXDTIzMDIwNzIxNDg0N1owgYkxNzA1BgNVBAMMLk1hYyBBcHAgU3RvcmUgYW5kIGlUdW5lcyBTdG9yZSBSZWNlaXB0IFNpZ25pbmcxLDAqBgNVBAsMI0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zMRMwEQYDVQQKDApBcHBsZSBJbmMuMQswCQYDVQQGEwJVUzCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBAKXPgf0looFb1oftI9ozHI7iI8ClxCbLPcaf7EoNVYb/pALXl8o5VG19f7JUGJ3ELFJxjmR7gs6JuknWCOW0iHHPP1tGLsbEHbgDqViiBD4heNXbt9COEo2DTFsqaDeTwvK9HsTSoQxKWFKrEuPt3R+YFZA1LcLMEsqNSIH3WHhUa+iMMTYfSgYMR1TzN5C4spKJfV+khUrhwJzguqS7gpdj9CuTwf0+b8rB9Typj1IawCUKdg7e/pn+/8Jr9VterHNRSQhWicxDkMyOgQLQoJe2XLGhaWmHkBBoJiY5uB0Qc7AKXcVz0N92O9gt2Yge4+wHz+KO0NP6JlWB7+IDSSMCAwEAAaOCAdcwggHTMD8GCCsGAQUFBwEBBDMwMTAvBggrBgEFBQcwAYYjaHR0cDovL29jc3AuYXBwbGUuY29tL29jc3AwMy13d2RyMDQwHQYDVR0OBBYEFJGknPzEdrefoIr0TfWPNl3tKwSFMAwGA1UdEwEB/wQCMAAwHwYDVR0jBBgwFoAUiCcXCam2GGCL7Ou69kdZxVJUo7cwggEeBgNVHSAEggEVMIIBETCCAQ0GCiqGSIb3Y2QFBgEwgf4wgcMGCCsGAQUFBwICMIG2DIGzUmVsaWFuY2Ugb24gdGhpcyBjZXJ0aWZpY2F0ZSBieSBhbnkgcGFydHkgYXNzdW1lcyBhY2NlcHRhbmNlIG9mIHRoZSB0aGVuIGFwcGxpY2FibGUgc3RhbmRhcmQgdGVybXMgYW5kIGNvbmRpdGlvbnMgb2YgdXNlLCBjZXJ0aWZpY2F0ZSBwb2xpY3kgYW5kIGNlcnRpZmljYXRpb24gcHJhY3RpY2Ugc3RhdGVtZW50cy4wNgYIKwYBBQUHAgEWKmh0dHA6Ly93d3cuYXBwbGUuY29tL2NlcnRpZmljYXRlYXV0aG9yaXR5LzAOBgNVHQ8BAf8EBAMCB4AwEAYKKoZIhvdjZAYLAQQCBQAwDQYJKoZIhvcNAQEFBQADggEBAA2mG9MuPeNbKwduQpZs0+iMQzCCX+Bc0Y2+vQ+9GvwlktuMhcOAWd/j4tcuBRSsDdu2uP78NS58y60Xa45/H+R3ubFnlbQTXqYZhnb4WiCV52OMD3P86O3GH66Z+GVIXKDgKDrAEDctuaAEOR9zucgF/fLefxoqKm4rAfygIFzZ630npjP49ZjgvkTbsUxn/G4KT8niBqjSl/OnjmtRolqEdWXRFgRi48Ff9Qipz2jZkgDJwYyz+I0AZLpYYMB8r491ymm5WyrWHWhumEL1TKc3GZvMOxx6GUPzo22/SGAGDDaSK+zeGLUR2i0j0I78oGmcFxuegHs5R0UwYS/HE6gwggQiMIIDCqADAgECAggB3rzEOW2gEDANBgkqhkiG9w0BAQUFADBiMQswCQYDVQQGEwJVUzETMBEGA1UEChMKQXBwbGUgSW5jLjEmMCQGA1UECxMdQXBwbGUgQ2VydGlmaWNhdGlvbiBBdXRob3JpdHkxFjAUBgNVBAMTDUFwcGxlIFJvb3QgQ0EwHhcNMTMwMjA3MjE0ODQ3WhcNMjMwMjA3MjE0ODQ3WjCBljELMAkGA1UEBhMCVVMxEzARBgNVBAoMCkFwcGxlIEluYy4xLDAqBgNVBAsMI0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zMUQwQgYDVQQDDDtBcHBsZSBXb3JsZHdpZGUgRGV2ZWxvcGVyIFJlbGF0aW9ucyBDZXJ0aWZpY2F0aW9uIEF1dGhvcml0eTCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBAMo4VKbLVqrIJDlI6Yzu7F+4fyaRvDRTes58Y4Bhd2RepQcjtjn+UC0VVlhwLX7EbsFKhT4v8N6EGqFXya97GP9q+hUSSRUIGayq2yoy7ZZjaFIVPYyK7L9rGJXgA6wBfZcFZ84OhZU3au0Jtq5nzVFkn8Zc0bxXbmc1gHY2pIeBbjiP2CsVTnsl2Fq/ToPBjdKT1RpxtWCcnTNOVfkSWAyGuBYNweV3RY1QSLorLeSUheHoxJ3GaKWwo/xnfnC6AllLd0KRObn1zeFM78A7SIym5SFd/Wpqu6cWNWDS5q3zRinJ6MOL6XnAamFnFbLw/eVovGJfbs+Z3e8bY/6SZasCAwEAAaOBpjCBozAdBgNVHQ4EFgQUiCcXCam2GGCL7Ou69kdZxVJUo7cwDwYDVR0TAQH/BAUwAwEB/zAfBgNVHSMEGDAWgBQr0GlHlHYJ/vRrjS5ApvdHTX8IXjAuBgNVHR8EJzAlMCOgIaAfhh1odHRwOi8vY3JsLmFwcGxlLmNvbS9yb290LmNybDAOBgNVHQ8BAf8EBAMCAYYwEAYKKoZIhvdjZAYCAQQCBQAwDQYJKoZIhvcNAQEFBQADggEBAE/P71m+LPWybC+P7hOHMugFNahui33JaQy52Re8dyzUZ+L9mm06WVzfgwG9sq4qYXKxr83DRTCPo4MNzh1HtPGTiqN0m6TDmHKHOz6vRQuSVLkyu5AYU2sKThC22R1QbCGAColOV4xrWzw9pv3e9w0jHQtKJoc/upGSTKQZEhltV/V6WId7aIrkhoxK6+JJFKql3VUAqa67SzCu4aCxvCmA5gl35b40ogHKf9ziCuY7uLvsumKV8wVjQYLNDzsdTJWk26v5yZXpT+RN5yaZgem8+bQp0gF6ZuEujPYhisX4eOGBrr/TkJ2prfOv/TgalmcwHFGlXOxxioK0bA8MFR8wggS7MIIDo6ADAgECAgECMA0GCSqGSIb3DQEBBQUAMGIxCzAJBgNVBAYTAlVTMRMwEQYDVQQKEwpBcHBsZSBJbmMuMSYwJAYDVQQLEx1BcHBsZSBDZXJ0aWZpY2F0aW9uIEF1dGhvcml0eTEWMBQGA1UEAxMNQXBwbGUgUm9vdCBDQTAeFw0wNjA0MjUyMTQwMzZaFw0zNTAyMDkyMTQwMzZaMGIxCzAJBgNVBAYTAlVTMRMwEQYDVQQKEwpBcHBsZSBJbmMuMSYwJAYDVQQLEx1BcHBsZSBDZXJ0aWZpY2F0aW9uIEF1dGhvcml0eTEWMBQGA1UEAxMNQXBwbGUgUm9vdCBDQTCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBAOSRqQkfkdseR1DrBe1eeYQt6zaiV0xV7IsZid75S2z1B6siMALoGD74UAnTf0GomPnRymacJGsR0KO75Bsqwx+VnnoMpEeLW9QWNzPLxA9NzhRp0ckZcvVdDtV/X5vyJQO6VY9NXQ3xZDUjFUsVWR2zlPf2nJ7PULrBWFBnjwi0IPfLrCwgb3C2PwEwjLdDzw+dPfMrSSgayP7OtbkO2V4c1ss9tTqt9A8OAJILsSEWLnTVPA3bYharo3GSR1NVwa8vQbP4++NwzeajTEV+H0xrUJZBicR0YgsQg0GHM4qBsTBY7FoEMoxos48d3mVz/2deZbxJ2HafMxRloXeUyS0CAwEAAaOCAXowggF2MA4GA1UdDwEB/wQEAwIBBjAPBgNVHRMBAf8EBTADAQH/MB0GA1UdDgQWBBQr0GlHlHYJ/vRrjS5ApvdHTX8IXjAfBgNVHSMEGDAWgBQr0GlHlHYJ/vRrjS5ApvdHTX8IXjCCAREGA1UdIASCAQgwggEEMIIBAAYJKoZIhvdjZAUBMIHyMCoGCCsGAQUFBwIBFh5odHRwczovL3d3dy5hcHBsZS5jb20vYXBwbGVjYS8wgcMGCCsGAQUFBwICMIG2GoGzUmVsaWFuY2Ugb24gdGhpcyBjZXJ0aWZpY2F0ZSBieSBhbnkgcGFydHkgYXNzdW1lcyBhY2NlcHRhbmNlIG9mIHRoZSB0aGVuIGFwcGxpY2FibGUgc3RhbmRhcmQgdGVybXMgYW5kIGNvbmRpdGlvbnMgb2YgdXNlLCBjZXJ0aWZpY2F0ZSBwb2xpY3kgYW5kIGNlcnRpZmljYXRpb24gcHJhY3RpY2Ugc3RhdGVtZW50cy4wDQYJKoZIhvcNAQEFBQADggEBAFw2mUwteLftjJvc83eb8nbSdzBPwR+Fg4UbmT1HN/Kpm0COLNSxkBLYvvRzm+7SZA/LeU802KI++Xj/a8gH7H05g4tTINM4xLG/mk8Ka/8r/FmnBQl8F0BWER5007eLIztHo9VvJOLr0bdw3w9F4SfK8W147ee1Fxeo3H4iNcol1dkP1mvUoiQjEfehrI9zgWDGG1sJL5Ky+ERI8GA4nhX1PSZnIIozavcNgs/e66Mv+VNqW2TAYzN39zoHLFbr2g8hDtq6cxlPtdk2f8GHVdmnmbkyQvvY1XGefqFStxu9k0IkEirHDx22TZxeY8hLgBdQqorV2uT80AkHN7B1dSExggHLMIIBxwIBATCBozCBljELMAkGA1UEBhMCVVMxEzARBgNVBAoMCkFwcGxlIEluYy4xLDAqBgNVBAsMI0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zMUQwQgYDVQQDDDtBcHBsZSBXb3JsZHdpZGUgRGV2ZWxvcGVyIFJlbGF0aW9ucyBDZXJ0aWZpY2F0aW9uIEF1dGhvcml0eQIIDutXh+eeCY0wCQYFKw4DAhoFADANBgkqhkiG9w0BAQEFAASCAQCIsP6kepJGQUx/xFNTli43iKR5mTt+GMrcc8HpX+qtoQ1XHaSC8l1EtxbZT4kBuptGBkNjgeggFwE/0bgv4O/mLpCZpwsqBYg3p1zxuLIIahSP7LdUaFZ1ivIUbQOIMJ818SkP33G1AP//CW9Ne+F3FiSccnpbCz/NnReFWXPR3qeWhAuyA4JnJ1jNOKJX4dsT5QGeNd3Dt1RuYgbjpEQGGoRRSiDYd5CI8MNF7hQP28s62kIx0YZe0SXAPOn5oIJgssmBEt197UQzb4ywEpN0pQizaFo8PRZ2iR7VVFQGSRjdgRav8DB/TPWRRV2/KQVfEclqLi9UJI1MnsizZ6Mx");
			var testob = JSONObject.Create(resa);
		}
		if (Input.GetKeyDown(KeyCode.H))
		{
			// H makes a 24-character match id and stores it under "fakematch", so J can later
			// reuse the same id.
			var fakeMatchId = MiscUtils.RandomString(24);
			PlayerPrefs.SetString("fakematch", fakeMatchId);
			PlayerPrefs.Save();
			// The payload lists only the local user id as a player. It goes to socket.EmitEvent as
			// a matchInfo event, not through Emit as with the W key.
			var data = JSONObject.Create("{\"matchid\":\"" + fakeMatchId + "\",\"type\":1,\"players\":[\"" + GameContext.Instance.Network.GetCredentials().userid + "\"], \"udp\":\"127.0.0.1\",\"timeout_sec\":300,\"status\":1}");
			var evt = new SocketIO.SocketIOEvent("matchInfo", data);
			GameContext.Instance.Network.socket.EmitEvent( evt);
		}

		// J rebuilds the same matchInfo payload from the stored id.
		if (Input.GetKeyDown(KeyCode.J))
		{
			var id = PlayerPrefs.GetString("fakematch");
			var data = JSONObject.Create("{\"matchid\":\"" + id + "\",\"type\":1,\"players\":[\"" + GameContext.Instance.Network.GetCredentials().userid + "\"], \"udp\":\"127.0.0.1\",\"timeout_sec\":300,\"status\":1}");
			var evt = new SocketIO.SocketIOEvent("matchInfo", data);
			// The player's activeMatchId is set before the event is raised.
			GameContext.Instance.Player.activeMatchId = id;
			GameContext.Instance.Network.socket.EmitEvent(evt);
		}

		if (Input.GetKeyDown(KeyCode.G))
		{
			// The ?. and the bool test make this do nothing when GodFatherTest is not under
			// Canvas.
			var godFatherGo = TransformDeepChildExtension.FindDeepChild(GameObject.Find("Canvas").transform, "GodFatherTest")?.gameObject;
			if (godFatherGo)
				godFatherGo.SetActive(!godFatherGo.activeSelf);
		}

		// Left Shift must be held, so Z alone does nothing; Shift+X does the same for the
		// "userid2"/"secret2" keys.
		if (Input.GetKeyDown(KeyCode.Z) && Input.GetKey(KeyCode.LeftShift))
		{
			Debug.LogError("Deleted player credentials!");
			PlayerPrefs.SetString("userid", null);
			PlayerPrefs.SetString("secret", null);
			PlayerPrefs.Save();
		}
		if (Input.GetKeyDown(KeyCode.X) && Input.GetKey(KeyCode.LeftShift))
		{
			Debug.LogError("Deleted standalone player credentials!");
			PlayerPrefs.SetString("userid2", null);
			PlayerPrefs.SetString("secret2", null);
			PlayerPrefs.Save();
		}
    }
}
