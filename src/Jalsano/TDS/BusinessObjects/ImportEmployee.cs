using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// An employee row of a salary upload
    /// </summary>
    [Serializable]
    public class ImportEmployee
    {
        private string genderExport;
        private string seniorCitizenExport;

        public int RowNo { get; set; }
        public int DeducteeID { get; set; }
        public int BranchID { get; set; }
        public int SerialNumber { get; set; }
        public string ReferenceNumber { get; set; }
        public string DeducteeName { get; set; }
        public string PAN { get; set; }
        public string PANReference { get; set; }
        /// <summary>Title the cell gives (TitleExport)</summary>
        public string Salutation { get { return TitleExport; } }
        public string TitleExport { get; set; }
        public Gender Gender { get; set; }
        /// <summary>
        /// Gender as the cell gives it (M, Male, F or Female); setting it also sets Gender, which keeps its value for any other text
        /// </summary>
        public string GenderExport
        {
            get { return genderExport; }
            set
            {
                genderExport = value;
                Gender gender;
                if (EnumText.TryParse(value, out gender))
                    Gender = gender;
            }
        }
        public int SeniorCitizen { get; set; }
        /// <summary>
        /// Senior citizen cell text; setting it also sets SeniorCitizen: 2 for "Very Senior Citizen", 1 for "Senior Citizen" (or Y, Yes), else 0
        /// </summary>
        public string SeniorCitizenExport
        {
            get { return seniorCitizenExport; }
            set
            {
                seniorCitizenExport = value;
                SeniorCitizen = EnumText.SeniorCitizen(value);
            }
        }
        public string Designation { get; set; }
        public DateTime EmploymentFrom { get; set; }
        public DateTime EmploymentTo { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Address4 { get; set; }
        public string Address5 { get; set; }
        public string StateName { get; set; }
        public int StateID { get; set; }
        public string PinCode { get; set; }
        public string PhoneNumber { get; set; }
        public string EmailAddress { get; set; }
    }
}
