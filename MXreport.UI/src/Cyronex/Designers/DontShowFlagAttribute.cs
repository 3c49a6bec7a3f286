namespace Cyronex.Designers
{
    /// <summary>
    /// Marks the Enum field as not shown in Flags enum editor
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class DontShowFlagAttribute : System.Attribute
    {}
}
