using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// One error or warning found in an uploaded row, as listed in the error file
    /// </summary>
    [Serializable]
    public class ErrorList
    {
        public int RowNo { get; set; }
        public int ColumnID { get; set; }
        public string ColName { get; set; }
        public string Description { get; set; }
    }
}
