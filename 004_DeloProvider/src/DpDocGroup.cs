/*
 * Holds one document-group classifier entry, read-only after construction, filled either from an
 * EApi.DocGroup object or from separate raw values; both constructors store the inverse of the
 * node flag as IsExpandable.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using EdExtensions;
using Newtonsoft.Json;

namespace DeloProvider
{
	public sealed class DpDocGroup : IClassifTree, IClassifList
	{
		#region Constructors

		internal DpDocGroup() {}
		internal DpDocGroup(EApi.DocGroup source)
		{
			Isn         = Convert.ToInt32(source.Isn);
			// source.Parent must be non-null, otherwise reading its Isn throws before the object
			// is built.
			ParentIsn   = Convert.ToInt32(source.Parent.Isn);
			IsExpandable=!source.IsNode;
			DCode       = Convert.ToString(source.DCode );
			Name        = Convert.ToString(source.Name  );
		}
		internal DpDocGroup(int isn, int parentIsn, bool isNode, string due, string name)
		{
			Isn           = isn;
			ParentIsn     = parentIsn;
			IsExpandable  = !isNode;
			DCode         = due .EmptyToNull();
			Name          = name.EmptyToNull();
		}

		#endregion Constructors

		public int    ParentIsn    { get; }
		public bool   IsExpandable { get; }
		public int    Isn          { get; }
		public string DCode        { get; }
		public string Name         { get; }
	}
}
