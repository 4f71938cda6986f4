// The start: does the loader's and the scene's part for one bazaar visit, so that every hook of the plug-in runs.
using System;
using System.Linq;
using BepInEx.Bootstrap;
using BetterBazaar;
using RoR2;
using RoR2.EntityLogic;
using UnityEngine;

public static class Bazaar
{
	/// <summary>
	/// SetItemDefs numbers these by position: glass 0, eye 1, heart 2, artifact key 3. The key's
	/// NoTier keeps it out of rerolls, which pick only items of the pod's tier.
	/// </summary>
	public static readonly ItemDef[] Items =
	{
		new ItemDef { tier = ItemTier.Lunar, nameToken = "ITEM_GLASS_NAME" },
		new ItemDef { tier = ItemTier.Lunar, nameToken = "ITEM_EYE_NAME" },
		new ItemDef { tier = ItemTier.Lunar, nameToken = "ITEM_HEART_NAME" },
		RoR2Content.Items.ArtifactKey,
	};

	/// <summary>
	/// The plug-in is added before the catalog is filled, so its Awake has run when SetItemDefs is
	/// called, and a hook it sets there sees this call.
	/// </summary>
	public static void Load()
	{
		Chainloader.ManagerObject.AddComponent<BetterBazaarWithFriends>();//runs its Awake, as the loader does
		ItemCatalog.SetItemDefs(Items);
		EquipmentCatalog.equipmentCount = 3;
	}

	/// <summary>
	/// Purchases find the buyer's NetworkUser by matching masters, so the user and the body must
	/// share one CharacterMaster. NetworkUser's Awake runs on AddComponent and lists the player in
	/// readOnlyInstancesList.
	/// </summary>
	public static Interactor Player(string name, ulong steamId, uint coins, bool local)
	{
		var player = new GameObject(name);//one object holds the player's user, master and body
		var user = player.AddComponent<NetworkUser>();
		player.AddComponent<Inventory>();
		user.Network_id.steamId = steamId;
		user.lunarCoins = coins;
		user.isLocalPlayer = local;
		user.master = player.AddComponent<CharacterMaster>();
		player.AddComponent<CharacterBody>().master = user.master;
		return player.AddComponent<Interactor>();
	}

	/// <summary>
	/// Without hooks, a pod sells once: DropPickup marks it purchased, which sets available to
	/// false, and the pickup is then cleared to none.
	/// </summary>
	public static PurchaseInteraction Pod(PickupIndex pickup, CostTypeIndex costType = CostTypeIndex.LunarCoin, int cost = 2)
	{
		var pod = new GameObject("LunarShopTerminal");
		var purchase = pod.AddComponent<PurchaseInteraction>();
		var terminal = pod.AddComponent<ShopTerminalBehavior>();
		purchase.costType = costType;
		purchase.cost = cost;
		terminal.pickupIndex = pickup;
		terminal.itemTier = ItemTier.Lunar;
		purchase.onPurchase = activator => { terminal.DropPickup(); terminal.SetNoPickup(); };
		return purchase;
	}

	public static PurchaseInteraction Slab(params PurchaseInteraction[] pods)
	{
		var slab = new GameObject("LunarRecycler");
		slab.SetActive(false);//its fields are filled before Awake runs
		var purchase = slab.AddComponent<PurchaseInteraction>();
		var counter = slab.AddComponent<Counter>();
		purchase.costType = CostTypeIndex.LunarCoin;
		purchase.cost = 1;
		// Each purchase bumps the counter, rerolls the given pods and doubles the cost through
		// ScaleCost's int cast: 1, then 2, then 4.
		purchase.onPurchase = activator =>
		{
			counter.Add(1);
			foreach (PurchaseInteraction pod in pods) pod.GetComponent<ShopTerminalBehavior>().GenerateNewPickupServer();
			purchase.ScaleCost(2);
		};
		// Waking runs any Awake hook with the cost, the cost type and the name LunarRecycler
		// already set.
		slab.SetActive(true);
		return purchase;
	}

	public static void Use(Interactor player, PurchaseInteraction target)
	{
		target.OnInteractionBegin(player);
		Inventory inventory = player.GetComponent<Inventory>();
		ShopTerminalBehavior pod = target.GetComponent<ShopTerminalBehavior>();
		string items = string.Join(", ", Items.Where(d => inventory.GetItemCount(d.itemIndex) > 0).Select(d => d.nameToken + " x" + inventory.GetItemCount(d.itemIndex)));
		// The slab has no terminal, so its null fails the bool test and the pod part is left off.
		Console.WriteLine($"{player.name} uses {target.name}: {player.GetComponent<NetworkUser>().lunarCoins} coins; items: {items}; equipment: {new PickupIndex(inventory.currentEquipmentIndex)}" + (pod ? $"; pod: {pod.pickupIndex}, {(target.available ? "open" : "closed")}" : ""));
	}

	public static void Main()
	{
		Load();
		Interactor host = Player("Host", 1, 12, true), guest = Player("Guest", 2, 12, false);
		PurchaseInteraction itemPod = Pod(new PickupIndex(Items[0].itemIndex));
		PurchaseInteraction equipmentPod = Pod(new PickupIndex((EquipmentIndex)0));
		PurchaseInteraction slab = Slab(itemPod, equipmentPod);
		Use(host, itemPod);
		Use(host, itemPod);
		Use(guest, itemPod);
		Use(host, equipmentPod);
		Use(host, equipmentPod);
		Use(host, slab);
		Use(host, itemPod);
		Use(host, equipmentPod);
		Use(guest, slab);
		Use(guest, equipmentPod);
		Use(guest, itemPod);
		// Each connection keeps every message sent to it, whether broadcast or direct.
		foreach (NetworkUser user in NetworkUser.readOnlyInstancesList)
			Console.WriteLine($"chat received by {user.name}: " + string.Join(" | ", user.connectionToClient.received.Select(m => ((Chat.SimpleChatMessage)m).baseToken)));
		Console.WriteLine($"slab cost: {slab.cost} {slab.costType}; slab counter: {slab.GetComponent<Counter>().value}");
	}
}
