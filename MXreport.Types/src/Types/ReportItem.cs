/*
 * A report path paired with a Guid; only the path constructor assigns a new Guid, and items sort
 * by path with culture-aware string comparison.
 */
namespace MXreport.Types
{
    using System;
    public class ReportItem : IComparable<ReportItem>
    {
        public Guid Id { get; set; }
        public String Path { get; set; }

        public ReportItem() { }
        public ReportItem(String path)
        {
            Id = Guid.NewGuid();
            Path = path;
        }
        public override string ToString() => Path;
        public int CompareTo(ReportItem other)
        {
            return Path.CompareTo(other.Path);
        }
    }
}
