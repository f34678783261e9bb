/*
 * Copies rubrics from a dynamic source card into the result's rubric list, rebuilding each one
 * together with its chain of parents. FillRubrics walks the source rubrics and passes each to
 * GetRubricWithHierarchy.
 */
using EApi;
using EdExtensions;
using System;
using System.Linq;
using System.Windows.Forms;

namespace DeloProvider
{
    public static partial class EosLogic
    {
        private static void FillRubrics(ref EdRcOut result, dynamic sourceRc)
        {
            // The outer catch covers failures while reading or enumerating sourceRc.Rubric itself.
            try
            {
                foreach (EApi.Rubric sourceRubric in sourceRc.Rubric)
                {
                    // A rubric that fails to convert is logged and skipped, and the rest are still
                    // added.
                    try
                    {
                        var newRubric = GetRubricWithHierarchy(sourceRubric);
                        result._Rubrics.Add(newRubric);
                    }
                    catch (System.Exception ex)
                    {
                        Logger.WriteMessage("Rubric: " + ex.Message, "FillRubrics");
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger.WriteMessage("Rubrics: " + ex.Message, "FillRubrics");
            }
        }

        private static EdRubric GetRubricWithHierarchy(dynamic rubric)
        {
            EdRubric ret = new EdRubric(Convert.ToInt32(rubric.Isn))
            {
                Index = Convert.ToString(rubric.Index),
                Name = Convert.ToString(rubric.Name),
                IsNode = Convert.ToBoolean(rubric.IsNode)
            };
            // Recursion climbs the parents until it reaches a null parent or a parent whose Isn is
            // zero. Every ancestor is built as a new EdRubric, so two children with the same
            // parent each get their own copy of it.
            if (rubric.Parent != null && rubric.Parent.Isn != 0)
            {
                ret.Parent = GetRubricWithHierarchy(rubric.Parent);
            }
            return ret;
        }
    }
}
