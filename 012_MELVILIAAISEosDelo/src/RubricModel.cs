/*
 * An immutable pair of a classifier rubric's code and its deleted flag, both set once by the
 * constructor.
 */
namespace MELVILIA.AIS.EosDelo
{
    /// <summary>
    /// Рубрика классификатора (RUBRIC_CL).
    /// </summary>
    public sealed class RubricModel
    {
        public RubricModel(string code, bool deleted)
        {
            Code = code;
            Deleted = deleted;
        }

        public string Code { get; }

        public bool Deleted { get; }
    }
}
