using System;

namespace DeloProvider
{
    public sealed class Addr_Wr : EApiBase
    {
        internal Addr_Wr(Int32 isn) : base(isn) { }
        public Int32 IsnContact { get; internal set; }
        public DateTime? SendDate { get; internal set; }
        public String SendPerson { get; internal set; }
        public Delivery_Wr Delivery { get; internal set; }
        public String Note { get; internal set; }
        public String RegNum { get; internal set; }
        public DateTime? RegDate { get; internal set; }
    }

    public sealed class Author_Wr : EApiBase
    {
        internal Author_Wr(Int32 isn) : base(isn) { }
        public string Email { get; internal set; }
        public string PIN { get; internal set; }
        public string Region { get; internal set; }
        public string PostIndex { get; internal set; }
        public string City { get; internal set; }
        public string Address { get; internal set; }

        private String _SignerFIO;
        /// <summary>
        /// Setting the full name also fills SignerFaml with the first space-separated word and
        /// SignerName with the second. "A  B C" gives A and B, because repeated spaces are skipped
        /// and words after the second are ignored. A null or blank value leaves both earlier values
        /// as they were.
        /// </summary>
        public String SignerFIO
        {
            get
            {
                return _SignerFIO;
            }
            internal set
            {
                _SignerFIO = value;
                String[] words = (_SignerFIO ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0)
                    this.SignerFaml = words[0];
                if (words.Length > 1)
                    this.SignerName = words[1];
            }
        }
        public String SignerFaml { get; internal set; }
        public String SignerName { get; internal set; }
    }

    public sealed class Corresp_Wr : EApiBase
    {
        internal Corresp_Wr(Int32 isn) : base(isn) { }
        public Organiz_Wr Organiz { get; internal set; }

        private String _SignerFIO;
        /// <summary>
        /// Same splitting as Author_Wr.SignerFIO: the first word goes to SignerFaml and the second
        /// to SignerName, and a null or blank value leaves both unchanged.
        /// </summary>
        public String SignerFIO
        {
            get => _SignerFIO;
            internal set
            {
                _SignerFIO = value;
                String[] words = (_SignerFIO ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0)
                    this.SignerFaml = words[0];
                if (words.Length > 1)
                    this.SignerName = words[1];
            }
        }
        public String SignerFaml { get; internal set; }
        public String SignerName { get; internal set; }
    }

    public sealed class Delivery_Wr : EApiBase
    {
        internal Delivery_Wr(Int32 isn) : base(isn) { }
        /// <summary>
        /// Наименование.
        /// </summary>
        public String Caption { get; internal set; }
    }

    /// <summary>
    /// Every field is typed object, so it can hold null or whatever type the source field has.
    /// RcGetter.GetEditable_Wr leaves aDueCard, aIsnCab, aDuePersonWho, aDuePersonSign,
    /// aDuePersonExe and aNothardcopy null.
    /// </summary>
    public sealed class EditableRc_Wr
    {
        public Object aIsn { get; set; }
        public Object aDueCard { get; set; }
        public Object aIsnCab { get; set; }
        public Object aFreeNum { get; set; }
        public Object aDocDate { get; set; }
        public Object aSecurlevel { get; set; }
        public Object aConsists { get; set; }
        public Object aSpecimen { get; set; }
        public Object aPlanDate { get; set; }
        public Object aFactDate { get; set; }
        public Object aControlState { get; set; }
        public Object aAnnotat { get; set; }
        public Object aNote { get; set; }
        public Object aDuePersonWho { get; set; }
        public Object aIsnDelivery { get; set; }
        public Object aIsCollective { get; set; }
        public Object aIsAnonim { get; set; }
        public Object aDuePersonSign { get; set; }
        public Object aDuePersonExe { get; set; }
        public Object aNothardcopy { get; set; }
        public Object aCito { get; set; }
        public Object aOrderNum { get; set; }
        public Object aEDocument { get; set; }
        public Object aTelNum { get; set; }
        public Object aAccessMode { get; set; }
    }

    public sealed class Organiz_Wr : EApiBase
    {
        internal Organiz_Wr(Int32 isn) : base(isn) { }
        public string Caption { get; internal set; }
        public string UNP { get; internal set; }
        public string PostIndex { get; internal set; }
        public string Email { get; internal set; }
        public string Phone { get; internal set; }
    }


    public sealed class RcIn_Wr : EApiBase
    {
        /// <summary>
        /// Corresps and Addresses start as empty arrays, so they can be enumerated without a null
        /// check. Authors is not set here and stays null until assigned. RegDate is not nullable,
        /// so it reads DateTime.MinValue until it is set.
        /// </summary>
        internal RcIn_Wr(Int32 isn) : base(isn)
        {
            Corresps = new Corresp_Wr[0];
            Addresses = new Addr_Wr[0];
        }

        /// <summary>
        /// Регистрационный номер - номер документа на бланке, который отправил корреспондент.
        /// Внутр. документы может и не быть. 
        /// Если мы его вводим, то это будет локальный рег.номер (Номер документа).
        /// </summary>
        public String RegNumber { get; internal set; }
        /// <summary>
        /// Регистрационная дата - дата документа на бланке, который отправил корреспондент.
        /// Внутр. документы может и не быть.
        /// Если мы ее вводим, то это будет локальная рег.дата (Дата док-та).
        /// </summary>
        public DateTime RegDate { get; internal set; }
        /// <summary>
        /// Плановая дата контроля исполнения.
        /// </summary>
        public DateTime? PlanDate { get; internal set; }
        /// <summary>
        /// Краткое содержание.
        /// </summary>
        public String Contents { get; internal set; }
        /// <summary>
        /// Массив адресатов, выбранных на данный момент. 
        /// Окончательно должно позаботиться WebAPI. 
        /// Добавить не может больше указанного в настройках.
        /// </summary>
        public Corresp_Wr[] Corresps { get; internal set; }
        /// <summary>
        /// Массив адресов, выбранных на данный момент. 
        /// Окончательно должно позаботиться WebAPI. 
        /// Добавить не может больше указанного в настройках.
        /// </summary>
        public Addr_Wr[] Addresses { get; internal set; }
        /// <summary>
        /// Массив авторов, выбранных на данный момент. 
        /// Окончательно должно позаботиться WebAPI. 
        /// Добавить не может больше указанного в настройках.
        /// </summary>
        public Author_Wr[] Authors { get; internal set; }
    }
}
