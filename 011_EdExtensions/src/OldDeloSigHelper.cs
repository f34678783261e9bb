using System;
using System.IO;

namespace EdExtensions
{
    // Методы, позволяющие работать с электронной подписью, сформированной в старом Дело.
    public static class OldDeloSigHelper
    {
        /// <summary>
        /// Получает содержимое ЭП в формате base64.
        /// Удаляет заголовки, если файл подписи имеет формат pkcs7.
        /// </summary>
        public static string GetSigInBase64(string sigFilePath)
        {
            // Reads text with the default encoding; binary signatures are read again as bytes
            // below.
            var sig = File.ReadAllText(sigFilePath);

            var sigCP866 = sig;

            // Either marker alone is enough to treat the file as PKCS7 text.
            if (sig.ContainsIgnoreCase("BEGIN PKCS7 SIGNED") || sig.ContainsIgnoreCase("END PKCS7 SIGNED"))
            {
                sigCP866 = Exts_String.RemovePkcs7Headers(sigCP866);
                sigCP866 = Exts_String.RemoveReturns(sigCP866);

                return sigCP866; // pkcs7 всегда идёт в base64.
            }

            // Line breaks must go before the base64 check, because the regex rejects newlines
            // inside the text.
            sigCP866 = Exts_String.RemoveReturns(sigCP866);

            var res = sigCP866;

            // Text that fails the check is taken as binary, and the raw file bytes are encoded
            // instead.
            if (sigCP866.IsBase64String() == false)
            {
                // Если подпись в бинарном формате - конвертируем в base64.
                res = Convert.ToBase64String(File.ReadAllBytes(sigFilePath));

                if (sig.ContainsIgnoreCase("BEGIN PKCS7 SIGNED") || sig.ContainsIgnoreCase("END PKCS7 SIGNED"))
                {
                    res = Exts_String.RemovePkcs7Headers(res);
                    res = Exts_String.RemoveReturns(res);
                }
            }

            return res;
        }
    }
}
