/*
 * Shows a locked card's icon and a localized line naming the arena where the card unlocks.
 */
using UnityEngine;
using UnityEngine.UI;
using LocalizedString;
 public class LockedCardInfo : CardInfo {
     public override void UpdateInfo() {
         UpdateImage(card.data.icon);
         UpdateArena(card.data.city);
     }
     void UpdateImage(Sprite sprite)
     {
         transform.FindChild("UnitImage").GetComponent<UnityEngine.UI.Image>().sprite = sprite;
     }
     void UpdateArena (int city)
     {
         // The card's city value serves as an index into ArenaUtil.Arenas to pick the arena name.
         transform.FindChild("LevelText").GetComponent<Text>().text = "Unlocks at {0}".T("CREW_UNLOCKS_AT_ARENA", ArenaUtil.Arenas[city].name);
     }
 }
