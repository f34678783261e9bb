using System;
using System.IO;
using System.Threading.Tasks;
using System.Net.Http;

namespace DeloProvider;

public sealed partial class GrafProvider : BaseProvider, IDeloProvider {
  public void ViewRc(int isn)
  {
  }

  public bool IsDeloInstalled()
  {
    return true;
  }

  public string GetRcArValue(int rcIsn, string arName)
  {
    // Stays empty if the lambda never assigns a value.
    string result = string.Empty;
    // Runs the async call on a thread-pool thread and blocks until it ends, so the continuation
    // does not need the caller's synchronization context. Failures surface wrapped in an
    // AggregateException.
    Task.Run(async () => result = await GetRcArValueAsync(rcIsn, arName)).Wait();

    return result;
  }

  /// <summary>
  /// Возвращает значение реквизита
  /// </summary>
  /// <param name="rcIsn">Уникальный идентификатор регистрационной карточки</param>
  /// <param name="arName">Имя реквизита</param>
  /// <returns>Значение реквизита</returns>
  /// <exception cref="OperationCanceledException">Базовое исключение, которое возникает в операциях, отмененных по сигналу токена</exception>
  /// <exception cref="ArgumentException">Обнаружен недопустимый путь (например, он ссылается на несопоставленный диск).</exception>
  /// <exception cref="ArgumentNullException">Параметр "path" имеет значение null.</exception>
  /// <exception cref="FileNotFoundException">Не найден файл, лежащий в основе объекта FileStream (сюда входит исключение FileNotFoundException).</exception>
  /// <exception cref="IOException">Произошла ошибка ввода-вывода, например, указанный файловый поток закрыт.</exception>
  public async Task<string> GetRcArValueAsync(int rcIsn, string arName)
  {
    // Doubled braces in the interpolated strings produce literal braces in the query text. For
    // example, rcIsn 42 and arName "NUM_IN_KEEP" give {getDocRc(isnDoc: 42){arRcValue{numInKeep}}}.
    return await ExecuteScalarAsync<string>("{" +
                                                $"getDocRc(isnDoc: {rcIsn}){{" +
                                                  $"arRcValue{{{arName.ToCamelCase('_')}}}" +
                                                "}" +
                                              "}");
  }

  #region Встроенные функции

  /// <summary>
  /// Выбран ли признак отправки копии с прямой связью для группы регистрации
  /// </summary>
  /// <param name="dgIsn">Уникальный идентификатор группы регистрации</param>
  /// <returns>Выбран ли признак отправки копии с прямой связью для группы регистрации</returns>
  /// <exception cref="OperationCanceledException">Базовое исключение, которое возникает в операциях, отмененных по сигналу токена</exception>
  /// <exception cref="ArgumentException">Обнаружен недопустимый путь (например, он ссылается на несопоставленный диск).</exception>
  /// <exception cref="ArgumentNullException">Параметр "path" имеет значение null.</exception>
  /// <exception cref="FileNotFoundException">Не найден файл, лежащий в основе объекта FileStream (сюда входит исключение FileNotFoundException).</exception>
  /// <exception cref="IOException">Произошла ошибка ввода-вывода, например, указанный файловый поток закрыт.</exception>
  public async Task<bool> IsForwardGroupSelectedForDocGroup(int dgIsn)
  {
    // The filter combines two conditions: the registration group equals dgIsn and the default
    // identifier equals ISN_CARD_REG_FORWARD_W.
    string query = "{" +
                     "docDefaultValuesPg(first:1000 filter:{" +
                       "and:[" +
                         $"{{isnDocgroup:{{equal:{{value:{dgIsn}}}}}}}" +
                         "{defaultId:{equal:{value:\"ISN_CARD_REG_FORWARD_W\"}}}" +
                       "]" +
                     "}){" +
                       "items{" +
                         "value" +
                       "}" +
                     "}" +
                   "}";

    // The answer is read as one scalar string taken from the returned items.
    string value = await ExecuteScalarAsync<string>(query);

    // Only the exact text "1" counts as selected. Null, an empty string or any other value gives
    // false.
    return value == "1";
  }

  #endregion // Встроенные функции
}
