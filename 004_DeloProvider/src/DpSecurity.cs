/*
 * Read-only classifier entry with an integer Isn and a Name, built internally from an
 * EApi.Security or from two loosely typed values.
 */
using System;

namespace DeloProvider
{
	public sealed class DpSecurity : IClassifList
	{
		internal DpSecurity()
		{
		}

		internal DpSecurity(EApi.Security source)
		{
			Isn = Convert.ToInt32(source.Isn);
			Name = Convert.ToString(source.Name);
		}

		internal DpSecurity(dynamic isn, dynamic name)
		{
			Isn = Convert.ToInt32(isn);
			Name = Convert.ToString(name);
		}

		public int Isn { get; }

		public string Name { get; }
	}
}
