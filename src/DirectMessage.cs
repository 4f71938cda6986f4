using RoR2;
using UnityEngine.Networking;

namespace BetterBazaar
{
	public static class DirectMessage
	{
		private const short ChatMessageType = 59;//message id the clients read chat lines from

		/// <summary>
		/// connection must not be null, because Send is called on it directly.
		/// </summary>
		public static void SendDirectMessage(string message, NetworkConnection connection)
		{
			connection.Send(ChatMessageType, new Chat.SimpleChatMessage { baseToken = message });//only this player's client gets it
		}
	}
}
