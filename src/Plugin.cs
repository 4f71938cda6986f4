using UnityEngine;
using RoR2;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using R2API.Utils;
using System.Security.Permissions;
using System.Security;

namespace BetterBazaar
{

	[BepInDependency("com.bepis.r2api", BepInDependency.DependencyFlags.HardDependency)]

	[BepInPlugin("ZenteVo.BetterBazzar", "BetterBazzar", "2.0.1")]

	public class BetterBazaarWithFriends : BaseUnityPlugin
	{
		public static ConfigFile CustomConfigFile = new ConfigFile(Paths.ConfigPath + @"\YaBoiAlex.BetterBazaar.cfg", true);
		public static ConfigEntry<bool> ItemLimits = CustomConfigFile.Bind("Flags", "Enable Item Limits", false, "Enable the ability to limit lunar item amounts -- WIP NOT WORKING AT MOMENT");
		public static ConfigEntry<bool> ArtifactKeyCost = CustomConfigFile.Bind("Flags", "Artifact Key Cost", false, "Makes slab cost artifact keys and gives host Artifact Keys to Give amount");
		public static ConfigEntry<int> ArtifactKeyGivenAmount = CustomConfigFile.Bind("Flags", "Artifact Keys to give", 1, "How many artifact keys to give to the host player if key cost is enabled");
		public static ConfigEntry<bool> RampingCostDisabled = CustomConfigFile.Bind("Flags", "Slab Scaleing Disabled", false, "set to true to disable the ramping cost increase of the slab");
		public static CharacterBody UseingPlayer;
		public static string UserSteamId;

		public void Awake()
		{
			Logger.LogMessage("Loaded BetterBazzarWithFriends");

			On.RoR2.ShopTerminalBehavior.SetHasBeenPurchased += (orig, self, newHasBeenPurchased) =>
			{
				// Lunar-coin pods stay available and unlocked after a buy, so one purchase never
				// closes the pod for the other players.
				if (self.GetComponentInParent<PurchaseInteraction>().costType == CostTypeIndex.LunarCoin)
				{
					self.GetComponentInParent<PurchaseInteraction>().available = true;//redefines the pod as still available after being bought
					self.GetComponentInParent<PurchaseInteraction>().lockGameObject = null;
				}
				else { orig(self, newHasBeenPurchased); };
			};

			On.RoR2.PurchaseInteraction.OnInteractionBegin += (orig, self, activator) =>
			{
				UserSteamId = Util.LookUpBodyNetworkUser(activator.gameObject.GetComponent<CharacterBody>()).Network_id.steamId.ToString(); //SteamID of the character body of the interacting player
				UseingPlayer = activator.gameObject.GetComponent<CharacterBody>();//character body for the interacting player
				
				if (self.gameObject.GetComponent<Storage>())
				{
					orig(self, activator);//calls the function back
				}
				else
				{
					// Only pods costing exactly 2 lunar coins get a Storage component; this leaves
					// the slab and other lunar interactables alone.
					if (self.costType == CostTypeIndex.LunarCoin && self.GetComponentInParent<PurchaseInteraction>().cost == 2)//stops it from running on the recycler
					{
						// The component is added once, on the first interaction, and then holds
						// the ids of everyone who bought from this pod.
						self.gameObject.AddComponent<Storage>();
						orig(self, activator);//calls the function back if no storage component is there
					}
					else
					{
						orig(self, activator);//calls the function back
					}
				}				
			};

			// Pods that cost exactly 2 lunar coins take the whole purchase path here; the base
			// DropPickup never runs for them, so nothing drops from the pod itself.
			On.RoR2.ShopTerminalBehavior.DropPickup += (orig, self) =>
			{
				if (self.GetComponent<PurchaseInteraction>().costType == CostTypeIndex.LunarCoin && self.GetComponentInParent<PurchaseInteraction>().cost == 2)
				{
					// An equipment index of None means the pickup is an item, so it goes straight
					// into the buyer's inventory.
					if (self.pickupIndex.pickupDef.equipmentIndex == EquipmentIndex.None)//checks to see if what the pod is dropping is an item or equipment
					{

						self.GetComponent<Storage>().antidoublebuy = false;
						foreach (string str in self.GetComponent<Storage>().buyerSteamIds)
						{
							// The buyer is taken from UseingPlayer, which the last
							// OnInteractionBegin call set, so this relies on that hook having run
							// just before this drop.
							if (str == Util.LookUpBodyNetworkUser(UseingPlayer).Network_id.steamId.ToString())
							{
								self.GetComponent<Storage>().antidoublebuy = true;//checks to see if the storage contains the id of the player
								Debug.Log(UserSteamId);
							}
							else
							{

								//does nothing because we do not want to tell all of the clients that someone does not have the soul in storage
							}
						}
						if (self.GetComponent<Storage>().antidoublebuy)//prevents double purchasing
						{
							NetworkUser user = Util.LookUpBodyNetworkUser(UseingPlayer);//network user data for the interacting player
							// A repeat buy by the same player refunds the 2 coins and leaves the
							// pod open.
							user.AwardLunarCoins(2);
							self.SetHasBeenPurchased(false);
							self.GetComponent<Storage>().antidoublebuy = false;
						}
						else if (!self.GetComponent<Storage>().antidoublebuy)//prevents double purchasing 
						{
							Inventory inventory = UseingPlayer.inventory;//grabs the character bodies inventory
							inventory.GiveItem(self.pickupIndex.itemIndex, 1);//gives the item

							self.SetHasBeenPurchased(false);
							// The buyer's id is recorded so their next buy from this pod, before a
							// reroll, takes the refund branch.
							self.GetComponent<Storage>().buyerSteamIds.Add(UserSteamId);
						}
						
					}else//the pickup is an equipment
					{
						// When the buyer already holds this equipment, the swap is skipped and
						// only the coins are returned.
						if (UseingPlayer.inventory.GetEquipmentIndex() != self.pickupIndex.equipmentIndex)//stops it from dropping the equipment if the pod will get it again
						{

							self.GetComponent<Storage>().antidoublebuy = false;
							foreach (string str in self.GetComponent<Storage>().buyerSteamIds)
							{
								if (str == Util.LookUpBodyNetworkUser(UseingPlayer).Network_id.steamId.ToString())
								{
									self.GetComponent<Storage>().antidoublebuy = true;//checks to see if the storage contains the id of the player
								}
								else
								{

									//does nothing because we dont want the whole server to know if someone does not have this player in storage
								}
							}

							if (self.GetComponent<Storage>().antidoublebuy)//stops double pod renting if given id
							{
								NetworkUser user = Util.LookUpBodyNetworkUser(UseingPlayer);//network user data for the interacting player
								user.AwardLunarCoins(2);
								self.SetHasBeenPurchased(false);
								self.GetComponent<Storage>().antidoublebuy = false;
							}
							else
							{
								Inventory inventory = UseingPlayer.inventory;//Grabs the inventory of the characterbody
								// The old equipment is dropped at the player before the new one is
								// set, so the swap loses nothing.
								if (inventory.currentEquipmentIndex != EquipmentIndex.None)
									PickupDropletController.CreatePickupDroplet(new PickupIndex(inventory.currentEquipmentIndex), UseingPlayer.transform.position, Vector3.up * 10f);//drops the equipment

								inventory.SetEquipmentIndex(self.pickupIndex.equipmentIndex);//sets the characterbody's current equipment

								self.SetHasBeenPurchased(false);
								self.GetComponent<Storage>().buyerSteamIds.Add(UserSteamId);
							}
						}
						else
						{
							if (UseingPlayer.inventory.GetEquipmentIndex() == self.pickupIndex.equipmentIndex)
							{
								NetworkUser user = Util.LookUpBodyNetworkUser(UseingPlayer);//network user data for the interacting player
								self.SetHasBeenPurchased(false);
								user.AwardLunarCoins(2);
							}
							//gives the player the coins back because they already hold this equipment

						}


					}
				}
				else 
				{
					orig(self);//whatever the normal code is
				}
			};

			On.RoR2.ShopTerminalBehavior.SetNoPickup += (orig, self) =>
			{
				// For 2-coin lunar pods the pod keeps its pickup after a buy, so it can still be
				// bought by other players.
				if (self.GetComponent<PurchaseInteraction>().costType == CostTypeIndex.LunarCoin && self.GetComponentInParent<PurchaseInteraction>().cost == 2)
				{ }
				else
				{
					orig(self);//prevents running on invisible/recycler plats
				}
			};

			On.RoR2.EntityLogic.Counter.Add += (orig, self, valueToAdd) =>
			{
				// Skipping the counter on the LunarRecycler keeps slab uses from adding toward the
				// counter's threshold.
				if (self.name == "LunarRecycler")
				{ }
				else
				{
					orig(self, valueToAdd);//prevents the counter that triggers the electric clouds from adding in lunar recycler
				}
			};

			// Lunar Rerolling
			On.RoR2.ShopTerminalBehavior.GenerateNewPickupServer += (orig, self) =>
			{
				if (self.GetComponent<PurchaseInteraction>().costType == CostTypeIndex.LunarCoin && self.GetComponentInParent<PurchaseInteraction>().cost == 2 && self.gameObject.GetComponent<Storage>())
				{
					// A reroll clears the recorded ids so every player can buy once from the new
					// pickup.
					self.gameObject.GetComponent<Storage>().buyerSteamIds.Clear();//lets you buy from newly generated pods
					orig(self);
				}
				else
				{
					orig(self);
				}
			};

			On.RoR2.PurchaseInteraction.Awake += (orig, self) =>//adds custom bazaar cost
			{
				if (self.name == "LunarRecycler" && ArtifactKeyCost.Value)
				{
					// The keys go to the first local player's inventory, which is the host's when
					// this runs there.
					if (NetworkUser.readOnlyLocalPlayersList.Count > 0)//a dedicated server has no host player
						NetworkUser.readOnlyLocalPlayersList[0].master.inventory.GiveItem(RoR2Content.Items.ArtifactKey.itemIndex, ArtifactKeyGivenAmount.Value);
					// The slab's cost type is switched before orig runs, so the slab is set up
					// with artifact keys as its cost.
					self.costType = CostTypeIndex.ArtifactShellKillerItem;
					ChatMessage.Send("Welcome to the bazaar you are allowed to buy each pod once per reroll");
					orig(self);
				}
				else if (self.name == "LunarRecycler")
				{
					ChatMessage.Send("Welcome to the bazaar pods are limited to one purchase of each pod per reroll");
					orig(self);
				}
				else
				{
					orig(self);
				}

			};

			On.RoR2.PurchaseInteraction.ScaleCost += (orig, self, scalar) =>//scales the coint cost
			{
				// Although the option is named "disabled", setting it to true pins the slab's cost
				// at 1 and skips the normal scaling.
				if (self.name == "LunarRecycler" && RampingCostDisabled.Value)
				{
					self.cost = 1;
				}
				else
				{
					orig(self, scalar);
				}
			};

			On.RoR2.ItemCatalog.SetItemDefs += (orig, newItemDefs) =>//Creates item config bindings
			{
				orig(newItemDefs);//binds the normal item defs

				foreach (ItemDef def in newItemDefs)
				{
					if (def.tier == ItemTier.Lunar && ItemLimits.Value)//checks that the item is lunar and that item limits are enabled
					{//binds the lunar item defs and makes it user configurable
						// One limit entry per lunar item, keyed by its name token with a default
						// of 1; GiveItem looks it up again with the same key.
						CustomConfigFile.Bind("Lunar Limits", def.nameToken, 1, "The value specified here is the limit for the above lunar");
					}
				}
			};

			On.RoR2.Inventory.GiveItem_ItemIndex_int += (orig, inv, item, count) =>//limits the lunar items
			{
				ConfigEntry<int> limitEntry;//placeholder for the limit entry

				if (ItemCatalog.GetItemDef(item).tier == ItemTier.Lunar && ItemLimits.Value)//checks to see if the item is lunar and checks if item limits are enabled
				{
					// The lookup only finds an entry if SetItemDefs bound it while limits were
					// enabled.
					CustomConfigFile.TryGetEntry(new ConfigDefinition("Lunar Limits", ItemCatalog.GetItemDef(item).nameToken), out limitEntry);

					if (inv.GetItemCount(item) < limitEntry.Value)
					{
						orig(inv, item, System.Math.Min(count, limitEntry.Value - inv.GetItemCount(item)));
					}
					else if (inv.GetItemCount(item) >= limitEntry.Value)
					{
						DirectMessage.SendDirectMessage("You have reached the limit for " + Language.GetString(ItemCatalog.GetItemDef(item).nameToken), Util.LookUpBodyNetworkUser(inv.GetComponent<CharacterMaster>().GetBody()).connectionToClient);//sends the player a direct message telling them they are at the limit
					}
				}
				else
				{
					orig(inv, item, count);
				}
			};


		}
	}
	public class Storage : MonoBehaviour
	{
		/// <summary>
		/// Reset before each check and set when the buyer's id is already in buyerSteamIds.
		/// </summary>
		public bool antidoublebuy = false;//anti double purchase bool
		/// <summary>
		/// Holds the ids of players who bought from this pod since its last reroll; it is emptied
		/// in GenerateNewPickupServer.
		/// </summary>
		public System.Collections.Generic.List<string> buyerSteamIds = new System.Collections.Generic.List<string>();//storage for steamid
	}
}
