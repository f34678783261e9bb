/*
 * Pairs a card with a flag that marks the user's main card and with a document group list that
 * starts empty.
 */
namespace DeloProvider
{
	using System.Collections.Generic;

	public class CardFullModel
	{
		public CardFullModel(bool isMain, CardModel card)
		{
			IsMain = isMain;
			Card = card;
			DocGroups = new List<EdDocGroupModel>();
		}

		public bool IsMain { get; }

		public CardModel Card { get; }

		public List<EdDocGroupModel> DocGroups { get; set; }

		public override string ToString()
		{
			return Card?.Name;
		}
	}
}
