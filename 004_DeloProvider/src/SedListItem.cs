/*
 * Immutable holder of ListName, ItemIsn and ItemWeight set in the constructor; ToString prints
 * name, weight, then ItemIsn.
 */
using Newtonsoft.Json;

namespace DeloProvider
{
	public sealed class SedListItem
	{
		public SedListItem(string listName, int itemIsn, int itemWeight)
		{
			ListName = listName;
			ItemIsn = itemIsn;
			ItemWeight = itemWeight;
		}

		public string ListName { get; }

		public int ItemIsn { get; }

		public int ItemWeight { get; }

		public override string ToString()
		{
			return $"{ListName} - {ItemWeight} - {ItemIsn}";
		}
	}
}
