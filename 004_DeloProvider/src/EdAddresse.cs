/*
 * Turns a loosely typed EApi.Addr record into an addressee with an int Isn, an optional send date
 * and a kind string.
 */
using System;

namespace DeloProvider
{
    public sealed class EdAddresse
        : EApiBase
    {
        internal EdAddresse(EApi.Addr source)
        {
            Isn = Convert.ToInt32(source.Isn);
            DateTime sendDate;
            // A missing or unparsable date leaves SendDate null instead of throwing.
            if (DateTime.TryParse(Convert.ToString(source.SendDate), out sendDate)) {
                SendDate = sendDate;
            }
            KindAddr = Convert.ToString(source.KindAddr);
        }

        public DateTime? SendDate { get; }

        public string KindAddr { get; }
    }
} // namespace
