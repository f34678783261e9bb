/*
 * Fetches departments and open nomenclature entries with two queries run one after the other on
 * CoreHost, and turns each dynamic response item into a model. It then attaches the nomenclatures
 * to departments by matching DUE values, and shows a modal selector over the departments. The
 * method returns the chosen nomenclature when the dialog ends with OK, and null otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DeloProvider
{
    public sealed partial class GrafProvider : BaseProvider, IDeloProvider
    {
        public async Task<NomenclModel> SelectNomenclAsync()
        {
            #region Departments
            // Keeps only items whose isNode is 0 and whose isnHighNode is not null, sorted by
            // weight. The query asks for at most 1000 items, so anything beyond that is never
            // loaded.
            string query = "{departmentsPg(first:1000,filter:{and:[" +
                "   {isNode:{equal:{value:0}}}" +
                "   {isnHighNode:{notEqual:{value:null}}}" +
                "]}" +
                "orderby:{weight:Asc}" +
                "){items" +
                "{classifName,isnNode,isnHighNode,deleted,due" +
                "}}}";

            QueryContainer qc = new QueryContainer(query);
            QueryExecutionResponse response = await CoreHost.ExecuteAsync(qc);

            // The array is sized from the response's item count, so the index loop below fills
            // every slot.
            DepartmentModelSS[] deps = new DepartmentModelSS[response.Obj.data.departmentsPg.items.Count];

            for (int i = 0; i < response.Obj.data.departmentsPg.items.Count; i++)
            {
                dynamic item = response.Obj.data.departmentsPg.items[i];
                int isn_node = Convert.ToInt32(item.isnNode);
                string classif_name = Convert.ToString(item.classifName);
                int isn_high_node = Convert.ToInt32(item.isnHighNode);
                string due = Convert.ToString(item.due);
                bool deleted = Convert.ToBoolean(item.deleted);
                deps[i] = new DepartmentModelSS(classif_name, isn_node, isn_high_node, due, deleted);
            }

            foreach (DepartmentModelSS dp in deps)
            {
                // HasChild is checked only against the departments loaded here. For example, if
                // one department has ISN_NODE 5 and another has ISN_HIGH_NODE 5, the first one
                // gets HasChild true.
                dp.HasChild = deps.Any(x => x.ISN_HIGH_NODE == dp.ISN_NODE);
            }

            #endregion
            #region Nomenclatures
            query = "{nomenklClsPg(first:1000" +
                "filter:{closed:{equal:{value:0}}}" +
                "orderby: { due: Asc}){items" +
                "{endYear,eDocument,isnLclassif,classifName,yearNumber,due,nomNumber,security" +
                "}}}";

            qc = new QueryContainer(query);
            response = await CoreHost.ExecuteAsync(qc);

            NomenclModel[] noms = new NomenclModel[response.Obj.data.nomenklClsPg.items.Count];

            for (int i = 0; i < response.Obj.data.nomenklClsPg.items.Count; i++)
            {
                dynamic s = response.Obj.data.nomenklClsPg.items[i];

                // The null check keeps a missing endYear as null, so it is not turned into a
                // number.
                int? end_year = null;
                if (s.endYear != null)
                {
                    end_year = Convert.ToInt32(s.endYear);
                }

                int e_document = Convert.ToInt32(s.eDocument);
                int isn = Convert.ToInt32(s.isnLclassif);
                string name = Convert.ToString(s.classifName);
                int year = Convert.ToInt32(s.yearNumber);
                string due = Convert.ToString(s.due);
                string nomNum = Convert.ToString(s.nomNumber);
                string secur = Convert.ToString(s.security);

                noms[i] = new NomenclModel(isn, name, year, end_year, due, nomNum, secur, e_document);
            }
            #endregion
            #region Mapping
            //раскидывает номенклатуры по отделам (их ставит в отдел по due)
            foreach (DepartmentModelSS dep in deps)
            {
                // A nomenclature whose DUE matches no loaded department is left out of the tree.
                dep.NomenclList.AddRange(noms.Where(x => x.DUE == dep.DUE));
            }
            #endregion
            // The using block disposes the dialog once the result has been read.
            using (NomenklSelectorDialog w = new NomenklSelectorDialog(deps))
            {
                if (w.ShowDialog() == DialogResult.OK)
                    return w.SelectedNomenclature;
                return null;
            }
        }
    }
}
