/// <summary>
/// Empty internal class with no members or behaviour of its own.
/// </summary>
internal class resfinder
{
}
