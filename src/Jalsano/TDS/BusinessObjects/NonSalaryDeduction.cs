using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// What a deduction line of a Form 26Q, 27Q or 27EQ upload holds alike: the line, its deductee and its amounts
    /// </summary>
    [Serializable]
    public class NonSalaryDeduction
    {
        public int RowNo { get; set; }
        public int DeductionSerialNo { get; set; }
        public int DeducteeSerialNo { get; set; }
        public string CustID { get; set; }
        public string DeducteeName { get; set; }
        /// <summary>The deductee code the cell gives (DeducteeCodeString)</summary>
        public string DeducteeCode { get { return DeducteeCodeString; } }
        public string DeducteeCodeString { get; set; }
        public string PAN { get; set; }
        public string PANREFERENCE { get; set; }
        /// <summary>Number part of the PAN reference ("NOPAN00042" gives "00042"); null when the line has no PAN reference</summary>
        public string PANRefNo { get { return PANREFERENCE != null && PANREFERENCE.Length > 5 ? PANREFERENCE.Substring(5) : null; } }
        public string TitleExportImport { get; set; }
        public string FlatDoorBlockNo { get; set; }
        public string NameOfBuilding { get; set; }
        public string StreetRoadName { get; set; }
        public string Area { get; set; }
        public string City { get; set; }
        /// <summary>Deductee address: NameOfBuilding</summary>
        public string NameOfPremisesBuilding { get { return NameOfBuilding; } }
        /// <summary>Deductee address: StreetRoadName</summary>
        public string RoadStreetLane { get { return StreetRoadName; } }
        /// <summary>Deductee address: Area</summary>
        public string AreaLocality { get { return Area; } }
        /// <summary>Deductee address: City</summary>
        public string CityTownDistrict { get { return City; } }
        public string StateName { get; set; }
        public int StateID { get; set; }
        /// <summary>Deductee address: StateID</summary>
        public int StateCode { get { return StateID; } }
        public string Pincode { get; set; }
        /// <summary>Deductee address: Pincode</summary>
        public string ZipCode { get { return Pincode; } }
        public string Phone { get; set; }
        /// <summary>Deductee contact: Phone</summary>
        public string Phone1 { get { return Phone; } }
        /// <summary>Not in the upload; stays null</summary>
        public string Phone2 { get; set; }
        /// <summary>Not in the upload; stays null</summary>
        public string STDCode { get; set; }
        /// <summary>Not in the upload; stays null</summary>
        public string ISDCode { get; set; }
        /// <summary>Not in the upload; stays null</summary>
        public string Mobile { get; set; }
        public string Email { get; set; }
        /// <summary>Deductee contact: Email</summary>
        public string EmailAdd { get { return Email; } }
        /// <summary>Not in the upload; stays null</summary>
        public string Remarks { get; set; }
        public string SectionName { get; set; }
        public int SectionID { get; set; }
        public double AmountOfPayment { get; set; }
        public DateTime AmountPaidCreditedDate { get; set; }
        public double IncomeTaxAmount { get; set; }
        public double SurchargeAmount { get; set; }
        public double CessAmount { get; set; }
        public double IncomeTaxRate { get; set; }
        public double SurchargeRate { get; set; }
        public double CessRate { get; set; }
        public DateTime TaxDeductedDate { get; set; }
        public string CertNo { get; set; }
        public int ChallanSerialNo { get; set; }
        public int BranchID { get; set; }
        public int FormID { get; set; }
        public int Quarter { get; set; }
        public string Mode { get; set; }
        public int EntryType { get; set; }
        public string ADDITIONALFIELD1 { get; set; }
        public string TRANSACTIONSEQNO { get; set; }
        public string AMTCASHDRAWN { get; set; }
    }
}
