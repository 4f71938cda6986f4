// Stand-in for the game's assembly (namespace RoR2): what the plug-in and the example use, in its plainest form.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using static On.RoR2.Hook;

namespace RoR2
{
	public enum CostTypeIndex { None, LunarCoin, ArtifactShellKillerItem }
	public enum ItemIndex { None = -1 }
	public enum EquipmentIndex { None = -1 }
	public enum ItemTier { Lunar, NoTier }

	public class ItemDef
	{
		public ItemIndex itemIndex;
		public ItemTier tier;
		public string nameToken;
	}

	public static class ItemCatalog
	{
		internal static ItemDef[] itemDefs = new ItemDef[0];

		public static void SetItemDefs(ItemDef[] newItemDefs) => Run(On.RoR2.ItemCatalog.SetItemDefs, defs =>
		{
			itemDefs = defs;
			for (int i = 0; i < defs.Length; i++) defs[i].itemIndex = (ItemIndex)i;
		}, newItemDefs);

		public static ItemDef GetItemDef(ItemIndex itemIndex) => itemDefs[(int)itemIndex];
	}

	public static class EquipmentCatalog
	{
		public static int equipmentCount;
	}

	public static class RoR2Content
	{
		public static class Items
		{
			public static readonly ItemDef ArtifactKey = new ItemDef { tier = ItemTier.NoTier, nameToken = "ITEM_ARTIFACTKEY_NAME" };
		}
	}

	/// <summary>
	/// Holds an item index and an equipment index side by side, whereas the game's PickupIndex is a
	/// single number covering both.
	/// </summary>
	public struct PickupIndex
	{
		public static readonly PickupIndex none = new PickupIndex(ItemIndex.None);
		public readonly ItemIndex itemIndex;
		public readonly EquipmentIndex equipmentIndex;
		public PickupIndex(ItemIndex itemIndex) => (this.itemIndex, equipmentIndex) = (itemIndex, EquipmentIndex.None);
		public PickupIndex(EquipmentIndex equipmentIndex) => (itemIndex, this.equipmentIndex) = (ItemIndex.None, equipmentIndex);
		public PickupIndex pickupDef => this;//the definition holds the same two indices
		public override string ToString() => equipmentIndex != EquipmentIndex.None ? "equipment " + (int)equipmentIndex : itemIndex != ItemIndex.None ? ItemCatalog.GetItemDef(itemIndex).nameToken : "nothing";
	}

	public static class PickupDropletController
	{
		/// <summary>
		/// Droplets are only recorded and logged here. No pickup object is spawned, so nothing
		/// dropped ever reaches an inventory, whereas in the game a droplet lands as a pickup that
		/// players can collect.
		/// </summary>
		public static readonly List<PickupIndex> droplets = new List<PickupIndex>();

		public static void CreatePickupDroplet(PickupIndex pickupIndex, Vector3 position, Vector3 velocity)
		{
			droplets.Add(pickupIndex);
			Debug.Log("droplet of " + pickupIndex);
		}
	}

	public class Inventory : MonoBehaviour
	{
		internal readonly Dictionary<ItemIndex, int> items = new Dictionary<ItemIndex, int>();
		public EquipmentIndex currentEquipmentIndex = EquipmentIndex.None;

		public void GiveItem(ItemIndex itemIndex, int count = 1) => Run(On.RoR2.Inventory.GiveItem_ItemIndex_int, (self, item, n) => self.items[item] = self.GetItemCount(item) + n, this, itemIndex, count);
		public int GetItemCount(ItemIndex itemIndex) => items.TryGetValue(itemIndex, out int count) ? count : 0;
		public EquipmentIndex GetEquipmentIndex() => currentEquipmentIndex;
		public void SetEquipmentIndex(EquipmentIndex newEquipmentIndex) => currentEquipmentIndex = newEquipmentIndex;
	}

	public class CharacterMaster : MonoBehaviour
	{
		public Inventory inventory => GetComponent<Inventory>();
		public CharacterBody GetBody() => GetComponent<CharacterBody>();
	}

	public class CharacterBody : MonoBehaviour
	{
		public CharacterMaster master;
		public Inventory inventory => master.inventory;
	}

	public class Interactor : MonoBehaviour { }

	public struct NetworkUserId
	{
		public ulong steamId;
	}

	public class NetworkUser : MonoBehaviour
	{
		public static readonly List<NetworkUser> readOnlyInstancesList = new List<NetworkUser>();
		public static List<NetworkUser> readOnlyLocalPlayersList => readOnlyInstancesList.FindAll(u => u.isLocalPlayer);
		public NetworkUserId Network_id;
		public uint lunarCoins;
		public bool isLocalPlayer;
		public CharacterMaster master;
		public NetworkConnection connectionToClient = new NetworkConnection();

		private void Awake() => readOnlyInstancesList.Add(this);
		public void AwardLunarCoins(uint count) => lunarCoins += count;
	}

	public static class Util
	{
		public static NetworkUser LookUpBodyNetworkUser(CharacterBody characterBody) => NetworkUser.readOnlyInstancesList.Find(u => u.master == characterBody.master);
	}

	public static class Chat
	{
		public class SimpleChatMessage : MessageBase
		{
			public string baseToken;
		}
	}

	public static class Language
	{
		public static string GetString(string token) => token;//no language files here
	}

	public class PurchaseInteraction : MonoBehaviour
	{
		public CostTypeIndex costType;
		public int cost;
		public bool available = true;
		public GameObject lockGameObject;
		public Action<Interactor> onPurchase;//wired by the host, as the scene does in the game

		private void Awake() => Run(On.RoR2.PurchaseInteraction.Awake, self => { }, this);
		public void ScaleCost(float scalar) => Run(On.RoR2.PurchaseInteraction.ScaleCost, (self, s) => self.cost = (int)(self.cost * s), this, scalar);
		public void OnInteractionBegin(Interactor activator) => Run(On.RoR2.PurchaseInteraction.OnInteractionBegin, (self, a) => self.Purchase(a), this, activator);

		private void Purchase(Interactor activator)
		{
			CharacterBody body = activator.GetComponent<CharacterBody>();
			NetworkUser user = Util.LookUpBodyNetworkUser(body);
			ItemIndex key = RoR2Content.Items.ArtifactKey.itemIndex;
			if (!available) return;
			if (costType == CostTypeIndex.LunarCoin)
			{
				if (user.lunarCoins < cost) return;
				user.lunarCoins -= (uint)cost;
			}
			else if (costType == CostTypeIndex.ArtifactShellKillerItem)
			{
				if (body.inventory.GetItemCount(key) < cost) return;
				body.inventory.items[key] -= cost;
			}
			onPurchase?.Invoke(activator);
		}
	}

	public class ShopTerminalBehavior : MonoBehaviour
	{
		private static readonly System.Random random = new System.Random(5);//the same visit every run
		public PickupIndex pickupIndex = PickupIndex.none;
		public ItemTier itemTier;

		public void SetHasBeenPurchased(bool newHasBeenPurchased) => Run(On.RoR2.ShopTerminalBehavior.SetHasBeenPurchased, (self, value) => self.GetComponent<PurchaseInteraction>().available = !value, this, newHasBeenPurchased);
		public void SetNoPickup() => Run(On.RoR2.ShopTerminalBehavior.SetNoPickup, self => self.pickupIndex = PickupIndex.none, this);

		public void DropPickup() => Run(On.RoR2.ShopTerminalBehavior.DropPickup, self =>
		{
			self.SetHasBeenPurchased(true);
			PickupDropletController.CreatePickupDroplet(self.pickupIndex, self.transform.position, Vector3.up * 20f);
		}, this);

		public void GenerateNewPickupServer() => Run(On.RoR2.ShopTerminalBehavior.GenerateNewPickupServer, self =>
		{
			ItemDef[] defs = Array.FindAll(ItemCatalog.itemDefs, d => d.tier == self.itemTier);
			bool equipment = self.pickupIndex.equipmentIndex != EquipmentIndex.None;
			self.pickupIndex = equipment ? new PickupIndex((EquipmentIndex)random.Next(EquipmentCatalog.equipmentCount)) : new PickupIndex(defs[random.Next(defs.Length)].itemIndex);
		}, this);
	}
}

namespace RoR2.EntityLogic
{
	public class Counter : MonoBehaviour
	{
		public int value;

		public void Add(int valueToAdd) => Run(On.RoR2.EntityLogic.Counter.Add, (self, n) => self.value += n, this, valueToAdd);
	}
}
