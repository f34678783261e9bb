/*
 * Wraps a card's numeric Isn, DCode and Name, built from an EApi.CardIndex or from three dynamic
 * values, and checks the card against two separate permission arrays.
 */
using System;
using System.Linq;

namespace DeloProvider
{
	public sealed class CardModel
	{
		internal CardPermission[] _permissions = new CardPermission[0];
		internal FuncList[] _permissionsG = new FuncList[0];

		internal CardModel(EApi.CardIndex card)
		{
			// A null card leaves Isn at 0 and DCode and Name null.
			if (card != null)
			{
				Isn = Convert.ToInt32(card.Isn);
				DCode = Convert.ToString(card.DCode);
				Name = Convert.ToString(card.Name) ?? "-";
			}
		}

		internal CardModel(dynamic isn, dynamic due, dynamic name)
		{
			Isn = Convert.ToInt32(isn);
			DCode = Convert.ToString(due);
			Name = Convert.ToString(name) ?? "-";
		}

		public int Isn { get; }
		public string DCode { get; }
		public string Name { get; }
		public CardPermission[] Permissions => _permissions;
		public FuncList[] PermissionsG => _permissionsG;

		/// <summary>
		/// Returns true only if each value is held, so a call with no arguments gives true; holding
		/// A and asking for A and B returns false at B.
		/// </summary>
		public bool GotPermissions(params CardPermission[] values)
		{
			foreach (CardPermission p in values)
			{
				if (!Permissions.Contains(p))
				{
					return false;
				}
			}
			return true;
		}

		public bool GotPermissions(params FuncList[] values)
		{
			foreach (FuncList p in values)
			{
				if (!PermissionsG.Contains(p))
				{
					return false;
				}
			}
			return true;
		}
	}
}
