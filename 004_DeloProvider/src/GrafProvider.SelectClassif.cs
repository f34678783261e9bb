/*
 * Lets the user pick one entry from a classifier chosen by the requested type T. Each supported
 * type has its own branch, which sends a fixed query through CoreHost for up to 1000 records whose
 * deleted flag is 0. The branch maps each returned item into a typed object and shows a modal
 * selector dialog. Flat classifiers use ClassifListSelectorDialog, while organizations and
 * document groups use ClassifTreeSelectorDialog. Pressing OK returns the selected item cast to T,
 * any other dialog result returns null, and an unhandled T throws.
 */
using System;
using System.Data.Odbc;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Net.Http;

namespace DeloProvider
{
  public sealed partial class GrafProvider: BaseProvider, IDeloProvider
  {
    /// <summary>
    /// Dispatch compares typeof(T) for exact equality, so a subclass of a listed type falls through
    /// to NotSupportedException. itemType is only passed to the tree dialogs and is ignored by the
    /// list branches.
    /// </summary>
    public async System.Threading.Tasks.Task<T> SelectClassifAsync<T>(ItemTypeKind? itemType = null) where T: class, IClassifList
    {
      // The typed arrays built in each branch are assigned to these interface-typed locals through
      // array covariance, so they can be handed to the shared dialog constructors.
      IClassifList[] cls;
      IClassifTree[] tree;

      if (typeof(T) == typeof(DpDelivery))
      {
        // first:1000 caps the page, so entries past the first 1000 never reach the dialog.
        var query = "{deliveryClsPg(first:1000 filter:{deleted:{equal:{value:0}}}){items{isnLclassif classifName}}}";
        var cont = new QueryContainer(query);

        var response = await CoreHost.ExecuteAsync(cont);
        // The array length follows the returned item count, so an empty result produces an empty
        // list in the dialog rather than an error here.
        var items = new DpDelivery[response.Obj.data.deliveryClsPg.items.Count];
        
        for (int i=0; i<items.Length; ++i)
        {
          var item = response.Obj.data.deliveryClsPg.items[i];

          int isn = Convert.ToInt32(item.isnLclassif);
          string name = Convert.ToString(item.classifName);

          items[i] = new DpDelivery(isn, name);
        }
        cls = items;

        var dialog = new ClassifListSelectorDialog(cls, "Name");
        // ShowDialog blocks until the user closes the window, and only an OK result produces a
        // value.
        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
          return (T)dialog.SelectedItem;

        return null;
      }

      if (typeof(T) == typeof(DpLink))
      {
        var query = "{linkClsPg(first:1000 filter:{deleted:{equal:{value:0}}}){items{isnLclassif classifName pareLinkCl{classifName isnLclassif}}}}";
        var cont = new QueryContainer(query);

        var response = await CoreHost.ExecuteAsync(cont);
        var items = new DpLink[response.Obj.data.linkClsPg.items.Count];

        for (int i = 0; i < items.Length; ++i)
        {
          var item = response.Obj.data.linkClsPg.items[i];

          int isn = Convert.ToInt32(item.isnLclassif);

          // The label joins the item's name with its paired classifier's name; for example, names
          // "A" and "B" display as "A - B".
          string label = string.Format("{0} - {1}", item.classifName, item.pareLinkCl.classifName);
          DpLink link = new DpLink(isn, label);

          // BackLink keeps the paired classifier's identifier and name as its own DpLink object,
          // so callers get both ends of the link.
          link.BackLink = new DpLink(item.pareLinkCl.isnLclassif, item.pareLinkCl.classifName);
          items[i] = link;
        }
        cls = items;

        var dialog = new ClassifListSelectorDialog(cls, "Name");
        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
          return (T)dialog.SelectedItem;

        return null;
      }

      if (typeof(T) == typeof(DpOrganiz))
      {
        // Besides the tree fields, this query fetches up to 1000 contacts per organization so that
        // an email address can be chosen below.
        var query = "{organizClsPg(first:1000,filter:{deleted:{equal:{value:0}}}){items{isnNode isNode isnHighNode due classifName inn zipcode contactsPg(first:1000){items{eMail}}}}}";
        var cont = new QueryContainer(query);

        var response = await CoreHost.ExecuteAsync(cont);
        var items = new DpOrganiz[response.Obj.data.organizClsPg.items.Count];

        for (int i=0; i<items.Length; ++i)
        {
          var item = response.Obj.data.organizClsPg.items[i];

          int isn = Convert.ToInt32(item.isnNode);
          int parentIsn = Convert.ToInt32(item.isnHighNode);
          bool isNode = Convert.ToBoolean(item.isNode);
          string due = CustomConverter.ToString(item.due);
          string name = CustomConverter.ToString(item.classifName);
          string unp = CustomConverter.ToString(item.inn);
          string pindex = CustomConverter.ToString(item.zipcode);
          
          var email = default(string);

          // The loop stops at the first non-empty eMail. For contacts ["", "a@x"], email becomes
          // "a@x". If every contact is empty, email keeps the last converted value, and with no
          // contacts it stays null.
          if (item.contactsPg.items.Count > 0)
          {
            foreach (var c in item.contactsPg.items)
            {
              email = CustomConverter.ToString(c.eMail);

              if (!string.IsNullOrEmpty(email))
                break;
            }
          }

          items[i] = new DpOrganiz(isn, parentIsn, isNode, due, name, unp, pindex, email);
          email = null;
        }
        tree = items;

        // Hierarchy comes from isnNode and isnHighNode, and the tree dialog builds it from those
        // values together with itemType.
        var dialog = new ClassifTreeSelectorDialog(tree, itemType);
        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
          return (T)dialog.SelectedItem;

        return null;
      }

      if (typeof(T) == typeof(DpSecurity))
      {
        var query = "{securityClsPg(first:1000 filter:{deleted:{equal:{value:0}}}){items{securlevel grifName}}}";
        var cont = new QueryContainer(query);

        var response = await CoreHost.ExecuteAsync(cont);
        var items = new DpSecurity[response.Obj.data.securityClsPg.items.Count];

        for (int i = 0; i < items.Length; ++i)
        {
          var item = response.Obj.data.securityClsPg.items[i];

          // For this classifier the security level itself serves as the item's identifier.
          int isn = Convert.ToInt32(item.securlevel);
          string name = Convert.ToString(item.grifName);

          items[i] = new DpSecurity(isn, name);
        }
        cls = items;

        var dialog = new ClassifListSelectorDialog(cls, "Name");
        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
          return (T)dialog.SelectedItem;

        return null;
      }

      if (typeof(T) == typeof(DpDocGroup))
      {
        var query = "{docgroupClsPg(first:1000,filter:{deleted:{equal:{value:0}}}){items{isnNode isNode isnHighNode due classifName}}}";
        var cont = new QueryContainer(query);

        var response = await CoreHost.ExecuteAsync(cont);
        var items = new DpDocGroup[response.Obj.data.docgroupClsPg.items.Count];

        for (int i = 0; i < items.Length; ++i)
        {
          var item = response.Obj.data.docgroupClsPg.items[i];

          int isn = Convert.ToInt32(item.isnNode);
          int parentIsn = Convert.ToInt32(item.isnHighNode);
          bool isNode = Convert.ToBoolean(item.isNode);
          string due = CustomConverter.ToString(item.due);
          string name = CustomConverter.ToString(item.classifName);

          items[i] = new DpDocGroup(isn, parentIsn, isNode, due, name);
        }
        tree = items;

        // Document groups go through the same tree dialog as organizations, but without contact
        // data.
        var dialog = new ClassifTreeSelectorDialog(tree, itemType);
        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
          return (T)dialog.SelectedItem;

        return null;
      }

      // Reached only when T matches none of the five handled classifier types.
      throw new NotSupportedException();
    }
  }
}
