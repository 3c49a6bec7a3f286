using System.Collections.Generic;

namespace Cyronex.Utils
{
  /// <summary>
  /// The program's command line: arguments "--name:value", "--name:"quoted value"" (a \" inside
  /// stands for a quote) and bare "--flag". Names are case-insensitive.
  /// </summary>
  public class CommandLineParser
  {
    public static CommandLineParser Instance { get; } = new CommandLineParser();

    private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

    /// <summary>
    /// Replaces the parameters with those of args; false when an argument is not of the form
    /// above.
    /// </summary>
    public bool Parse(string[] args)
    {
      parameters.Clear();
      foreach (string arg in args)
      {
        if (!arg.StartsWith("-") && !arg.StartsWith("/"))
          return false;
        string body = arg.TrimStart('-', '/');
        int colon = body.IndexOf(':');
        string name = (colon < 0 ? body : body.Substring(0, colon)).Trim().ToLowerInvariant();
        if (name.Length == 0)
          return false;
        string value = colon < 0 ? null : body.Substring(colon + 1);
        if (value != null && value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
          value = value.Substring(1, value.Length - 2).Replace("\\\"", "\"");
        parameters[name] = value;
      }
      return true;
    }

    public bool ParamExists(string name)
    {
      return parameters.ContainsKey(name.ToLowerInvariant());
    }

    /// <summary>
    /// The parameter's value; null when it is absent or is a bare flag.
    /// </summary>
    public string GetValue(string name)
    {
      return parameters.TryGetValue(name.ToLowerInvariant(), out string value) ? value : null;
    }
  }
}
