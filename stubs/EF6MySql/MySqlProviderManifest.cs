// Stands in for the SQL Server EF6 provider manifest: maps the model's primitive types to MariaDB store
// types and back (the store types are listed in MySqlProviderManifest.xml).
using System;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Xml;

namespace EF6MySql
{
    public sealed class MySqlProviderManifest : DbXmlEnabledProviderManifest
    {
        /// <summary>Strings up to this length are varchar(n); longer or unbounded ones are longtext.</summary>
        private const int MaxVarchar = 16000;

        public MySqlProviderManifest() : base(OpenManifest())
        {
        }

        private static XmlReader OpenManifest()
        {
            return XmlReader.Create(typeof(MySqlProviderManifest).Assembly.GetManifestResourceStream("EF6MySql.MySqlProviderManifest.xml"));
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            string name = storeType.EdmType.Name.ToLowerInvariant();
            PrimitiveType edm = StoreTypeNameToEdmPrimitiveType[name];
            if (name == "varchar")
                return TypeUsage.CreateStringTypeUsage(edm, true, false, (int)storeType.Facets[MaxLengthFacetName].Value);
            if (name == "longtext")
                return TypeUsage.CreateStringTypeUsage(edm, true, false);
            if (name == "longblob")
                return TypeUsage.CreateBinaryTypeUsage(edm, false);
            return TypeUsage.CreateDefaultTypeUsage(edm);
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            PrimitiveType primitive = (PrimitiveType)edmType.EdmType;
            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: return Default("bool");
                case PrimitiveTypeKind.Byte: return Default("tinyint");
                case PrimitiveTypeKind.Int32: return Default("int");
                case PrimitiveTypeKind.Int64: return Default("bigint");
                case PrimitiveTypeKind.DateTime: return Default("datetime");
                case PrimitiveTypeKind.Guid: return Default("guid");
                case PrimitiveTypeKind.Binary: return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["longblob"], false);
                case PrimitiveTypeKind.String:
                    // The Unicode and FixedLength facets are never read, so every string is
                    // Unicode and variable length; the SQL Server manifest picks nvarchar,
                    // varchar, nchar or char by them.
                    if (edmType.Facets.TryGetValue(MaxLengthFacetName, false, out Facet m) && m.Value is int length && length <= MaxVarchar)
                        return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["varchar"], true, false, length);
                    return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["longtext"], true, false);
                default:
                    // Decimal, Double, Int16, Time and other kinds throw here, while the SQL
                    // Server manifest maps them to its store types.
                    throw new NotSupportedException("Тип " + primitive.PrimitiveTypeKind + " не поддерживается.");
            }
        }

        private TypeUsage Default(string storeTypeName)
        {
            return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[storeTypeName]);
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // Every information type throws here; the SQL Server manifest returns its store schema
            // definition and mapping.
            throw new NotSupportedException(informationType);
        }
    }
}
