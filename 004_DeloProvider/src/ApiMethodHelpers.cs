using EApi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DeloProvider
{
    public static class AddPropHelper
    {
        /// <summary>
        /// Doubles single quotes so a value can sit inside a single-quoted SQL literal; null stays
        /// null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Returns false when no card matches rcIsn, before apiName is validated, so an empty
        /// apiName throws only for an existing card.
        /// </summary>
        public static bool IsExistsInRc(int rcIsn, string apiName)
        {
            dynamic item = ApiQueries.GetFirstItem(new Dictionary<string, string>() { { "Rc.ISN", rcIsn.ToString() } });
            if (item == null) return false;
            if (String.IsNullOrEmpty(apiName))
                throw new ArgumentNullException(nameof(apiName));
            // A card whose AddProps is not an AddPropCollection counts as having no attributes.
            var propCollection = item.AddProps as AddPropCollection;
            if (propCollection != null)
            {
                foreach (AddProp prop in propCollection)
                {
                    // Attribute names are matched ordinal and case-insensitive.
                    if (apiName.Equals(prop.APIName, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            return false;
        }

        // ISS-71
        [Obsolete("Use IsDocGroupContainsAddPropsAsync")]
        public static bool IsExistsInDocGroup(string docGroupDue, string apiName)
        {
            if (String.IsNullOrEmpty(apiName))
                throw new ArgumentNullException(nameof(apiName));

            // Three separate lookups: the attribute id, then the group id, then the link count; a
            // missing attribute or group yields false without querying the link table.
            var arDescriptIsn = SqlQueries.ExecuteScalar<int?>("SELECT ISN_AR_DESCRIPT FROM AR_DESCRIPT where API_NAME = '" + EscapeSql(apiName) + "'", nameof(IsExistsInDocGroup)); ;
            if (!arDescriptIsn.HasValue)
                return false;

            var docGroupIsn = SqlQueries.ExecuteScalar<int?>("select ISN_NODE from DOCGROUP_CL where DUE = '" + EscapeSql(docGroupDue) + "'", nameof(IsExistsInDocGroup));
            if (!docGroupIsn.HasValue)
                return false;

            // Both ids come from int? results that hold values at this point, so they are
            // interpolated as plain numbers.
            var arDocGroupsCnt = SqlQueries.ExecuteScalar<int>($"SELECT count(*) FROM AR_DOCGROUP where ISN_DOCGROUP = {docGroupIsn} and ISN_AR_DESCRIPT = {arDescriptIsn}", nameof(IsExistsInDocGroup));
            return arDocGroupsCnt > 0;
        }


        [Obsolete("Use IsDocGroupContainsAddPropsAsync")]
        public static async Task<bool> IsExistsInDocGroupAsync(string docGroupDue, string apiName)
        {
            if (String.IsNullOrEmpty(apiName))
                throw new ArgumentNullException(nameof(apiName));

            var arDescriptIsn = await SqlQueries.ExecuteScalarAsync<int?>("SELECT ISN_AR_DESCRIPT FROM AR_DESCRIPT where API_NAME = '" + EscapeSql(apiName) + "'", nameof(IsExistsInDocGroupAsync)); ;
            if (!arDescriptIsn.HasValue)
                return false;

            var docGroupIsn = await SqlQueries.ExecuteScalarAsync<int?>("select ISN_NODE from DOCGROUP_CL where DUE = '" + EscapeSql(docGroupDue) + "'", nameof(IsExistsInDocGroupAsync));
            if (!docGroupIsn.HasValue)
                return false;

            var arDocGroupsCnt = await SqlQueries.ExecuteScalarAsync<int>($"SELECT count(*) FROM AR_DOCGROUP where ISN_DOCGROUP = {docGroupIsn} and ISN_AR_DESCRIPT = {arDescriptIsn}", nameof(IsExistsInDocGroupAsync));
            return arDocGroupsCnt > 0;
        }

        /// <summary>
        /// True only when every distinct name is linked to the group. For names "A","A","B" the
        /// distinct count is 2, so the joined count must be exactly 2.
        /// </summary>
        public static async Task<bool> IsDocGroupContainsAddPropsAsync(string dgDue, params string[] apiNames)
        {
            // Duplicates are removed first, otherwise a repeated name could never be matched by
            // the count. A null apiNames array throws here.
            var distinctNames = apiNames.Distinct().ToArray();
            // The count assumes each attribute is linked to the group at most once; duplicate
            // links would inflate it past distinctNames.Length. With no names the IN list is a
            // single empty string.
            var dr = await SqlQueries.ExecuteScalarAsync<int>(
                @" select count(*) from AR_DESCRIPT join AR_DOCGROUP on AR_DOCGROUP.ISN_AR_DESCRIPT = AR_DESCRIPT.ISN_AR_DESCRIPT join DOCGROUP_CL on DOCGROUP_CL.ISN_NODE = AR_DOCGROUP.ISN_DOCGROUP where DOCGROUP_CL.DUE='" + EscapeSql(dgDue) + "' and API_NAME in ('"
                + String.Join("','", distinctNames.Select(EscapeSql)) + "')", nameof(IsDocGroupContainsAddPropsAsync));
            return dr == distinctNames.Length;
        }
    }

    // Контакт организации несущий в себе её должность.
    public class ContactModel
    {
        /// <param name="isn">Идентификатор контакта.</param>
        /// <param name="deleted">Является ли контакт удалённым.</param>
        /// <param name="surname">Фамилия контакта.</param>
        /// <param name="post">Должность контакта.</param>
        public ContactModel(int isn, bool deleted, string surname, string post)
        {
            Isn = isn;
            Deleted = deleted;
            Surname = surname;
            Post = post;
        }

        /// <summary>
        /// Идентификатор контакта.
        /// </summary>
        public int Isn { get; private set; }

        /// <summary>
        /// Является ли контакт удаленным.
        /// </summary>
        public bool Deleted { get; private set; }

        /// <summary>
        /// Фамилия контакта.
        /// </summary>
        public string Surname { get; private set; }

        /// <summary>
        /// Должность контакта.
        /// </summary>
        public string Post { get; set; }

        /// <summary>
        /// Возращает должность
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Displays the post, not the surname.
            return Post;
        }
    }

    /// <summary>
    /// Информация об организации в рамках API Дело.
    /// </summary>
    [Obsolete("use DpOrganiz")]
    public class OrganizModel
    {
        /// <summary>
        /// Идентификатор родительской организации.
        /// </summary>
        public int ParentIsn { get; private set; }

        /// <summary>
        /// Код организации. (Для Дела: DUE)
        /// </summary>
        public string DCode { get; private set; }

        /// <summary>
        /// Идентификатор организации.
        /// </summary>
        public int Isn { get; private set; }

        /// <summary>
        /// Может ли организация расскрываться до контактов.
        /// </summary>
        public bool IsExpandable { get; private set; }

        /// <summary>
        /// Наименование организации.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Является ли организация удалённой.
        /// </summary>
        public bool Deleted { get; private set; }

        /// <summary>
        /// Полное имя.
        /// </summary>
        public string FullName { get; private set; }

        /// <summary>
        /// ИНН организации
        /// </summary>
        public string Inn { get; private set; }

        /// <summary>
        /// Адрес организации
        /// </summary>
        public string Addr { get; } // ISS-117

        /// <summary>
        /// Список контактов организации.
        /// </summary>
        public List<ContactModel> ContactList { get; private set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public OrganizModel(int isn, string name)
        {
            Isn = isn;
            Name = name;
        }

        /// <summary>
        /// Констуктор инициализации.
        /// </summary>
        /// <param name="due">Код организации.</param>
        /// <param name="isn">Идентификатор организации.</param>
        /// <param name="parentIsn">Идентификатор родительской организации.</param>
        /// <param name="isNode">Является ли организация расскрываемой.</param>
        /// <param name="name">Наименование организации.</param>
        /// <param name="deleted">Является ли организация удалённой.</param>
        /// <param name="fullName">Полное наименование организации.</param>
        /// <param name="inn">ИНН организации.</param>
        /// <param name="addr">Адрес организации.</param>
        public OrganizModel(string due,
            int isn,
            object parentIsn,
            bool isNode,
            string name,
            bool deleted,
            string fullName,
            string inn,
            string addr) : this(isn, name)
        {
            // parentIsn may be any object, for example a database value; anything that does not
            // parse as an int leaves ParentIsn at 0.
            if (int.TryParse(Convert.ToString(parentIsn), out int parentNum))
                ParentIsn = parentNum;

            // Inverted: a node organisation is reported as not expandable.
            IsExpandable = !isNode;
            DCode = due;
            Deleted = deleted;
            FullName = fullName;
            Inn = inn;
            Addr = addr; // ISS-117
            // The list is created only by this constructor; after the two-argument constructor
            // ContactList stays null.
            ContactList = new List<ContactModel>();
        }

        /// <summary>
        /// Преобразует в строку наименование организации.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Группа документов в РКК/ДЕЛО
    /// </summary>
    public sealed class EdDocGroupModel
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="isn">Идентификатор группы документов</param>
        /// <param name="dCode">Краткий код группы документов (NDocGroup.DUE)</param>
        /// <param name="name">Наименование группы документов (NDocGroup.Name).</param>
        /// <param name="pattern">Шаблон регистрации документа (NDocGroup.Pattern).</param>
        /// <param name="isNode">Является ли группа «Детальной» (NDocGroup.IsNode).</param>
        /// <param name="rcKind">Тип карточки документа (в группе) (NDocGroup.RCCode)</param>
        public EdDocGroupModel(int isn, string dCode, string name, string pattern, int isNode, RcType rcKind)
        {
            Isn = isn;
            DCode = dCode;
            Name = name;
            Pattern = pattern;
            IsNode = isNode;
            RcKind = rcKind;
            ArList = new Dictionary<string, string>();
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="isn">Идентификатор группы документов</param>
        /// <param name="dCode">Краткий код группы документов (NDocGroup.DUE)</param>
        /// <param name="name">Наименование группы документов (NDocGroup.Name).</param>
        /// <param name="pattern">Шаблон регистрации документа (NDocGroup.Pattern).</param>
        /// <param name="isNode">Является ли группа «Детальной» (NDocGroup.IsNode).</param>
        /// <param name="rcKind">Тип карточки документа (в группе) (NDocGroup.RCCode)</param>
        public EdDocGroupModel(int isn, string dCode, string name, string pattern, int isNode, int rcKind)
        {
            Isn = isn;
            DCode = dCode;
            Name = name;
            Pattern = pattern;
            IsNode = isNode;
            // The int is cast without a range check, so a code outside RcType's defined members is
            // kept as is.
            RcKind = (RcType)rcKind;
            ArList = new Dictionary<string, string>();
        }

        /// <summary>
        /// Идентификатор группы документов (NDocGroup.Isn)
        /// </summary>
        public int Isn { get; }

        /// <summary>
        /// Иконка группы
        /// </summary>
        public Uri Icon { get; set; }

        /// <summary>
        /// Краткий код группы документов (NDocGroup.DUE)
        /// </summary>
        public string DCode { get; }

        /// <summary>
        /// Является ли группа «Детальной» (NDocGroup.IsNode)
        /// </summary>
        public int IsNode { get; }

        /// <summary>
        /// Наименование группы документов (NDocGroup.Name)
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Шаблон регистрации документа (NDocGroup.Pattern)
        /// </summary>
        public string Pattern { get; }

        /// <summary>
        /// Вес иконки группы документов (на ползунке) (NDocGroup.Weight)
        /// </summary>
        public int Weight { get; set; }

        /// <summary>
        /// Тип карточки документа (в группе) (NDocGroup.RCCode)
        /// </summary>
        public RcType RcKind { get; }

        /// <summary>
        /// Тип карточки документа (в группе) (NDocGroup.RCCode)
        /// </summary>
        public string RcKindByGraph { get; internal set; }

        /// <summary>
        /// Доп. атрибуты по наполнению карточки.
        /// Ключ - значение атрибута, Значение - предлагаемые значения.
        /// </summary>
        public Dictionary<string, string> ArList { get; internal set; }

        /// <summary>
        /// Группа скрыта в дереве навигации
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Наименование группы
        /// </summary>
        /// <returns>Наименование группы документов (NDocGroup.Name)</returns>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Расширения библиотеки
    /// </summary>
    internal static class DeloProviderExtensions
    {
        /// <summary>
        /// Удаляет кавычки в наименованиях объектов Дело
        /// </summary>
        /// <param name="source">Строка</param>
        /// <returns>Строка без кавычек</returns>
        public static string DeleteQuotes(this string source)
        {
            // Removes straight double quotes and the guillemets « and »; a null string throws.
            return source.Replace("\"", string.Empty).Replace("«", string.Empty).Replace("»", string.Empty);
        }

        /// <summary>
        /// Преобразует строку с нотацией snake_case в стиль camelCase
        /// </summary>
        /// <param name="input">Строка</param>
        /// <param name="splitter">Разделитель (по умолчанию подчёркивание)</param>
        /// <returns></returns>
        public static string ToCamelCase(this string input, char splitter = '_')
        {
            // Null and empty input both throw ArgumentNullException.
            if (string.IsNullOrEmpty(input))
            {
                throw new ArgumentNullException();
            }
            string[] elements = input.Split(splitter);
            if (elements.Length == 1)
            {
                // A string without the splitter is just lower-cased, for example "NAME" gives
                // "name".
                return elements[0].ToLower();
            }
            string[] result = new string[elements.Length];
            result[0] = elements[0].ToLower();
            if (elements.Length > 1)
            {
                for (var i = 1; i < elements.Length; i++)
                {
                    var t = elements[i].ToLower();
                    // A first part is lower-cased and each later part is capitalised:
                    // "ISN_AR_DESCRIPT" gives "isnArDescript". An empty part, as from "a__b" or a
                    // trailing splitter, makes t[0] throw.
                    result[i] = string.Concat(t[0].ToString().ToUpper(), t.Substring(1));
                }
            }
            return string.Join("", result);
        }

        public static string GetSafeFileName(this string input) 
        {
            // Each invalid file-name character becomes "_", after trimming: "a:b" gives "a_b".
            // Null input yields an empty string.
            return String.Join("_", input?.Trim().Split(System.IO.Path.GetInvalidFileNameChars()) ?? Array.Empty<string>());
        }
    }

    /// <summary>
    /// Исключение при попытке обратиться к файлу в защищённом режиме
    /// </summary>
    public sealed class FileAccessDenyException : Exception
    {
        public FileAccessDenyException(string message) : base(message)
        {
        }
    }
}
