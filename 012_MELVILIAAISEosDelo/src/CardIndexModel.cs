/*
 * Values are set once by the constructor and exposed only through getters, so an instance never
 * changes after creation.
 */
namespace MELVILIA.AIS.EosDelo
{
    /// <summary>
    /// Картотека пользователя СЭД.
    /// </summary>
    public sealed class CardIndexModel
    {
        public CardIndexModel(string dCode, int isn, string name)
        {
            DCode = dCode;
            Isn = isn;
            Name = name;
        }

        public string DCode { get; }

        public int Isn { get; }

        public string Name { get; }
    }
}
