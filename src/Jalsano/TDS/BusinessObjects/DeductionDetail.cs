/*
 * Holds one deduction row as a flat set of settable properties, one per column, so a caller can
 * build it in a single constructor call and then read or adjust any column by name. The
 * constructor copies each of its 78 arguments into the property of the same name and does nothing
 * else: it checks no value, converts no type and fills no default. Money and rates are decimal
 * here, while Challan and DeductionForm24 use double, so moving amounts between them needs an
 * explicit cast. Unlike those classes, it carries no Serializable attribute.
 */
using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A DEDUCTIONDETAIL row of a Form 27Q line. The properties are the table's columns, named
    /// and ordered as the 27Q import names them; their types are those the constructor is given.
    /// </summary>
    public class DeductionDetail
    {
        /// <summary>
        /// Fills every column, in column order
        /// </summary>
        public DeductionDetail(
            int deductionSerialNo,
            int challanID,
            int quarter,
            int branchID,
            int formID,
            int deducteeID,
            int ackID,
            string ackNo,
            string recordStatusCode,
            string deducteeCode,
            string controllingCCode,
            string deducteeCitizenCode,
            decimal taxAmount,
            decimal surchargeAmount,
            decimal educationCessAmount,
            decimal subTotalAmount,
            decimal totalTaxDeposited,
            DateTime deductionDate,
            DateTime? taxDeductedDate,
            int sectionID,
            decimal incomeTaxRate,
            decimal surchargeRate,
            decimal cessRate,
            decimal totalTaxRate,
            NonDeductionReasonForForm27 nonDeductionReason,
            int subBranchID,
            int companyID,
            string companyName,
            int statusID,
            int ackType,
            decimal incomeTaxDeducted,
            decimal surchargeDeducted,
            decimal cessDeducted,
            decimal totalTax,
            int serialNo,
            decimal requestQueueID,
            string additionalfield1,
            int additionalfield2,
            int? additionalfield3,
            int? additionalfield4,
            int? additionalfield5,
            bool? additionalfield6,
            int? additionalfield7,
            int? additionalfield8,
            int? additionalfield9,
            int? additionalfield10,
            double? additionalfield11,
            DateTime? additionalfield12,
            DateTime? additionalfield13,
            int? additionalfield14,
            int? additionalfield15,
            int? additionalfield16,
            int additionalfield17,
            double? additionalfield18,
            double? additionalfield19,
            string additionalfield20,
            DateTime? additionalfield21,
            int additionalfield22,
            string additionalfield23,
            char additionalfield24,
            string additionalfield25,
            int additionalfield26,
            int additionalfield27,
            int? additionalfield28,
            int? additionalfield29,
            int additionalfield30,
            string additionalfield31,
            int? additionalfield32,
            int? additionalfield33,
            string additionalfield34,
            string additionalfield35,
            string additionalfield36,
            string additionalfield37,
            int? additionalfield38,
            string additionalfield39,
            string additionalfield40,
            string additionalfield41,
            string additionalfield42)
        {
            // Arguments bind by position, and many neighbours share a type, such as the run of int
            // identifiers at the start. A call that swaps two of them still compiles and stores
            // each value in the wrong column, so named arguments at the call site keep the mapping
            // visible.
            DeductionSerialNo = deductionSerialNo;
            ChallanID = challanID;
            Quarter = quarter;
            BranchID = branchID;
            FormID = formID;
            DeducteeID = deducteeID;
            AckID = ackID;
            AckNo = ackNo;
            RecordStatusCode = recordStatusCode;
            DeducteeCode = deducteeCode;
            ControllingCCode = controllingCCode;
            DeducteeCitizenCode = deducteeCitizenCode;
            // Amounts are stored exactly as given. Nothing checks that SubTotalAmount equals tax
            // plus surcharge plus cess, and no total is derived, so a caller that changes one
            // amount must recompute the dependent ones itself.
            TaxAmount = taxAmount;
            SurchargeAmount = surchargeAmount;
            EducationCessAmount = educationCessAmount;
            SubTotalAmount = subTotalAmount;
            TotalTaxDeposited = totalTaxDeposited;
            // DeductionDate is non-nullable, so a caller with no date can only pass some DateTime
            // such as DateTime.MinValue. TaxDeductedDate can carry null, which keeps an absent
            // date apart from a real one.
            DeductionDate = deductionDate;
            TaxDeductedDate = taxDeductedDate;
            SectionID = sectionID;
            IncomeTaxRate = incomeTaxRate;
            SurchargeRate = surchargeRate;
            CessRate = cessRate;
            TotalTaxRate = totalTaxRate;
            // The reason is stored as the enum value passed in, and no text is parsed here. This
            // differs from DeductionForm27's NonDeductionReasonString, so any mapping from cell
            // text has to happen before construction.
            NonDeductionReason = nonDeductionReason;
            SubBranchID = subBranchID;
            CompanyID = companyID;
            CompanyName = companyName;
            StatusID = statusID;
            AckType = ackType;
            IncomeTaxDeducted = incomeTaxDeducted;
            SurchargeDeducted = surchargeDeducted;
            CessDeducted = cessDeducted;
            TotalTax = totalTax;
            SerialNo = serialNo;
            RequestQueueID = requestQueueID;
            // The ADDITIONALFIELD values pass through unchanged and in order. Their types differ
            // field by field (string, int, nullable int, bool?, double?, DateTime?, char), so each
            // argument must match the type at its own position.
            ADDITIONALFIELD1 = additionalfield1;
            ADDITIONALFIELD2 = additionalfield2;
            ADDITIONALFIELD3 = additionalfield3;
            ADDITIONALFIELD4 = additionalfield4;
            ADDITIONALFIELD5 = additionalfield5;
            // A bool? keeps three states, so a null here stays distinct from false.
            ADDITIONALFIELD6 = additionalfield6;
            ADDITIONALFIELD7 = additionalfield7;
            ADDITIONALFIELD8 = additionalfield8;
            ADDITIONALFIELD9 = additionalfield9;
            ADDITIONALFIELD10 = additionalfield10;
            ADDITIONALFIELD11 = additionalfield11;
            ADDITIONALFIELD12 = additionalfield12;
            ADDITIONALFIELD13 = additionalfield13;
            ADDITIONALFIELD14 = additionalfield14;
            ADDITIONALFIELD15 = additionalfield15;
            ADDITIONALFIELD16 = additionalfield16;
            ADDITIONALFIELD17 = additionalfield17;
            ADDITIONALFIELD18 = additionalfield18;
            ADDITIONALFIELD19 = additionalfield19;
            ADDITIONALFIELD20 = additionalfield20;
            ADDITIONALFIELD21 = additionalfield21;
            ADDITIONALFIELD22 = additionalfield22;
            ADDITIONALFIELD23 = additionalfield23;
            // A char cannot be null, so a caller with no value must still pass some character;
            // default(char) is '\0'.
            ADDITIONALFIELD24 = additionalfield24;
            ADDITIONALFIELD25 = additionalfield25;
            ADDITIONALFIELD26 = additionalfield26;
            ADDITIONALFIELD27 = additionalfield27;
            ADDITIONALFIELD28 = additionalfield28;
            ADDITIONALFIELD29 = additionalfield29;
            ADDITIONALFIELD30 = additionalfield30;
            ADDITIONALFIELD31 = additionalfield31;
            ADDITIONALFIELD32 = additionalfield32;
            ADDITIONALFIELD33 = additionalfield33;
            ADDITIONALFIELD34 = additionalfield34;
            ADDITIONALFIELD35 = additionalfield35;
            ADDITIONALFIELD36 = additionalfield36;
            ADDITIONALFIELD37 = additionalfield37;
            ADDITIONALFIELD38 = additionalfield38;
            ADDITIONALFIELD39 = additionalfield39;
            ADDITIONALFIELD40 = additionalfield40;
            ADDITIONALFIELD41 = additionalfield41;
            ADDITIONALFIELD42 = additionalfield42;
        }

        /// <summary>
        /// Every setter is public, so any column can be changed after construction without going
        /// back through the constructor. No property validates its value or updates another.
        /// </summary>
        public int DeductionSerialNo { get; set; }
        public int ChallanID { get; set; }
        /// <summary>
        /// Quarter is a plain int here, while Challan uses the Quarter enum, so copying between the
        /// two needs an explicit cast in either direction.
        /// </summary>
        public int Quarter { get; set; }
        public int BranchID { get; set; }
        public int FormID { get; set; }
        public int DeducteeID { get; set; }
        public int AckID { get; set; }
        /// <summary>
        /// String columns keep whatever the constructor received, null included. Nothing turns null
        /// into an empty string, so readers must handle both.
        /// </summary>
        public string AckNo { get; set; }
        public string RecordStatusCode { get; set; }
        public string DeducteeCode { get; set; }
        public string ControllingCCode { get; set; }
        public string DeducteeCitizenCode { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal SurchargeAmount { get; set; }
        public decimal EducationCessAmount { get; set; }
        public decimal SubTotalAmount { get; set; }
        public decimal TotalTaxDeposited { get; set; }
        public DateTime DeductionDate { get; set; }
        /// <summary>
        /// Null means no date is stored. Check HasValue before reading Value, which throws
        /// InvalidOperationException when the property is null.
        /// </summary>
        public DateTime? TaxDeductedDate { get; set; }
        public int SectionID { get; set; }
        public decimal IncomeTaxRate { get; set; }
        public decimal SurchargeRate { get; set; }
        public decimal CessRate { get; set; }
        public decimal TotalTaxRate { get; set; }
        public NonDeductionReasonForForm27 NonDeductionReason { get; set; }
        public int SubBranchID { get; set; }
        public int CompanyID { get; set; }
        public string CompanyName { get; set; }
        public int StatusID { get; set; }
        public int AckType { get; set; }
        public decimal IncomeTaxDeducted { get; set; }
        public decimal SurchargeDeducted { get; set; }
        public decimal CessDeducted { get; set; }
        public decimal TotalTax { get; set; }
        public int SerialNo { get; set; }
        public decimal RequestQueueID { get; set; }
        public string ADDITIONALFIELD1 { get; set; }
        public int ADDITIONALFIELD2 { get; set; }
        public int? ADDITIONALFIELD3 { get; set; }
        public int? ADDITIONALFIELD4 { get; set; }
        public int? ADDITIONALFIELD5 { get; set; }
        public bool? ADDITIONALFIELD6 { get; set; }
        public int? ADDITIONALFIELD7 { get; set; }
        public int? ADDITIONALFIELD8 { get; set; }
        public int? ADDITIONALFIELD9 { get; set; }
        public int? ADDITIONALFIELD10 { get; set; }
        public double? ADDITIONALFIELD11 { get; set; }
        public DateTime? ADDITIONALFIELD12 { get; set; }
        public DateTime? ADDITIONALFIELD13 { get; set; }
        public int? ADDITIONALFIELD14 { get; set; }
        public int? ADDITIONALFIELD15 { get; set; }
        public int? ADDITIONALFIELD16 { get; set; }
        /// <summary>
        /// ADDITIONALFIELD17 is a non-nullable int among mostly nullable neighbours, so an unset
        /// value reads as 0 and cannot be told apart from a real 0.
        /// </summary>
        public int ADDITIONALFIELD17 { get; set; }
        public double? ADDITIONALFIELD18 { get; set; }
        public double? ADDITIONALFIELD19 { get; set; }
        public string ADDITIONALFIELD20 { get; set; }
        public DateTime? ADDITIONALFIELD21 { get; set; }
        public int ADDITIONALFIELD22 { get; set; }
        public string ADDITIONALFIELD23 { get; set; }
        public char ADDITIONALFIELD24 { get; set; }
        public string ADDITIONALFIELD25 { get; set; }
        public int ADDITIONALFIELD26 { get; set; }
        public int ADDITIONALFIELD27 { get; set; }
        public int? ADDITIONALFIELD28 { get; set; }
        public int? ADDITIONALFIELD29 { get; set; }
        public int ADDITIONALFIELD30 { get; set; }
        public string ADDITIONALFIELD31 { get; set; }
        public int? ADDITIONALFIELD32 { get; set; }
        public int? ADDITIONALFIELD33 { get; set; }
        public string ADDITIONALFIELD34 { get; set; }
        public string ADDITIONALFIELD35 { get; set; }
        public string ADDITIONALFIELD36 { get; set; }
        public string ADDITIONALFIELD37 { get; set; }
        public int? ADDITIONALFIELD38 { get; set; }
        public string ADDITIONALFIELD39 { get; set; }
        public string ADDITIONALFIELD40 { get; set; }
        public string ADDITIONALFIELD41 { get; set; }
        public string ADDITIONALFIELD42 { get; set; }
    }
}
