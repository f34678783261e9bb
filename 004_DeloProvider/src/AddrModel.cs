/*
 * Holds one send record as read-only properties, normalising loosely typed inputs once in the
 * constructor: both identifiers become int, the note and registration number become string, and
 * both dates become nullable DateTime.
 */
using System;
using EdExtensions;

namespace DeloProvider
{
	public sealed class AddrModel
	{
		public AddrModel(dynamic isnRefSend, dynamic isnRefDoc, dynamic sendPerson, dynamic isnDelivery, dynamic sendDate,
									 dynamic isnContact, dynamic note, dynamic regN, dynamic regDate)
		{
			IsnRefSend = Convert.ToInt32(isnRefSend);
			IsnRefDoc = Convert.ToInt32(isnRefDoc);
			// Kept as received, with no conversion, so callers get the same dynamic value.
			SendPerson = sendPerson;
			IsnDelivery = isnDelivery;
			SendDate = EdTypeConverter.TryConvertTo<DateTime?>(sendDate);
			IsnContact = isnContact;
			Note = Convert.ToString(note);
			RegN = Convert.ToString(regN);
			RegDate = EdTypeConverter.TryConvertTo<DateTime?>(regDate);
		}

		public int IsnRefSend { get; }
		public int IsnRefDoc { get; }
		public dynamic SendPerson { get; }
		public dynamic IsnDelivery { get; }
		public DateTime? SendDate { get; }
		public dynamic IsnContact { get; }
		public string Note { get; }
		public string RegN { get; }
		public DateTime? RegDate { get; }
	}
}
