/*
 * Drives one bag slot of the consumable UI. updateIcon takes an item dropped from the drag list,
 * charges its count and refunds the item it displaces; recycleIcon empties the slot and refunds
 * its item. Both record the slot in StoreSaveManager.slotValues and redraw the list from the
 * shared counts. getSlotLockStatus shows the lock state and renames the object, and that name
 * decides which slotValues entry updatePowerUpArray writes, so getSlotLockStatus must run first.
 * updateIconInGame only changes what is shown.
 */
using UnityEngine;

public class itemSlot : MonoBehaviour {
	/// <summary>
	/// OnEnable overwrites any inspector value with the children named background and icon.
	/// </summary>
	public UISprite sprite_background;
	public UISprite sprite_icon;


    void OnEnable () {
        sprite_background = gameObject.transform.Find("background").GetComponent<UISprite>();
        sprite_icon = gameObject.transform.Find("icon").GetComponent<UISprite>();
	}

    /// <summary>
    /// sprite is the dragged source tile. Example: the slot holds a hat, food is 3 and hat is 1,
    /// and a roll is dropped. Food becomes 2 and hat 2, the slot shows the roll, its slotValues
    /// entry becomes Food, and the source tile is emptied.
    /// </summary>
    public void updateIcon(UISprite sprite)
    {
        switch (sprite.spriteName)
        {
            case "roll":
                StoreSaveManager.foodStoreCount--;
                
                break;
            case "hat":
                StoreSaveManager.hatStoreCount--;
                break;
            case "balloonIcon":
                StoreSaveManager.balloonStoreCount--;
                break;
        }

        // A non-null atlas is the test for whether the slot already holds an item; that item's
        // count is given back here.
        if (sprite_icon.atlas != null)
        {
            switch (sprite_icon.spriteName)
            {
                case "roll":
                    StoreSaveManager.foodStoreCount++;
                    break;
                case "hat":
                    StoreSaveManager.hatStoreCount++;
                    break;
                case "balloonIcon":
                    StoreSaveManager.balloonStoreCount++;
                    break;
            }
        }

        sprite_icon.atlas = sprite.atlas;
        sprite_icon.spriteName = sprite.spriteName;
        sprite_icon.transform.localScale = sprite.transform.localScale;
        
        // The name is the one getSlotLockStatus gave this object; only names ending in (unlocked)
        // record anything.
        updatePowerUpArray(gameObject.name, sprite.spriteName);

        // Redraws the drag list from the new counts in the store (scene 1) or a game level (above
        // 2); other scenes skip this step.
        if (Application.loadedLevel == 1)
        {
            consumableDrag.populateConsumables(new int[] { StoreSaveManager.foodStoreCount, StoreSaveManager.hatStoreCount, StoreSaveManager.balloonStoreCount });
        }
        else if (Application.loadedLevel > 2)
        {
            ConsumableDragInGame.populateConsumables(new int[] { StoreSaveManager.foodStoreCount, StoreSaveManager.hatStoreCount, StoreSaveManager.balloonStoreCount });
        }
        // The source is emptied last, after its atlas, name and scale were copied, which leaves
        // the dragged tile blank.
        sprite.atlas = null;
        sprite.spriteName = null;
    }

    /// <summary>
    /// Changes only the display, leaving the counts and slotValues as they are; a null sprite
    /// clears the atlas but keeps the old spriteName.
    /// </summary>
    public void updateIconInGame(UISprite sprite)
    {
        if (sprite != null)
        {
            sprite_icon.atlas = sprite.atlas;
            sprite_icon.spriteName = sprite.spriteName;
            sprite_icon.transform.localScale = sprite.transform.localScale;
        }
        else
        {
            sprite_icon.atlas = null;
        }
    }

    /// <summary>
    /// Refunds the held item only if spriteName is set. It then always passes clear, which matches
    /// no sprite case, so an unlocked slot records None.
    /// </summary>
    public void recycleIcon()
    {
        if (sprite_icon.spriteName != null)
        {
        switch (sprite_icon.spriteName)
        {
            case "roll":
                StoreSaveManager.foodStoreCount++;
                break;
            case "hat":
                StoreSaveManager.hatStoreCount++;
                break;
            case "balloonIcon":
                StoreSaveManager.balloonStoreCount++;
                break;
        }
            sprite_icon.atlas = null;
            sprite_icon.spriteName = null;
        }

        updatePowerUpArray(gameObject.name, "clear");

        if (Application.loadedLevel == 1)
        {
            consumableDrag.populateConsumables(new int[] { StoreSaveManager.foodStoreCount, StoreSaveManager.hatStoreCount, StoreSaveManager.balloonStoreCount });
        }
        else if (Application.loadedLevel > 2)
        {
            ConsumableDragInGame.populateConsumables(new int[] { StoreSaveManager.foodStoreCount, StoreSaveManager.hatStoreCount, StoreSaveManager.balloonStoreCount });
        }
    }

    /// <summary>
    /// placement must be the holder's original name; any other string changes nothing. The
    /// background and the name both follow the lock code, with 0 showing bag_locked.
    /// </summary>
    public void getSlotLockStatus(string placement)
    {     
                switch (placement)
        {
            case "slotHolder1":
                sprite_background.spriteName = (StoreSaveManager.lockCode_bagSlots[0] == 0) ? "bag_locked" : "bag_unlocked";
				// The name comes from the placement, so calling this again after a purchase renames
				// the slot instead of stacking suffixes.
				gameObject.name = (StoreSaveManager.lockCode_bagSlots[0] == 0) ? placement + "(locked)" : placement + "(unlocked)";
                break;
            case "slotHolder2":
                sprite_background.spriteName = (StoreSaveManager.lockCode_bagSlots[1] == 0) ? "bag_locked" : "bag_unlocked";
				gameObject.name = (StoreSaveManager.lockCode_bagSlots[1] == 0) ? placement + "(locked)" : placement + "(unlocked)";
                break;
            case "slotHolder3":
                sprite_background.spriteName = (StoreSaveManager.lockCode_bagSlots[2] == 0) ? "bag_locked" : "bag_unlocked";
				gameObject.name = (StoreSaveManager.lockCode_bagSlots[2] == 0) ? placement + "(locked)" : placement + "(unlocked)";
                break;
            case "slotHolder4":
                sprite_background.spriteName = (StoreSaveManager.lockCode_bagSlots[3] == 0) ? "bag_locked" : "bag_unlocked";
				gameObject.name = (StoreSaveManager.lockCode_bagSlots[3] == 0) ? placement + "(locked)" : placement + "(unlocked)";
                break;
        }
    }



    /// <summary>
    /// Maps sprite names to powerUpValues for the named slot, and any other sprite string gives
    /// None. A name not ending in (unlocked), such as a locked slot's, leaves slotValues untouched.
    /// </summary>
    private void updatePowerUpArray(string name, string sprite)
    {
        switch (name)
        {
            case "slotHolder1(unlocked)":
                if (sprite == "balloonIcon")
                {
                    StoreSaveManager.slotValues[0] = StoreSaveManager.powerUpValues.Balloon;
                }
                else if (sprite == "hat")
                {
                    StoreSaveManager.slotValues[0] = StoreSaveManager.powerUpValues.HardHat;
                }
                else if (sprite == "roll")
                {
                    StoreSaveManager.slotValues[0] = StoreSaveManager.powerUpValues.Food;
                }
                else
                {
                    StoreSaveManager.slotValues[0] = StoreSaveManager.powerUpValues.None;
                }
                break;
            case "slotHolder2(unlocked)":
                if (sprite == "balloonIcon")
                {
                    StoreSaveManager.slotValues[1] = StoreSaveManager.powerUpValues.Balloon;
                }
                else if (sprite == "hat")
                {
                    StoreSaveManager.slotValues[1] = StoreSaveManager.powerUpValues.HardHat;
                }
                else if (sprite == "roll")
                {
                    StoreSaveManager.slotValues[1] = StoreSaveManager.powerUpValues.Food;
                }
                else
                {
                    StoreSaveManager.slotValues[1] = StoreSaveManager.powerUpValues.None;
                }
                break;
            case "slotHolder3(unlocked)":
                if (sprite == "balloonIcon")
                {
                    StoreSaveManager.slotValues[2] = StoreSaveManager.powerUpValues.Balloon;
                }
                else if (sprite == "hat")
                {
                    StoreSaveManager.slotValues[2] = StoreSaveManager.powerUpValues.HardHat;
                }
                else if (sprite == "roll")
                {
                    StoreSaveManager.slotValues[2] = StoreSaveManager.powerUpValues.Food;
                }
                else
                {
                    StoreSaveManager.slotValues[2] = StoreSaveManager.powerUpValues.None;
                }
                break;
            case "slotHolder4(unlocked)":
                if (sprite == "balloonIcon")
                {
                    StoreSaveManager.slotValues[3] = StoreSaveManager.powerUpValues.Balloon;
                }
                else if (sprite == "hat")
                {
                    StoreSaveManager.slotValues[3] = StoreSaveManager.powerUpValues.HardHat;
                }
                else if (sprite == "roll")
                {
                    StoreSaveManager.slotValues[3] = StoreSaveManager.powerUpValues.Food;
                }
                else
                {
                    StoreSaveManager.slotValues[3] = StoreSaveManager.powerUpValues.None;
                }
                break;
        }
    }
}
