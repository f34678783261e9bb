/*
 * Holds a link classifier entry with a numeric Isn and a Name, converted from an EApi.Link or from
 * untyped values.
 */
using System;

namespace DeloProvider
{
	public sealed class DpLink : IClassifList
	{
		#region Constructors

		internal DpLink() {}
		internal DpLink(EApi.Link source)
		{
			Isn         = Convert.ToInt32 (source.Isn );
			Name        = Convert.ToString(source.Name);
		}
		internal DpLink(object isn, object name)
		{
			// A null isn becomes zero, while a non-numeric string throws.
			Isn         = Convert.ToInt32 (isn ) ;
			Name        = Convert.ToString(name) ;
		}

		#endregion Constructors

		public int    Isn   { get; }
		public string Name  { get; }
		public DpLink BackLink { get; internal set; }
	}
}
