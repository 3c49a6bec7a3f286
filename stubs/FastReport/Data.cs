// Stand-in for the FastReport report engine: data sources over the DataTables registered in a report.
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace FastReport.Data
{
    public class Column
    {
        public string Name { get; set; }
    }

    /// <summary>A cursor over the rows of a registered DataTable.</summary>
    public class DataSourceBase
    {
        internal DataSourceBase(DataTable table) { Table = table; }

        internal DataTable Table { get; set; }
        public string Name => Table.TableName;
        public bool Enabled { get; set; }
        public List<Column> Columns => Table.Columns.Cast<DataColumn>().Select(c => new Column { Name = c.ColumnName }).ToList();
        public int RowCount => Table.Rows.Count;
        public int CurrentRowNo { get; set; }
        public bool HasMoreRows => CurrentRowNo < RowCount;
        /// <summary>The DataRow at the cursor; null past the last row.</summary>
        public object CurrentRow => HasMoreRows ? Table.Rows[CurrentRowNo] : null;
        public object this[string column] => ((DataRow)CurrentRow)[column];

        public void Init() => CurrentRowNo = 0;
        public void Next() => CurrentRowNo++;
    }
}
