namespace DeloProvider
{
    // Исходя из функциональности ЕСД Дело.
    public enum SearchCondition
    {
        /// <summary>
        /// None is the default value, so an uninitialised SearchCondition means no search condition
        /// is set.
        /// </summary>
        None,
        Name,
        NamePart,
        SmdoCode,
        Unp,
        AdminProcNumber,
    }

    // Исходя из функциональности ЕСД Дело.
    public enum SearchVocabularyValue : byte
    {
        ///<summary>Название. (253 char-s max length)</summary>
        NAME,
        ///<summary>Примечание. (255 char-s)</summary>
        NOTE,
        ///<summary>Наименование нас. пункта. (25 символов max len)</summary>
        CITY,
        ///<summary>Почтовый индекс.</summary>
        POSTINDEX,
        ///<summary>Почтовый адрес.</summary>
        ADDRESS,
        /// <summary>
        /// INDEX has no length note, unlike the neighbouring members.
        /// </summary>
        INDEX,
        ///<summary>Отдел. 10 char-s max length for "Отдел".</summary>
        DEPART,
        ///<summary>Фамилия. (25 char-s)</summary>
        SURNAME,
        ///<summary>Должность. 254 char-s max length for FULLNAME.</summary>
        POST,
        ///<summary>ФИО руководителя соответствующего подразделения.</summary>
        FULLNAME,
        ///<summary>Юридический адрес организации. 253 char-s max length.</summary>
        LAW_ADDRESS,
        ///<summary>Слой карточки. (4 digits max)</summary>
        LAYER,
    }

    /// <summary>
    /// The byte underlying type keeps values small; adding members past 255 would not compile.
    /// </summary>
    public enum SelectKind : byte
    {
        /// <summary>
        /// one item selection mode
        /// </summary>
        One,
        /// <summary>
        /// many items selection mode
        /// </summary>
        Many
    }
    /// <summary>
    /// Members start at 1 and the leading number in each name matches its value, so 0 is never a
    /// defined function.
    /// </summary>
    public enum FuncList : byte
    {
        _01_Регистрация_документов = 1,
        _02_Поиск_документов = 2,
        _03_Редактирование_РК = 3,
        _04_Удаление_РК = 4,
        _05_Пересылка_РК = 5,
        _06_Получение_отчетов = 6,
        _07_Переотметка_документов = 7,
        _08_Списание_документов_в_дело = 8,
        _09_Отметка_ознакомления = 9,
        _10_Отправка_по_email = 10,
        _11_Отметка_отправки = 11,
        _12_Опись_дел = 12,
        _13_Добавлять_файлы = 13,
        _14_Читать_файлы = 14,
        _15_Редактировать_файлы = 15,
        _16_Удалять_файлы = 16,
        _17_Просмотр_поручений = 17,
        _18_Отправка_сообщений_СЭВ = 18,
        _19_Редактирование_доп_реквизитов = 19,
        _20_Редактирование_рубрик = 20,
        _21_Редактирование_связок = 21,
        _22_Отправка_по_СДС = 22,
        // Functions of the card index that FuncAssociation links to card permissions.
        cKH_View,
        cKH_Print,
        cKH_Mail,
        cKH_Delete,
        cKH_Restore,
        cKH_Copy,
        cKH_Edit,
        cKH_EditUnit,
        cKH_EditFiles,
        cKH_GetLink,
        cKH_SendToArchive,
        cKH_LookForAll,
        cKH_MailLink,
        cKH_ViewCollective,
        cKH_RRoute,
        cKH_RShift,
        RegSign,
        Regventil,
        cChangeSecurityLevel,
        cChangeProperties,
        cChangeFilter,
    }

    /// <summary>
    /// Values are explicit and start at 0, unlike FuncList, so the same right has a different
    /// number here; the two enums must not be cast into each other.
    /// </summary>
    public enum CardPermission : byte
    {
        DELRC = 0,
        REGDOC = 1,
        EDITRC = 2,
        SEARCH = 3,
        REPORTS = 4,
        REMARKDOC = 5,
        BROWSEDOC = 6,
        BUNDLEDOC = 7,
        FORWARDRC = 8,
        E_MAIL = 9,
        W_DELO = 10,
        DEPOSIT = 11,
        ADDFILES = 12,
        READFILES = 13,
        UPDFILES = 14,
        DELFILES = 15,
        VIEWRESOL = 16,
        EDIT_REF_RUBRIC = 17,
        SEV = 18,
        EDIT_AR_RC_VALUE = 19,
        EDIT_REF_LINK = 20,
        // Card permissions that FuncAssociation links to functions.
        canSeeCard,
        canPrintRC,
        canSendEmail,
        canDelete,
        canRestore,
        canCopy,
        canEdit,
        canEditLinked,
        canEditFiles,
        canGetLink,
        canSendToArchive,
        canViewForAll,
        canSendByLinks,
        canSeeInCollectiveBlock,
        canViewRouteList,
        canChangeRubrics,
        canSignatureRegistration,
        canPrintRegisterCard,
        canChangeSecurityLevel,
        canEditProperties,
        canChangeFilter,
    }
    /// <summary>
    /// MSSQL is pinned to 1, so ORACLE is 2 and a zero value names no database.
    /// </summary>
    public enum DatabaseKind : byte
    {
        /// <summary>
        /// MS SQL Server
        /// </summary>
        MSSQL = 1,
        /// <summary>
        /// Oracle Database
        /// </summary>
        ORACLE
    }

    /// <summary>
    /// The order fixes the underlying values, Delivery 0, Link 1, Organiz 2; inserting a member
    /// shifts the ones after it.
    /// </summary>
    public enum ClassifToSelectKind
    {
        Delivery,
        Link,
        Organiz,
    }

    /// <summary>
    /// НеОпределен is 0, so a default RcType reads as undetermined rather than as a real card type.
    /// </summary>
    public enum RcType
    {
        НеОпределен,
        Входящий,
        Письмо,
        Исходящий,
    }
}
