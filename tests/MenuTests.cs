using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void SavedProgressIsReadAndTheFirstSlotsAndLevelStayOpen()
	{
		Play.Boot(1, ("BagSlot2", 1), ("Unlock Level3", 1), ("5 Star Rating - 2", 1), ("4 Star Rating - 1", 1));
		Play.Run("wait 0.5");
		Assert.Equal(new[] { 1, 1, 1, 0 }, StoreSaveManager.lockCode_bagSlots);
		Assert.Equal(new[] { 1, 0, 1, 0, 0, 0, 0, 0 }, StoreSaveManager.lockCode_levels);
		Assert.Equal(1, StoreSaveManager.fiveStar_levels[1]);
		Assert.Equal(1, StoreSaveManager.fourStar_levels[0]);
		Assert.Equal("LevelUnlocked", Play.Texture("BuyL3"));
		Assert.Equal("BuyL2", Play.Texture("BuyL2"));
		Assert.False(Play.Find("levelLock3").guiTexture.enabled);
		Assert.True(Play.Find("levelLock2").guiTexture.enabled);
		Play.Clean();
	}
}
