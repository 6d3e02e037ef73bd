using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// One row of a salary upload: the employee and his salary details
    /// </summary>
    [Serializable]
    public class ImportExportSalary
    {
        public ImportEmployee employee { get; set; }
        public SalaryDetails salaryDetails { get; set; }
    }
}
