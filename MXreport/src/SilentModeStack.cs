namespace MXreport
{
    /// <summary>
    /// A nestable "silent" flag: silent from the first Begin until the matching last End.
    /// </summary>
    class SilentModeStack
    {
        int depth;

        public void Begin() => depth++;

        public void End()
        {
            if (depth > 0)
                depth--;
        }

        public bool IsSilent => depth > 0;
    }
}
