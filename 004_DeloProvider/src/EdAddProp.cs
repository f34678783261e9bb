/*
 * Wraps one additional property of a record. It copies the descriptive fields from a source
 * definition, then reads the value from the dynamic record by its API name. The value is stored
 * only in the typed slot that matches the property's type. A database null leaves every value
 * empty, and a failed read or conversion leaves the message in the string value instead.
 */
using System;
using System.Diagnostics;
using EApi;

namespace DeloProvider
{
	public sealed class EdAddProp
	{
		#region story of constructor
		internal EdAddProp(dynamic rc, AddProp source)
		{
			Owner = Convert.ToString(source.Owner);
			UIName = Convert.ToString(source.UIName);
			APIName = Convert.ToString(source.APIName);
			// These assignments sit outside the try block, so a failure here propagates to the
			// caller rather than becoming a displayed value.
			Type_ = (AddPropsType)source.Type_;
			try
			{
				// APIName must already be assigned, because the lookup uses it.
				var value = rc.ValueAddProps(APIName);
				if (value is DBNull)
				{
					return;
				}

				// A type outside these five cases leaves every value null.
				switch (Type_)
				{
				case AddPropsType.Bool:
					boolValue = Convert.ToBoolean(value);
					break;
				case AddPropsType.Date:
					dateValue = Convert.ToDateTime(value);
					break;
				case AddPropsType.Dec:
					decValue = Convert.ToDecimal(value);
					break;
				case AddPropsType.Int:
					intValue = Convert.ToInt32(value);
					break;
				case AddPropsType.Text:
					ValueAsStr = Convert.ToString(value);
					break;
				}
			}
			catch (Exception ex)
			{
				//when constructing EdDoc field may not be valid - just show exception as value
				boolValue = null;
				dateValue = null;
				decValue = null;
				intValue = null;
				ValueAsStr = ex.Message;
			}
		}
		#endregion


		#region "this" non-static story
		public string Owner { get; }
		public string UIName { get; }
		public string APIName { get; }
		public AddPropsType Type_ { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly bool? boolValue;
		public bool? ValueAsBool => boolValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DateTime? dateValue;
		public DateTime? ValueAsDate => dateValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly decimal? decValue;
		public decimal? ValueAsDec => decValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int? intValue;
		public int? ValueAsInt => intValue;

		/// <summary>
		/// Holds the text for Text properties, or the exception message after a failure.
		/// </summary>
		public string ValueAsStr { get; }
		#endregion
	}
}
