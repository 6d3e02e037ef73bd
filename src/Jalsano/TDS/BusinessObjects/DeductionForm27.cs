using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A deduction (or collection) line of a Form 27Q or 27EQ upload, with its deductee
    /// </summary>
    [Serializable]
    public class DeductionForm27 : NonSalaryDeduction
    {
        private string nonDeductionReasonString;
        private string nonDedReasonString;

        public DateTime TCSCertDate { get; set; }
        public double ValueOfPurchase { get; set; }
        public NonDeductionReasonForForm27 NonDeductionReason { get; set; }
        /// <summary>
        /// Non-deduction reason as the cell gives it; setting it also sets NonDeductionReason (none for an empty or unknown text)
        /// </summary>
        public string NonDeductionReasonString
        {
            get { return nonDeductionReasonString; }
            set
            {
                nonDeductionReasonString = value;
                NonDeductionReason = EnumText.Parse<NonDeductionReasonForForm27>(value);
            }
        }
        public NonDeductionReasonForForm27E NonDedReason { get; set; }
        /// <summary>
        /// Form 27EQ non-collection reason as the cell gives it; setting it also sets NonDedReason (none for an empty or unknown text)
        /// </summary>
        public string NonDedReasonString
        {
            get { return nonDedReasonString; }
            set
            {
                nonDedReasonString = value;
                NonDedReason = EnumText.Parse<NonDeductionReasonForForm27E>(value);
            }
        }
        public string BookEntryString { get; set; }
        public string GrossingUpIndicatorExport { get; set; }
        public char RateAsPer { get; set; }
        public string AckNo { get; set; }
        public int RemittanceID { get; set; }
        public int CountryID { get; set; }
    }
}
