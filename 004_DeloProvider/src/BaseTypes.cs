using System;

namespace DeloProvider
{
    // Исходя из функциональности ЕСД Дело.
    public enum DeloApiKind
    {
        /// <summary>
        /// EAPI is 0 and therefore the default API kind.
        /// </summary>
        EAPI,
        Graf,
    }

    // Исходя из функциональности ЕСД Дело.
    public enum AddressFlagKind
    {
        /// <summary>
        /// НетЗначения is 0, so a default flag means no addressee flag is set.
        /// </summary>
        НетЗначения,
        Для_сведения,
        Непосредственный_исполнитель,
        Ответственный_исполнитель,
    }

    // Исходя из функциональности ЕСД Дело.
    public enum IsControlKind
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a defined control state; callers use a nullable to
        /// express absence.
        /// </summary>
        На_контроле = 1,
        Снят_с_контроля,
    }

    /// <summary>
    /// Используется для отображения списка пользователей СЭД.
    /// </summary>
    public enum VocabularyKind : byte
    {
        /// <summary>
        /// Values follow declaration order; reordering members changes any stored or compared byte
        /// value.
        /// </summary>
        CardIndex,
        Category,
        Citizen,
        Delivery,
        Department,
        DocGroup,//Вид документа
        ExecStationI,
        ExecStationK,
        Link,
        Nomencl,
        Organiz,
        Regions,//Страны
        Resol_Category,
        RollType,
        Rubric,//Рубрики
        Security,
        Status,
        User,
        VisaKind, //Визы,
    }

    public enum ClassifKind
    {
        organiz,
        citizen,
        department,
    }

    /// <summary>
    /// Obsolete only warns, so existing uses still compile.
    /// </summary>
    [Obsolete("rename to SearchMode")]
    public enum SearchKind : byte
    {
        Like,
        Begin,
        Equal,
    }

    ///<summary>A type of a tree node.</summary>
    public enum ItemTypeKind : byte
    {
        ///<summary>Any node.</summary>
        All,
        ///<summary>Leaf node or a node that cannot expand.</summary>
        Leaf = 1,
        ///<summary>Node or a node that can expand.</summary>
        Node = 3,
    }

    ///<summary>
    ///<para>The value corresponds to the first symbol which a name begins with.</para>
    ///<para>E.g. the Journal impossible to select, because it can't have any children.</para>
    ///</summary>
    public enum TreeNodeSelectionKind
    {
        /// <summary>
        /// Any is 0, so the default selection kind places no restriction on the node type.
        /// </summary>
        Any = 0,
        /// <summary>Tree branch. Will be a name with the symbol ">" at the end.</summary>
        Tree,
        /// <summary>Leaf branch.</summary>
        Leaf,
    }
}
