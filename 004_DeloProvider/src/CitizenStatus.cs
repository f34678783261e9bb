/*
 * Immutable set of citizen status fields; the internal constructor converts each field of an
 * EApi.Status, and the public one stores the given values unchanged.
 */
using System;

namespace DeloProvider
{
	public sealed class CitizenStatus
	{
		internal CitizenStatus(EApi.Status s)
		{
			Isn = Convert.ToInt32(s.Isn);
			Due = Convert.ToString(s.DCode);
			Name = Convert.ToString(s.Name);
			Note = Convert.ToString(s.Note);
		}

		public CitizenStatus(int isn, string due, string name, string note)
		{
			Isn = isn;
			Due = due;
			Name = name;
			Note = note;
		}

		public int Isn { get; }
		public string Due { get; }
		public string Name { get; }
		public string Note { get; }
	}
}
