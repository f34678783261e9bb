/*
 * An immutable identifier and caption built from untyped values, converted through the overload
 * that matches their runtime type.
 */
namespace DeloProvider
{
	using System;

	public sealed class CatalogItem
	{
		public int Isn { get; }
		public string Caption { get; }

		internal CatalogItem(object isn, object caption)
		{
			this.Isn = Convert.ToInt32((dynamic)isn);
			this.Caption = Convert.ToString((dynamic)caption);
		}
	}
}
