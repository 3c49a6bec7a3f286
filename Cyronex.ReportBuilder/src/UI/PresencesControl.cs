/*
 * Edits presence-state parameters as a checked list in which item i stands for ids[i]. Both come
 * from one id-to-name table, in that table's order. SetParameter checks the items whose ids appear
 * in the comma list of the parameter's Value, and GetParameter turns the checked items back into a
 * list of ids and a list of names. The agent subclass only swaps the table and the parameter type
 * it returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MXreport.Types.CustomReportParameter;

namespace Cyronex.ReportBuilder.UI
{
  /// <summary>
  /// Picks the user presence states a report covers; Value holds their status numbers ("1,3"),
  /// DisplayValue their names.
  /// </summary>
  public class PresencesControl : UIParameter
  {
    // HI_STAT_COMPUTER_* numbers, as PresenceByUserDataProcessor reads them.
    private static readonly Dictionary<int, string> UserStates = new Dictionary<int, string>
    {
      { 1, "Available" }, { 2, "Not Available" }, { 3, "Busy" }, { 4, "At Lunch" },
      { 5, "In a Meeting" }, { 6, "Be Right Back" }, { 7, "Appear Offline" }, { 10, "Do Not Disturb" }
    };

    private readonly int[] ids;
    private readonly CheckedListBox states = new CheckedListBox { CheckOnClick = true, Width = 250, Height = 100 };
    private readonly Label caption;
    /// <summary>
    /// This is protected so the agent subclass can take its Name and carry over its caption and
    /// display flag.
    /// </summary>
    protected Parameter parameter;

    public PresencesControl() : this(UserStates) { }

    protected PresencesControl(Dictionary<int, string> choices)
    {
      // The Keys and Values of one Dictionary enumerate in the same order, so ids[i] is the id of
      // list item i.
      ids = choices.Keys.ToArray();
      states.Items.AddRange(choices.Values.ToArray());
      caption = EditorLayout.AddRow(this, states);
    }

    public override void SetParameter(Parameter p)
    {
      parameter = p;
      caption.Text = p.Caption;
      // Accepts either parameter type. A Value of "1,3" checks Available and Busy; an empty Value
      // splits into one empty piece and checks nothing.
      string[] chosen = ((p as PresencesParameter)?.Value ?? ((PresencesAgtParameter)p).Value).Split(',');
      for (int i = 0; i < ids.Length; i++)
        states.SetItemChecked(i, chosen.Contains(ids[i].ToString()));
    }

    /// <summary>
    /// Both lists follow list order. Checking Busy and Do Not Disturb gives "3,10" here and "Busy,
    /// Do Not Disturb" in CheckedNames.
    /// </summary>
    protected string CheckedIds => string.Join(",", states.CheckedIndices.Cast<int>().Select(i => ids[i]));

    protected string CheckedNames => string.Join(", ", states.CheckedItems.Cast<string>());

    public override Parameter GetParameter() =>
      EditorLayout.Keep(new PresencesParameter(parameter.Name, CheckedIds, CheckedNames), parameter);
  }

  /// <summary>
  /// Picks the agent presence states (the StatType numbers PresenceByGroupDataProcessor reads).
  /// </summary>
  public class PresencesAgtControl : PresencesControl
  {
    /// <summary>
    /// Only the table differs from the base class; 8 and 9 are ids that the user table does not
    /// have.
    /// </summary>
    public PresencesAgtControl()
      : base(new Dictionary<int, string> { { 1, "Available" }, { 2, "Not Available" }, { 8, "Wrap Up" }, { 9, "Active" } }) { }

    public override Parameter GetParameter() =>
      EditorLayout.Keep(new PresencesAgtParameter(parameter.Name, CheckedIds, CheckedNames), parameter);
  }
}
