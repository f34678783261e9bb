using System;

namespace DeloProvider
{
	/// <summary>
	/// Работа с СЭД "ЕОС"
	/// </summary>
	public static partial class EosLogic
	{
	}

	/// <summary>Карточки документов ЕОС</summary>
	public sealed class EdRubric : EApiBase
	{
		/// <summary>
		/// Instances are created only inside this assembly; the isn key is handed to EApiBase, and
		/// all properties stay settable only internally, so outside callers read the card as
		/// delivered.
		/// </summary>
		internal EdRubric(int isn) : base(isn) { }

		/// <summary>Индекс номенклатруного дела</summary>
		public string Index { get; internal set; }

		/// <summary>Название номенклатурного дела</summary>
		public string Name { get; internal set; }

		/// <summary>Признак конечного дела</summary>
		public bool IsNode { get; internal set; }

		/// <summary>Родительское номенклатурное дело</summary>
		public EdRubric Parent { get; internal set; }
	}

	/// <summary>Карточки категорий прав доступа</summary>
	public sealed class EdSecurity : EApiBase
	{
		internal EdSecurity(int isn) : base(isn) { }

		/// <summary>Название категории прав доступа</summary>
		public string Name { get; internal set; }

		/// <summary>Дополнительное описание</summary>
		public string Note { get; internal set; }
	}

	/// <summary>Карточки видов подписей ЭП</summary>
	public sealed class EdSignKind : EApiBase
	{
		internal EdSignKind(int isn) : base(isn) { }

		/// <summary>Название вида подписи</summary>
		public string Name { get; internal set; }

		/// <summary>Наименование ЭП на бумажном носителе</summary>
		public string SignText { get; internal set; }
	}

	/// <summary>Связь карточек документов</summary>
	public sealed class EdLink : EApiBase
	{
		internal EdLink(int isn) : base(isn) { }
	}


	/// <summary>
	/// Pairs an optional order number with a free-form number string; either may be null, since
	/// nothing here checks them.
	/// </summary>
	public sealed class ReservedNum
	{
		public int? aOrderNum;
		public string aFreeNum;

		public ReservedNum(int? orderNum, string freeNum)
		{
			aOrderNum = orderNum;
			aFreeNum = freeNum;
		}
	}

	/// <summary>
	/// Модель представления номенклатрного дела
	/// </summary>
	public sealed class RubricViewModel
	{
		/// <summary>
		/// IsnParent is a plain int rather than a reference, so the tree is rebuilt by matching it
		/// against Isn of other items.
		/// </summary>
		public int Isn { get; internal set; }
		public int IsnParent { get; internal set; }
		public string Due { get; internal set; }
		public bool IsLeaf { get; internal set; }
		public string Name { get; internal set; }
		public int Weight { get; internal set; }
		public string Code { get; internal set; }
		/// <summary>
		/// Returns only Name, so tree items display by name; a null Name gives a null string.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
