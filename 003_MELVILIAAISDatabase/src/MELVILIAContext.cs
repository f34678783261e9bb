/*
 * EF6 context that exposes one DbSet per mapped entity and adds audit stamping to every save.
 * SaveChanges walks the tracked entries and sets creation or change stamps through the internal
 * fill methods on the audit base classes. It then saves and flattens any validation errors into
 * one message. The other methods run raw SQL against SQL Server: creating a login, database user
 * and grant, changing a login password, and checking for or adding a table column, with table
 * names taken from each entity's Table attribute.
 */
using System;
using System.Linq;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.Interception;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.ComponentModel.DataAnnotations;
using MELVILIA.AIS.Database;
using MELVILIA.AIS.Logger;
using MELVILIA.AIS.Constants;

namespace MELVILIA.AIS.Database
{
    public class MELVILIAContext : DbContext
    {
        [Obsolete("Для работы с данными необходимо использовать конструктор со строкой подключения.")]
        public MELVILIAContext() :base()
        {
        }

#pragma warning disable 612
        public MELVILIAContext(string connectionString)
#pragma warning restore 612
            : base(connectionString)
        {          
            // Passing null disables EF's database initializer for this context type, so opening it
            // neither creates nor checks the schema.
            System.Data.Entity.Database.SetInitializer<MELVILIAContext>(null);
        }

        /// <summary>
        /// The argument is ignored. It only selects this overload, which always uses
        /// GeneralConstants.ActualConnStr.
        /// </summary>
        public MELVILIAContext(int anyValue)
            : base(GeneralConstants.ActualConnStr)
        {
            System.Data.Entity.Database.SetInitializer<MELVILIAContext>(null);
        }

        public DbSet<MELVILIA_USER> MELVILIA_USERS { get; set; }

        public DbSet<MELVILIA_USER_ACTIVITY> MELVILIA_USER_ACTIVITIES { get; set; }

        public DbSet<LICENSE_ITEM> LICENCE_ITEMS { get; set; }

        public DbSet<SEDINAIS_ITEM> SEDINAIS_ITEMS { get; set; }

        public DbSet<AIS_ITEM> AIS_ITEMS { get; set; }

        public DbSet<CheckIn> CheckIns { get; set; }

        public DbSet<DOC_LANGUAGE_CL_ITEM> DOC_LANGUAGE_CL_ITEMS { get; set; }

        public DbSet<DOC_TYPE_CL_ITEM> DOC_TYPE_CL_ITEMS { get; set; }

        public DbSet<DOC_CLASS_CL_ITEM> DOC_CLASS_CL_ITEMS { get; set; }

        public DbSet<PSO_PARAM> PSO_PARAMS { get; set; }

        public DbSet<PSO_LIST_ITEM> PSO_LIST_ITEMS { get; set; }

        public DbSet<PSO_XML_ITEM> PSO_XML_ITEMS { get; set; }

        public DbSet<DELO_LIST_ITEM> DELO_LIST_ITEMS { get; set; }

        public DbSet<DELO_XML_ITEM> DELO_XML_ITEMS { get; set; }

        public DbSet<DOC_LANGUAGE> DOC_LANGUAGES { get; set; }

        public DbSet<INNINV_XML_ITEM> INNINV_XML_ITEMS { get; set; }

        public DbSet<DOC_XML_ITEM> DOC_XML_ITEMS { get; set; }

        public DbSet<DOC_FILE> DOC_FILES { get; set; }

        public DbSet<DOC_FILE_EDS> DOC_FILES_EDSES { get; set; }

        public DbSet<MELVILIA_FILE> MELVILIA_FILES { get; set; }

        public DbSet<MELVILIA_FILE_CONTENT> MELVILIA_FILES_CONTENTS { get; set; }

        public DbSet<MELVILIA_FILE_EDS> MELVILIA_FILES_EDSES { get; set; }

        public DbSet<INNINV_PARAM> INNINV_PARAMS { get; set; }

        public DbSet<WEB_REQUEST> WEB_REQUESTS { get; set; }

        public DbSet<WEB_SENT_PACKAGE> WEB_SENT_PACKAGES { get; set; }

        public DbSet<WEB_SENT_PACKAGE_ELEMENT> WEB_SENT_PACKAGES_ELEMENTS { get; set; }

        public DbSet<DELIVERY_PLAN_ITEM> DELIVERY_PLAN_ITEMS { get; set; }

        public DbSet<WEB_RECEIVED_PACKAGE> WEB_RECEIVED_PACKAGES { get; set; }

        public DbSet<WEB_RECEIVED_PACKAGE_ELEMENT> WEB_RECEIVED_PACKAGES_ELEMENTS { get; set; }

        public DbSet<WEB_PACKAGE_CONTENT> WEB_PACKAGES_CONTENTS { get; set; }

        public DbSet<AIS_OWNER> AIS_OWNERS { get; set; }

        public override int SaveChanges()
        {
            try
            {
                // Stamping happens before base.SaveChanges because EF validates during that call,
                // and the Required CREATE_WHO and CREATE_DATE must already be filled by then.
                var entries = ChangeTracker.Entries();
                foreach (var entry in entries)
                    UpdateAuditableInfo(entry);

                return base.SaveChanges();
            }
            catch (DbEntityValidationException ex)
            {
                // Each error becomes "TypeName (entity.ToString()) - message". For example, two
                // failed properties on one AIS_ITEM give two such lines.
                List<string> errorMessages = new List<string>();
                foreach (var validationResult in ex.EntityValidationErrors)
                {
                    var fromDbResultErrors = validationResult.ValidationErrors
                    .Select(x => string.Format("{0} ({1}) - {2}", validationResult.Entry.Entity.GetType().Name,
                    validationResult.Entry.Entity, x.ErrorMessage));
                    errorMessages.AddRange(fromDbResultErrors);
                }

                TraceLogger.WriteException(ex, "SaveChanges");

                // The new exception carries only the joined text with CRLF separators. The
                // original EntityValidationErrors collection is logged but not passed on.
                throw new DbEntityValidationException(string.Join("\r\n", errorMessages));
            }
            catch (Exception ex)
            {
                // Every other failure, including database update errors, is logged under the same
                // tag and then raised again.
                TraceLogger.WriteException(ex, "SaveChanges");
                throw ex;
            }
        }

        /// <summary>
        /// Added entries of Level1 types get creation stamps. Modified entries get change stamps
        /// only if they are Level2. Types that derive only from Level1 never get change stamps.
        /// </summary>
        private void UpdateAuditableInfo(DbEntityEntry entry)
        {
            if (entry.State == EntityState.Added)
            {
                if (entry.Entity is BaseAuditableEntityLevel1 newEntity)
                    newEntity.FillCreationInfo(GeneralConstants.CurrentUserId);
            }
            else if (entry.State == EntityState.Modified)
            {
                if (entry.Entity is BaseAuditableEntityLevel2 editEntity)
                    editEntity.FillChangingInfo(GeneralConstants.CurrentUserId);
            }
        }

        /// <summary>
        /// Doubles closing brackets so a value fits inside [...] quoting, so "a]b" becomes "a]]b".
        /// Null stays null.
        /// </summary>
        private static string EscapeIdentifier(string value) => value?.Replace("]", "]]");

        /// <summary>
        /// Doubles single quotes for a '...' literal, so O'Neil becomes O''Neil. Null stays null.
        /// </summary>
        private static string EscapeLiteral(string value) => value?.Replace("'", "''");
        
        /// <summary>
        /// Runs three separate commands in dependency order: the login must exist before a user can
        /// be made FOR it, and the user must exist before CONTROL is granted. CHECK_POLICY and
        /// CHECK_EXPIRATION OFF mean SQL Server applies neither password policy nor expiry to this
        /// login.
        /// </summary>
        public void CreateServerLogin(string defaultDatabase, string serverLogin, string userLogin, string password)
        {
            string strSql = string.Empty;
            strSql = "CREATE LOGIN [" + EscapeIdentifier(serverLogin) + "] WITH PASSWORD = '" + EscapeLiteral(password) + "', DEFAULT_DATABASE = [" + EscapeIdentifier(defaultDatabase) + "], CHECK_POLICY = OFF, CHECK_EXPIRATION = OFF";
            this.Database.ExecuteSqlCommand(strSql);
            strSql = "CREATE USER [" + EscapeIdentifier(userLogin) + "] FOR LOGIN [" + EscapeIdentifier(serverLogin) + "]";
            this.Database.ExecuteSqlCommand(strSql);
            strSql = "GRANT CONTROL on DATABASE::[" + EscapeIdentifier(defaultDatabase) + "] to [" + EscapeIdentifier(userLogin) + "]";
            this.Database.ExecuteSqlCommand(strSql);
        }

        /// <summary>
        /// The login name is formed as "&lt;db&gt;_&lt;usrId&gt;", so database "AIS" and id 7
        /// target login [AIS_7].
        /// </summary>
        public void ChangeLoginPassword(string db, int usrId, string password)
        {
            var strSql = string.Format("ALTER LOGIN [{0}_{1}] WITH PASSWORD = '{2}'", EscapeIdentifier(db), usrId, EscapeLiteral(password));
            Database.ExecuteSqlCommand(strSql);
        }

        /// <summary>
        /// The name values go to SqlQuery as {0} and {1}, which EF passes as parameters. Only
        /// schema dbo is searched. A missing Table attribute makes GetTableName throw before any
        /// query runs.
        /// </summary>
        public bool IsColumnExists<T>(string columnName)
        {
            string tableName = GetTableName(typeof(T));
            string cmd = "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = 'dbo' AND TABLE_NAME = {0} AND COLUMN_NAME = {1}";
            int found = this.Database.SqlQuery<int>(cmd, tableName ?? string.Empty, columnName ?? string.Empty).FirstOrDefault();
            // True only for a count of exactly one. No match gives 0, and an empty result also
            // gives 0 through FirstOrDefault.
            return found == 1;
        }

        public string GetTableName(Type entityType)
        {
            if (entityType == null)
                throw new Exception("Не указан обязательный параметр 'entityType'.");

            // Reads only the attribute declared on the type itself (inherit is false).
            // GetTableName(typeof(AIS_ITEM)) gives "AIS_ITEMS".
            object customAttribute = entityType.GetCustomAttributes(typeof(System.ComponentModel.DataAnnotations.Schema.TableAttribute), false).FirstOrDefault();
            var currentTableAttribute = customAttribute as System.ComponentModel.DataAnnotations.Schema.TableAttribute;
            if (currentTableAttribute != null)
            {
                return currentTableAttribute.Name;
            }
            else
                throw new Exception("Для '" + entityType.Name + "' не указан 'TableAttribute'.");
        }

        /// <summary>
        /// Builds "ALTER TABLE &lt;table&gt; ADD &lt;column&gt; &lt;type&gt;", so
        /// CreateColumn&lt;AIS_ITEM&gt;("X", "int") runs "ALTER TABLE AIS_ITEMS ADD X int". Any
        /// failure inside the try, such as a column that already exists, returns false instead of
        /// throwing. A missing Table attribute still throws, because GetTableName runs before the
        /// try.
        /// </summary>
        public bool CreateColumn<T>(string columnName, string dataType)
        {
            string tableName = GetTableName(typeof(T));
            try
            {
                string cmd = "ALTER TABLE " + tableName + " ADD " + columnName + " " + dataType;
                this.Database.ExecuteSqlCommand(cmd);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
