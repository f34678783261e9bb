/*
 * Holds connection state that concrete providers share: the active user's identifier and
 * connection label, a dictionary of provider-specific parameters, the available cards and a
 * one-shot flag for the success message. After logging in, derived classes check the login
 * parameter count, call SetConnectedAs, and then call ShowSuccessConnectionMessage. That message
 * appears only when AllowShowSuccessConnectionMessage was called beforehand.
 */
namespace DeloProvider
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public abstract class BaseProvider
	{
		public int IsnOfMainCabinetOfMainCardOfCurrentUser { get;  protected set; }

		public bool SortDocGroupsBySedWeight { get; set; }

		protected CardFullModel[] _AvailableCards;
		public CardFullModel[] AvailableCards => _AvailableCards;

		public string ActiveUserIsn { get; internal set; }
		public string ConnectedAs { get; internal set; }

		protected Dictionary<SpecificParamKind, string> _SpecificParams;
		public Dictionary<SpecificParamKind, string> SpecificParams => _SpecificParams;

		internal bool _AllowShowSuccessConnectionMessage;

		public AuthKindEnum AuthKind { get; internal set; }

		protected BaseProvider()
		{
			_SpecificParams = new Dictionary<SpecificParamKind, string>();
		}

		public void AllowShowSuccessConnectionMessage()
		{
			_AllowShowSuccessConnectionMessage = true;
		}

		protected void CheckLoginParamsCount(int expectedLen, string[] values)
		{
			// Throws when the array length differs from the expected count, for example 3 expected
			// and 2 supplied.
			if (values.Length != expectedLen)
				throw new Exception(string.Format("Ожидается {0} параметров, поступило {1}", expectedLen, values.Length));
		}

		protected void ShowSuccessConnectionMessage(string title, string login, string fio, string dep, string card, List<string> availableCardList)
		{
			if (_AllowShowSuccessConnectionMessage)
			{
				EdExtensions.EdMessa.ShowInfo("Сведения о пользователе:\r\n\r\n"
					+ $"Логин: {login}\r\n"
					+ $"ФИО: {fio}\r\n"
					+ $"Подразделение: {dep}\r\n"
					+ $"Главная картотека: {card}\r\n"
					+ "Картотеки с правом 'Отметка отправки документов':\r\n"
					+ "\t" + string.Join(";\r\n\t", availableCardList)
					+ ".", title);
				// Clearing the flag limits the message to once per
				// AllowShowSuccessConnectionMessage call, so later connects stay silent.
				_AllowShowSuccessConnectionMessage = false;
			}
		}

		protected void SetConnectedAs(object userIsn, string userFio, string login)
		{
			// The dynamic cast chooses the Convert.ToString overload from the identifier's runtime
			// type.
			ActiveUserIsn = Convert.ToString((dynamic)userIsn);
			ConnectedAs = $"Connected as: {userFio} [{login}]";
		}
	}
}
