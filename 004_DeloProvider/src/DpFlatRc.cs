using System;
using EdExtensions;
using System.Collections.Generic;

namespace DeloProvider
{
    /// <summary>
    /// Карточка документа
    /// </summary>
    public sealed class DpFlatRc : BaseDeloRecord
    {
        /// <summary>
        /// objKind is cast straight to RcType without a range check, so an unknown number gives an
        /// enum value with no name.
        /// </summary>
        internal DpFlatRc(int isn, int objKind) : base(isn)
        {
            Kind = (RcType)objKind;
            // AddProps always starts empty, never null, so callers can add extra properties
            // without a null check.
            AddProps = new Dictionary<string, object>();
        }

        /// <summary>
        /// DUE картотеки регистрации
        /// </summary>
        public string CardRegDue { get; internal set; }

        /// <summary>
        /// Тип
        /// </summary>
        public RcType Kind { get; internal set; }

        /// <summary>
        /// Номер
        /// </summary>
        public string RegNumber { get; internal set; }

        /// <summary>
        /// Дата
        /// </summary>
        public DateTime RegDate { get; internal set; }

        /// <summary>
        /// Дата плана
        /// </summary>
        public DateTime? PlanDate { get; internal set; }

        /// <summary>
        /// Краткое содержание
        /// </summary>
        public string Contents { get; internal set; }

        /// <summary>
        /// Коллективное письмо
        /// </summary>
        public bool IsCollective { get; internal set; }

        /// <summary>
        /// Анонимное письмо
        /// </summary>
        public bool IsAnonim { get; internal set; }

        /// <summary>
        /// Доп. свойства
        /// </summary>
        public Dictionary<string, dynamic> AddProps { get; internal set; }
    }
}
