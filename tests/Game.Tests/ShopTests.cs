using System;
using UnityEngine;
using Xunit;
using static GameHost;

// The shop. Gold is bought from the store (the billing stand-in takes no payment); trebuchet shells are
// bought with gold.
[Collection("Engine")]
public class ShopTests : IDisposable
{
	readonly GameHost host = new GameHost();

	public void Dispose()
	{
		// internetState lives on a shared singleton, so it is put back here; otherwise the store
		// state one test sets would carry into the next test of the collection.
		MEService.Service.instance.internetState = MEService.InternetState.Connected;
		host.Dispose();
	}

	static void Boot(GameHost host, int gold)
	{
		Progress("ResourcesGold", gold);   // a player who has played before (level 1 won)
		Assert.True(host.Boot().done);
	}

	// a gold pack's button in the shop: the pack's value and type, then ShopMain.BuyItem
	static void BuyGold(int value)
	{
		PlayerPrefsExt.SetString("Temp.shop.buyType", "nuts");
		PlayerPrefsExt.SetInt("Temp.shop.value", value);
		ShopMain.BuyItem(value);
	}

	[Fact]
	public void BuyingGoldGoesToTheStoreWhichTakesNoPayment()
	{
		// Only this state lets the purchase reach the store; the next test leaves it unset and
		// gets the need-internet message instead.
		MEService.Service.instance.internetState = MEService.InternetState.WITH_INTERNET_INITIALIZED;
		Boot(host, 20);

		BuyGold(100);
		Assert.NotNull(Shown(Windows.Type.WaitingCancel));   // waiting for the store
		// A few frames give the store time to answer before the window is checked again.
		Engine.Run(3);
		Assert.Null(Shown(Windows.Type.WaitingCancel));      // the store answered: cancelled
		Assert.Equal(20, PlayerInfo.resources.gold);
		Assert.Equal(20, (int)MEService.Service.user.properties.getValue("ResourcesGold"));
		Assert.Null(Shown(Windows.Type.MessageBoxTimed));    // no "gold added" message
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void BuyingGoldWithoutTheStoreConnectedShowsTheNeedInternetMessage()
	{
		// internetState is not set to WITH_INTERNET_INITIALIZED here, so the shop finds no store.
		Boot(host, 20);

		BuyGold(100);
		Window message = Shown(Windows.Type.MessageBox);
		Assert.Equal(Localization.instance.Get("NeedInternetConnectionAction.title"), message.header.text);
		Engine.Run(3);
		Assert.Equal(20, PlayerInfo.resources.gold);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TrebuchetShellsAreBoughtWithGoldWhileItLasts()
	{
		// 12 gold at 5 a purchase: 12 to 7 to 2, then a third purchase is refused because 2 is
		// less than 5.
		Boot(host, 12);
		ShopWindow.show();
		StorageBullet shells = Shown(Windows.Type.Shop).GetComponentInChildren(typeof(StorageBullet)) as StorageBullet;
		// The index is the suffix of the storage key, "Trebuchet.bullets.2".
		Assert.Equal(2, shells.index);
		Assert.Equal(5, shells.cost.gold);                   // no price from the server: the shop's default

		ShopMain.BuyBullet(shells);
		Assert.Equal(7, PlayerInfo.resources.gold);
		// Each purchase adds 3 shells: 3 after one, 6 after two, and still 6 after the refused
		// one.
		Assert.Equal(3, PlayerPrefsExt.GetIntSecure("Trebuchet.bullets.2", 0));
		Assert.Equal(3, (int)MEService.Service.user.properties.getValue("Trebuchet.bullets.2"));
		Assert.Equal(Localization.instance.Get("Shop.bullet.header.done"), Shown(Windows.Type.MessageBoxTimed).header.text);

		ShopMain.BuyBullet(shells);
		ShopMain.BuyBullet(shells);                          // 2 gold left: not enough
		Assert.Equal(2, PlayerInfo.resources.gold);
		Assert.Equal(6, PlayerPrefsExt.GetIntSecure("Trebuchet.bullets.2", 0));
		Assert.Equal(Localization.instance.Get("Shop.header.no"), Shown(Windows.Type.MessageBoxTimed).header.text);
		Engine.Run(3);
		// The server copy of the gold is checked only after frames have run.
		Assert.Equal(2, (int)MEService.Service.user.properties.getValue("ResourcesGold"));
		Assert.Empty(Engine.exceptions);
	}
}
