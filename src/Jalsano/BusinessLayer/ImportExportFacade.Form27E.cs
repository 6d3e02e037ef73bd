using System;
using Jalsano.TDS.BusinessObjects;

namespace Jalsano.TDS.BusinessLayer
{
    public partial class ImportExportFacade
    {
        /// <summary>
        /// Imports a Form 27EQ workbook's records (option1 and option2 are true at the only call site).
        /// </summary>
        public bool ImportExcel(ImportExportForm27 import, bool option1, bool deleteExistingRecords, bool option2, bool useCustomID) { throw new NotImplementedException(); }
    }
}
