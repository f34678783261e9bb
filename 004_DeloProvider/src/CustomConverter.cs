/*
 * Turns any runtime value into a string with Convert.ToString, then passes it through EmptyToNull.
 */
using EdExtensions;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace DeloProvider
{
	internal static class CustomConverter
	{
		public static string ToString(dynamic source)
		{
			string p = Convert.ToString(source);
			return p.EmptyToNull();
		}
	}
}
