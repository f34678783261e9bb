/*
 * Builds, once in the static constructor, a read-only map from each SentPackageResultKind member
 * to its description and a list of those descriptions. ValueToKey then looks a member up by its
 * description, ignoring case.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using EdExtensions;
using SolteTia.Enums;

namespace SolteTia.Extensions
{
  public static class SentPackageResultKindConverter
  {
    static SentPackageResultKindConverter()
    {
      var dict = new Dictionary<SentPackageResultKind, string>();
      var values = Enum.GetValues(typeof(SentPackageResultKind));
      
      foreach (var value in values)
      {
        // Add throws on a duplicate key, so the type initializer fails if Enum.GetValues yields
        // the same value twice.
        dict.Add((SentPackageResultKind)value, ((SentPackageResultKind)value).GetDescription());
      }
      
      Pairs        = new ReadOnlyDictionary<SentPackageResultKind, string>(dict);
      Descriptions = Pairs.Select(x => x.Value).ToList().AsReadOnly();
    }

    public static ReadOnlyDictionary<SentPackageResultKind, string> Pairs {get;private set;}

    public static ReadOnlyCollection<string> Descriptions {get;private set;}
    
    public static SentPackageResultKind ValueToKey( string value )
    {
      // First throws InvalidOperationException when no description matches; if several
      // descriptions match, the first in enumeration order wins.
      return Pairs.First( x => x.Value.EqualsIgnoreCase( value ) ).Key;
    }
  }
}
