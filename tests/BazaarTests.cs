/*
 * Checks the plug-in's bazaar rules through the example's builders, reading results from
 * inventories and lunar coins, equipment, the shared droplet list, pod state, slab cost and
 * counter, each player's received chat, and the logged and saved config text. The static
 * constructor loads the plug-in once for every test, so hooks, flags, droplets and the NetworkUser
 * list are shared, and each test makes fresh players. Tests that switch a flag switch it back
 * before asserting, so a failed check leaves later tests at the defaults.
 */
using System;
using System.IO;
using System.Linq;
using BepInEx;
using static BetterBazaar.BetterBazaarWithFriends;
using RoR2;
using RoR2.EntityLogic;
using UnityEngine;
using Xunit;

// The plug-in's hooks and config are static: it is loaded once, as the example does, for all tests.
public class BazaarTests
{
	static readonly string ConfigPath = Path.Combine(Paths.ConfigPath, "YaBoiAlex.BetterBazaar.cfg"), Log;
	/// <summary>
	/// Field initializers run before the static constructor's body, so Host exists before the
	/// plug-in loads; it is the only local player.
	/// </summary>
	static readonly Interactor Host = Bazaar.Player("Host", 1, 10, true);
	static ulong nextId = 2;

	static BazaarTests()
	{
		if (File.Exists(ConfigPath)) File.Delete(ConfigPath);
		// The stub logger writes through Console, so redirecting it during Load catches what the
		// plug-in logs while loading; Log then adds the config text so that one Contains check
		// covers both.
		TextWriter console = Console.Out, log = new StringWriter();
		Console.SetOut(log);
		Bazaar.Load();
		Console.SetOut(console);
		Log = log + File.ReadAllText(ConfigPath);
	}

	static Interactor Player() => Bazaar.Player("Player", nextId++, 10, false);
	static ItemIndex Glass => Bazaar.Items[0].itemIndex;
	static ItemIndex Key => RoR2Content.Items.ArtifactKey.itemIndex;
	static (int, uint) Has(Interactor player, ItemIndex item) => (player.GetComponent<Inventory>().GetItemCount(item), player.GetComponent<NetworkUser>().lunarCoins);
	/// <summary>
	/// Last throws if the player has received no message.
	/// </summary>
	static string LastChat(Interactor player) => ((Chat.SimpleChatMessage)player.GetComponent<NetworkUser>().connectionToClient.received.Last()).baseToken;
	static PickupIndex LastDroplet => PickupDropletController.droplets.Last();

	[Fact]
	public void Loading_LogsAndWritesTheFlagDefaults()
	{
		foreach (string line in new[] { "Loaded BetterBazzarWithFriends", "Enable Item Limits = False", "Artifact Key Cost = False", "Artifact Keys to give = 1", "Slab Scaleing Disabled = False" })
			Assert.Contains(line, Log);
	}

	[Fact]
	public void ItemPod_EachPlayerBuysOncePerRerollIntoTheInventory()
	{
		PurchaseInteraction pod = Bazaar.Pod(new PickupIndex(Glass));
		Interactor buyer = Player(), other = Player();
		int droplets = PickupDropletController.droplets.Count;
		pod.OnInteractionBegin(buyer);
		pod.OnInteractionBegin(buyer);//repeat: refunded, nothing given
		pod.OnInteractionBegin(other);
		// From 10 coins the 2-coin pod leaves 8; the refused repeat still ends at 8 coins and one
		// glass.
		Assert.Equal(((1, 8u), (1, 8u)), (Has(buyer, Glass), Has(other, Glass)));
		// The glass goes into the inventory, not a droplet, and the pod stays open with its
		// pickup.
		Assert.Equal((droplets, true, Glass), (PickupDropletController.droplets.Count, pod.available, pod.GetComponent<ShopTerminalBehavior>().pickupIndex.itemIndex));
	}

	[Fact]
	public void EquipmentPod_SwapsAndDropsTheOldOne_RefundsWhenHeldOrRepeated()
	{
		PurchaseInteraction pod = Bazaar.Pod(new PickupIndex((EquipmentIndex)1));
		Interactor buyer = Player(), holder = Player();
		Inventory inventory = buyer.GetComponent<Inventory>();
		inventory.SetEquipmentIndex((EquipmentIndex)0);
		holder.GetComponent<Inventory>().SetEquipmentIndex((EquipmentIndex)1);
		pod.OnInteractionBegin(buyer);
		// Holding 0 and buying 1 drops the old 0, holds 1 and leaves 10 − 2 = 8 coins.
		Assert.Equal(((EquipmentIndex)0, (EquipmentIndex)1, 8u), (LastDroplet.equipmentIndex, inventory.currentEquipmentIndex, Has(buyer, Glass).Item2));
		inventory.SetEquipmentIndex((EquipmentIndex)2);
		pod.OnInteractionBegin(buyer);//repeat: refunded
		pod.OnInteractionBegin(holder);//holds it already: coins back
		Assert.Equal(((EquipmentIndex)2, 8u, 10u), (inventory.currentEquipmentIndex, Has(buyer, Glass).Item2, Has(holder, Glass).Item2));
	}

	[Fact]
	public void OtherPodsAndCounters_KeepTheGameBehaviour()
	{
		PurchaseInteraction free = Bazaar.Pod(new PickupIndex(Bazaar.Items[1].itemIndex), CostTypeIndex.None, 0);
		PurchaseInteraction dear = Bazaar.Pod(new PickupIndex(Glass), cost: 3);
		Interactor buyer = Player();
		free.OnInteractionBegin(buyer);
		Assert.Equal((Bazaar.Items[1].itemIndex, false, ItemIndex.None), (LastDroplet.itemIndex, free.available, free.GetComponent<ShopTerminalBehavior>().pickupIndex.itemIndex));
		dear.OnInteractionBegin(buyer);
		// The 3-coin pod takes 10 − 3 = 7 coins and gives no glass.
		Assert.Equal((Glass, true, (0, 7u)), (LastDroplet.itemIndex, dear.available, Has(buyer, Glass)));
		Counter counter = new GameObject("Teleporter").AddComponent<Counter>();
		counter.Add(1);
		Assert.Equal(1, counter.value);
	}

	[Fact]
	public void Slab_RerollsThePodsAndForgetsTheBuyers()
	{
		PurchaseInteraction pod = Bazaar.Pod(new PickupIndex(Glass)), slab = Bazaar.Slab(pod);
		Interactor buyer = Player();
		pod.OnInteractionBegin(buyer);
		slab.OnInteractionBegin(buyer);
		pod.OnInteractionBegin(buyer);
		// Coins: 10 − 2 − 1 − 2 = 5. The reroll may change the item, so counts are summed over all
		// items; the slab's counter is expected to stay 0.
		Assert.Equal((2, 5u, 0), (Bazaar.Items.Sum(d => Has(buyer, d.itemIndex).Item1), Has(buyer, Glass).Item2, slab.GetComponent<Counter>().value));
	}

	[Fact]
	public void Slab_GreetsAndWithArtifactKeyCostGivesTheHostKeysAndCostsKeys()
	{
		Bazaar.Slab();
		Assert.Equal("Welcome to the bazaar pods are limited to one purchase of each pod per reroll", LastChat(Host));
		ArtifactKeyCost.Value = true;
		PurchaseInteraction slab = Bazaar.Slab();
		ArtifactKeyCost.Value = false;
		Assert.Equal(("Welcome to the bazaar you are allowed to buy each pod once per reroll", 1), (LastChat(Host), Has(Host, Key).Item1));
		slab.OnInteractionBegin(Host);
		// The single key pays for the key-cost slab, so Host's 10 coins are untouched.
		Assert.Equal((0, 10u), Has(Host, Key));
	}

	[Fact]
	public void Slab_CostScalesUnlessScalingIsDisabled()
	{
		PurchaseInteraction slab = Bazaar.Slab();
		Interactor buyer = Player();
		slab.OnInteractionBegin(buyer);
		Assert.Equal(2, slab.cost);
		RampingCostDisabled.Value = true;
		slab.OnInteractionBegin(buyer);
		RampingCostDisabled.Value = false;
		// One purchase gives 1 × 2 = 2; with scaling off, the next one leaves 1, not 4.
		Assert.Equal(1, slab.cost);
	}

	[Fact]
	public void ItemLimits_GiveNothingPastTheLimitAndTellOnlyTheBuyer()
	{
		ItemLimits.Value = true;
		ItemCatalog.SetItemDefs(Bazaar.Items);//binds the limits, as a start with the flag on does
		Interactor buyer = Player(), other = Player();
		Bazaar.Pod(new PickupIndex(Glass)).OnInteractionBegin(buyer);
		Bazaar.Pod(new PickupIndex(Glass)).OnInteractionBegin(buyer);
		ItemLimits.Value = false;
		Assert.Contains("ITEM_GLASS_NAME = 1", File.ReadAllText(ConfigPath));
		Assert.Equal((1, "You have reached the limit for ITEM_GLASS_NAME"), (Has(buyer, Glass).Item1, LastChat(buyer)));
		Assert.Empty(other.GetComponent<NetworkUser>().connectionToClient.received);
	}
}
