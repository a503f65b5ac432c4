/*
 * Starts the app through the Loading scene into Title and checks the product and fabric buttons
 * built from the test server and the rotating advertisement. It also checks the questions that
 * lead from a product or fabric press into Simulation.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : AppTest
{
	/// <summary>
	/// Commands are joined by '|' so Title can split them and append more; the 150 frames cover the
	/// Loading scene before Title.
	/// </summary>
	const string Start = "scene Loading|wait|frames 150|wait";

	string Title(string more)
	{
		return Run((Start + "|" + more).Split('|'));
	}

	[Fact]
	public void FirstStartShowsThreeProductsAndFourFabricsWithPictures()
	{
		string shown = Title("dump Title").Replace("\r", "");
		foreach (string item in new[] { "Product (1) [image 102x168] [button]\n    Text \"라운드 블라우스\"", "Product (3) [image 102x168] [button]\n    Text \"리본 블라우스\"",
			"Fabric (1) [image 64x64] [button]\n    Text \"화이트 코튼\"", "Fabric (4) [image 64x64] [button]\n    Text \"데님\"" })
			Assert.Contains(item, shown);
		// Searching from the Title line on ignores the Loading entries earlier in the dump.
		Assert.DoesNotContain("Loading", shown.Substring(shown.IndexOf("Title\n")));
	}

	[Fact]
	public void TitleOpenedAgainBeforeItsCategoryReplyKeepsEachCategoryOnce()
	{
		// Title opened twice before its reply must still list each category once.
		Run("scene Title", "scene Title", "wait");
		Assert.Equal(4, DataManager.Instance().ListProductAllCategories.Count);
	}

	[Fact]
	public void AdTurnsEveryTenSeconds()
	{
		Run("scene Title");
		Image ad = Object.FindObjectOfType<UITitle>()._buttonAds.GetComponent<Image>();
		string first = ad.sprite.name;
		Run("frames 295");
		Assert.Equal(first, ad.sprite.name);
		Run("frames 10");
		// The sprite name's third character is its number, so ad1 must become ad2 between frame
		// 295 and frame 305.
		Assert.Equal("ad" + (first[2] - '0' + 1), ad.sprite.name);
	}

	[Fact]
	public void ProductPressAsksAndNoStaysYesOpensSimulation()
	{
		Assert.Contains("message: \"시뮬레이션 하시겠습니까?\" [yes no cancel]", Title("click Product (2)|dump"));
		Run("click MessageBox/messageBoxObject/noButton");
		Assert.Equal("", SceneChanger.Instance()._exString);
		Run("click Product (3)", "click MessageBox/messageBoxObject/yesButton", "wait", "frames 30", "wait");
		Assert.Equal("Simulation", GameObject.FindGameObjectWithTag("Canvas").name);
		UISimulation sim = Object.FindObjectOfType<UISimulation>();
		Assert.Equal(new[] { 1113, 1123 }, new[] { sim._curProductID, sim._curProductBackID });
		Assert.Equal(new[] { 11131, 11132 }, DataManager.Instance().ListECTS.ConvertAll(e => e._id));
		Assert.Equal(1113, DataManager.Instance()._curProductID);
		// Returning to Title and simulating fabric 3 keeps the chosen product and applies fabric
		// 3103 on it.
		Run("click MainBar/TITLE", "click Fabric (3)", "click MessageBox/messageBoxObject/yesButton", "wait", "frames 30", "wait");
		Assert.Equal(1113, Object.FindObjectOfType<UISimulation>()._curProductID);
		Assert.Contains("-> True", Run("call UILayerPanel.IsSimulatedFabricAt 3103"));
	}

	[Fact]
	public void FabricPressAsksWithItsPictureAndSimulatesThatFabric()
	{
		Assert.Contains("imageContent [image 64x64]", Title("click Fabric (2)|dump MessageBox"));
		Assert.Contains("-> True", Run("click MessageBox/messageBoxObject/yesButton", "wait", "frames 30", "wait", "call UILayerPanel.IsSimulatedFabricAt 3102"));
	}
}
