/*
 * Wraps an EApi.CardIndex record as an Isn plus a name.
 */
using System;

namespace DeloProvider
{
    public sealed class EdCardIndex
        : EApiBase
    {
        internal EdCardIndex(EApi.CardIndex cardIndex)
        {
            // A null record or error code -100 skips the conversion and leaves Name null.
            if (cardIndex != null && !(cardIndex.ErrCode == -100)) {
                Isn = Convert.ToInt32(cardIndex.Isn);
                Name = Convert.ToString(cardIndex.Name);
            }
        }

        public string Name { get; }
    }
} // namespace
