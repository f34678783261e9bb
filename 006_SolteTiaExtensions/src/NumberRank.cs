/*
 * Declares a three-member enum whose members hold the values one, two and three.
 */
namespace SolteTia.Extensions
{
    public enum NumberRank
    {
        еденицы = 1,
        десятки = 2,
        сотни = 3,
    }
}
