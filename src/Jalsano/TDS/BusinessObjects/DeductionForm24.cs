using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A deduction line of a Form 24Q upload, with its employee
    /// </summary>
    [Serializable]
    public class DeductionForm24
    {
        private string genderExport;
        private string seniorCitizenExport;
        private string nonDeductionReasonExport;

        public int RowNo { get; set; }
        public int DeductionSerialNo { get; set; }
        public int EmployeeSerialNO { get; set; }
        public string CustID { get; set; }
        public string EmployeeName { get; set; }
        public string PAN { get; set; }
        public string PANREFERENCE { get; set; }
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
        public DateTime? DOB { get; set; }
        public int StatusCode { get; set; }
        public string FlatDoorBlockNo { get; set; }
        public string NameOfBuilding { get; set; }
        public string StreetRoadName { get; set; }
        public string Area { get; set; }
        public string City { get; set; }
        public string StateName { get; set; }
        public int StateID { get; set; }
        public string Pincode { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string SectionName { get; set; }
        public int SectionID { get; set; }
        public double AmountOfPayment { get; set; }
        public DateTime AmountPaidCreditedDate { get; set; }
        public double IncomeTaxAmount { get; set; }
        public double Surcharge { get; set; }
        public double CessAmount { get; set; }
        public double SurchargeRate { get; set; }
        public double CessRate { get; set; }
        public DateTime TaxDeductedDate { get; set; }
        public NonDeductionReasonForForm24 NonDeductionReason { get; set; }
        /// <summary>
        /// Non-deduction reason as the cell gives it; setting it also sets NonDeductionReason (none for an empty or unknown text)
        /// </summary>
        public string NonDeductionReasonExport
        {
            get { return nonDeductionReasonExport; }
            set
            {
                nonDeductionReasonExport = value;
                NonDeductionReason = EnumText.Parse<NonDeductionReasonForForm24>(value);
            }
        }
        public string CertNo { get; set; }
        public int ChallanSerialNo { get; set; }
        public int BranchID { get; set; }
        public int FormID { get; set; }
        public int Quarter { get; set; }
        public string Mode { get; set; }
        public int EntryType { get; set; }
    }
}
