// Stand-in for R2API's chat helper: broadcasts a text to every player as a game chat message.
using RoR2;

namespace R2API.Utils
{
	public static class ChatMessage
	{
		private const short ChatMessageType = 59;//as DirectMessage

		public static void Send(string message)
		{
			foreach (NetworkUser user in NetworkUser.readOnlyInstancesList)
				user.connectionToClient.Send(ChatMessageType, new Chat.SimpleChatMessage { baseToken = message });
		}
	}
}
