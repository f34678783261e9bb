using EdExtensions;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DeloProvider
{
    /// <summary>
    /// The main entry point for login, card lookup, attribute editing, catalogs and file transfer.
    /// </summary>
    public interface IDeloProvider
    {
        /// <summary>
        /// Хранит специфические для конкретной версии СЭД параметры
        /// </summary>
        Dictionary<SpecificParamKind, string> SpecificParams { get; }

        /// <summary>
        /// Authentication kind in use for this provider.
        /// </summary>
        AuthKindEnum AuthKind { get; }

        ///<summary>
        ///<para>Do sort with or without using fixed dg-s sorting array, specified by me,</para>
        ///<para>or just by taking sed.Weight values. In fact, sed.Weight property was added to be used for this very purpose.</para>
        ///</summary>
        bool SortDocGroupsBySedWeight { get; set; }
        /// <summary>     
        /// This version of login DOESN'T use standard login operator
        /// and instead peforms a seri of actions, that do login.
        /// </summary>      
        /// <param name="values"> Sometimes values can be of count 6 (for Graf cred-s), sometimes -- 7 (for EAPI cred-s).</param>
        Task LoginAsync(params string[] values);
        /// <summary>
        /// Closes the session opened by LoginAsync.
        /// </summary>
        Task DisconnectAsync();
        string ConnectedAs { get; }
        /// <summary>
        /// isn of the active user
        /// </summary>
        string ActiveUserIsn { get; }
        /// <summary>
        /// Cards the connected user can work with.
        /// </summary>
        CardFullModel[] AvailableCards { get; }
        RegDialogResult ShowRegistrationDialog();
        /// <summary>
        /// This method has been added to check result of EdPreRcTransferForm's registration in Delo.
        /// </summary>
        bool IsRcExists(int isn);



        /// <summary>
        /// Asynchronous counterpart of IsRcExists.
        /// </summary>
        Task<bool> IsRcExistsAsync(int isn);
        /// <summary>
        /// Method returns RcKind for isn that is "ref_num"-isn
        /// </summary>
        /// <param name="isn">If the method is using in subtree expanding event then isn is _prTreeObjInfo.Isn.</param>
        Task<RcType> GetRcTypeAsync(object isn);
        /// <summary>
        /// Sets a single additional attribute of a card, identified by its API name, to the given
        /// string value.
        /// </summary>
        Task EditArAsync(int rcIsn, string arApiName, string arValue);
        /// <summary>
        /// Isn машинописной книги текущего пользователя в главной карточке.
        /// </summary>
        int IsnOfMainCabinetOfMainCardOfCurrentUser { get; }
        /// <summary>
        /// Is doc group with passed dgIsn required the address "Кому". We need this for ribbon methods
        /// available for forward, file close, etc.
        /// </summary>
        Task<bool> IsnDocGroupRequiredWhomAsync(int dgIsn);


        /// <summary>
        /// Runs a raw query and casts its single result to T; the caller chooses T to match the
        /// query's result type.
        /// </summary>
        Task<T> ExecuteScalarAsync<T>(string query);
        Task<bool> IsDocGroupContainsArAsync(string dgDue, string apiName);
        Task<EdDocGroupModel> GetDocGroupAsync(string due);
        /// <summary>
        /// Signature content is loaded only when fillSigContent is true; by default it is skipped.
        /// </summary>
        Task<RcFileInfo[]> GetFileListAsync(int rcIsn, bool fillSigContent = false);
        /// <summary>
        /// Returns a string path result for the file saved into targetFolder.
        /// </summary>
        Task<string> DownloadFileAsync(int rcIsn, int fileIsn, string targetFolder);
        /// <summary>
        /// Description is optional and defaults to null; the returned int identifies the uploaded
        /// file.
        /// </summary>
        Task<int> UploadFileAsync(int rcIsn, string pathToFile, string description = null);
        Task<NomenclModel> SelectNomenclAsync();
        /// <summary>
        /// Links two cards using the link kind given by linkIsn.
        /// </summary>
        Task AddRefLinkAsync(int mainRcIsn, int linkedRcIsn, int linkIsn);
        Task<AddrModel> GetRefSendByIsnAsync(int isnRefSend);
        /// <summary>
        /// Вход параметр, isn РК, в которой ищем связки.
        /// </summary>
        /// <param name="rcIsn"></param>
        /// <returns></returns>
        Task<DpRefLink[]> GetRefLinksAsync(int rcIsn);
        Task<DpCoverDoc[]> GetCoverDocsAsync(int rcIsn);
        Task<DpJournal[]> GetJournalsAsync(int rcIsn);
        Task<DpRubric[]> GetRubricsAsync(int rcIsn);
        /// <summary>
        /// Additional properties are loaded only when fillAddProps is true.
        /// </summary>
        Task<DpFlatRc> GetFlatRcAsync(int rcIsn, bool fillAddProps = false);
        Task<AddrModel[]> GetRcAddrsAsync(int rcIsn);
        Task<RcAddr[]> GetRcAddrsExtendedAsync(int rcIsn);
        Task<DpAuthor[]> GetRcAuthorsAsync(int rcIsn);
        Task<DpCorresp[]> GetRcCorrespsAsync(int rcIsn);
        Task<CitizenViewModel[]> SearchCitizensAsync(string classifNameSearch);
        /// <summary>
        /// T must be a class implementing IClassifList; a null itemType leaves the node type
        /// unrestricted.
        /// </summary>
        Task<T> SelectClassifAsync<T>(ItemTypeKind? itemType = null) where T : class, IClassifList;



        /// <summary>
        /// Enables the message shown after a successful connection.
        /// </summary>
        void AllowShowSuccessConnectionMessage();
        void ViewRc(int isn);
        bool IsDeloInstalled();
        string GetRcArValue(int rcIsn, string arName);
        Task<string> GetRcArValueAsync(int rcIsn, string arName);
        /// <summary>
        /// Checks, for the given document group, whether a forwarding group is selected.
        /// </summary>
        Task<bool> IsForwardGroupSelectedForDocGroup(int dgIsn);
    }

    public enum JournalKind
    {
        /// <summary>
        /// Explicit 1 makes the members 1 to 4, so 0 is not a journal kind.
        /// </summary>
        кандидат_для_передачи_документа = 1, /* отметка о готовности к передаче */
        запись_о_передаче_документа, /* отметка об отправке   */
        запись_о_списании_документа_в_дело, /* отметка об исполнении */
        запись_об_уничтожении_документа /* отметка об уничтожении */
    }

    public enum SpecificParamKind
    {
        /// <summary>
        /// Key into SpecificParams; values are stored as strings.
        /// </summary>
        DatabaseType,
    }

    public enum LoginKind : byte
    {
        /// <summary>
        /// Will be used for Classic authentication (or by default).
        /// </summary>
        Classic,
        /// <summary>
        /// Domain is 1; Classic, at 0, is the default.
        /// </summary>
        Domain
    }
}
