/*
 * Two-valued int enum, first member zero, second explicitly one.
 */
namespace MELVILIA.AIS.EosDelo
{
    public enum DeloState : int
    {
        Открыто,
        Закрыто = 1
    }
}
