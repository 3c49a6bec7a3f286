/*
 * Edits a UserListParameter. A read-only text box shows the chosen users, and a button opens a
 * selection form over the parameter's auxiliary list. The chosen ids live in value, which
 * SetParameter sets and which changes only when the form is confirmed. GetParameter packs value,
 * the shown text and the same auxiliary list into a new parameter.
 */
using System.Linq;
using System.Windows.Forms;
using Cyronex.Utils.DbUtils;
using MXreport.Types.CustomReportParameter;
using MXreport.UI.ValueEditors;

namespace Cyronex.ReportBuilder.UI
{
  /// <summary>
  /// Picks users from the parameter's auxiliary list, loaded over the connection string on first use;
  /// Value holds the chosen ids ("101,102"), empty for all users.
  /// </summary>
  public class UserListControl : UIParameter
  {
    private readonly string connectionString;
    private readonly TextBox users = new TextBox { ReadOnly = true, Width = 250 };
    private readonly Button pick = new Button { Text = "...", Width = 30 };
    private readonly Label caption;
    private UserListParameter parameter;
    private string value;

    public UserListControl(string connectionString)
    {
      this.connectionString = connectionString;
      pick.Click += (s, e) => PickUsers();
      caption = EditorLayout.AddRow(this, users, pick);
    }

    public override void SetParameter(Parameter p)
    {
      parameter = (UserListParameter)p;
      caption.Text = p.Caption;
      value = parameter.Value;
      users.Text = parameter.DisplayValue;
      // Without an auxiliary list there is nothing to pick from, so the button stays off and
      // PickUsers cannot run.
      pick.Enabled = parameter.AuxiliaryList != null;
    }

    private void PickUsers()
    {
      var list = parameter.AuxiliaryList;
      // The list's SQL is read into Table only when Lock returns true. Unlock runs in finally, so
      // a failed read still releases the list.
      if (list.Lock())
      {
        try
        {
          using (var reader = new DbSettingsReader(list.Sql, connectionString, "settings"))
            list.Table = reader.Settings;
        }
        finally
        {
          list.Unlock();
        }
      }
      // If the list still has no table, the choice stays as it was.
      if (list.Table == null)
        return;

      using (var form = new ReferenceSelectionForm())
      {
        // Preselects the current ids, so "101,102" becomes 101 and 102; an empty value preselects
        // nothing.
        form.SetTable(list.Table, string.IsNullOrEmpty(value) ? null : value.Split(',').Select(long.Parse).ToArray());
        if (form.ShowDialog(this) != DialogResult.OK)
          return;
        long[] ids = form.GetSelectedIds().ToArray();
        value = string.Join(",", ids);
        // No selection means all users: value becomes "" and the box shows the all-users text.
        // Cancel returned earlier and left both unchanged.
        users.Text = ids.Length == 0 ? ParameterFactory.Constants.UserList.ValueAllUsers : list.GetDisplayText(ids).Trim();
      }
    }

    public override Parameter GetParameter() =>
      EditorLayout.Keep(new UserListParameter(parameter.Name, value, users.Text, parameter.AuxiliaryList), parameter);
  }
}
