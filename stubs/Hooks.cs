// Stand-in for the generated hook namespace On.RoR2: one field per hooked method, run with the body as orig.
using System;

namespace On.RoR2
{
	using Game = global::RoR2;

	public static class ShopTerminalBehavior
	{
		public static Action<Action<Game.ShopTerminalBehavior, bool>, Game.ShopTerminalBehavior, bool> SetHasBeenPurchased;
		public static Action<Action<Game.ShopTerminalBehavior>, Game.ShopTerminalBehavior> DropPickup, SetNoPickup, GenerateNewPickupServer;
	}

	public static class PurchaseInteraction
	{
		public static Action<Action<Game.PurchaseInteraction, Game.Interactor>, Game.PurchaseInteraction, Game.Interactor> OnInteractionBegin;
		public static Action<Action<Game.PurchaseInteraction>, Game.PurchaseInteraction> Awake;
		public static Action<Action<Game.PurchaseInteraction, float>, Game.PurchaseInteraction, float> ScaleCost;
	}

	public static class ItemCatalog
	{
		public static Action<Action<Game.ItemDef[]>, Game.ItemDef[]> SetItemDefs;
	}

	public static class Inventory
	{
		public static Action<Action<Game.Inventory, Game.ItemIndex, int>, Game.Inventory, Game.ItemIndex, int> GiveItem_ItemIndex_int;
	}

	/// <summary>
	/// Hooks combined into one field here all get the plain body as orig and run in turn, whereas
	/// MonoMod passes each hook the next one as orig.
	/// </summary>
	internal static class Hook
	{
		internal static void Run<A>(Action<Action<A>, A> hook, Action<A> orig, A a) { if (hook != null) hook(orig, a); else orig(a); }
		internal static void Run<A, B>(Action<Action<A, B>, A, B> hook, Action<A, B> orig, A a, B b) { if (hook != null) hook(orig, a, b); else orig(a, b); }
		internal static void Run<A, B, C>(Action<Action<A, B, C>, A, B, C> hook, Action<A, B, C> orig, A a, B b, C c) { if (hook != null) hook(orig, a, b, c); else orig(a, b, c); }
	}
}

namespace On.RoR2.EntityLogic
{
	public static class Counter
	{
		public static Action<Action<global::RoR2.EntityLogic.Counter, int>, global::RoR2.EntityLogic.Counter, int> Add;
	}
}
