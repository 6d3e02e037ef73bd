using System;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// A deduction line of a Form 26Q upload, with its deductee
    /// </summary>
    [Serializable]
    public class DeductionForm26 : NonSalaryDeduction
    {
        private string nonDeductionReasonString;
        private string transporterString;

        public NonDeductionReasonForForm26 NonDeductionReason { get; set; }
        /// <summary>
        /// Non-deduction reason as the cell gives it; setting it also sets NonDeductionReason (none for an empty or unknown text)
        /// </summary>
        public string NonDeductionReasonString
        {
            get { return nonDeductionReasonString; }
            set
            {
                nonDeductionReasonString = value;
                NonDeductionReason = EnumText.Parse<NonDeductionReasonForForm26>(value);
            }
        }
        public string BookEntryString { get; set; }
        public bool IsTransporter { get; set; }
        /// <summary>
        /// Transporter cell text; setting it also sets IsTransporter (true for Y, Yes, True or 1)
        /// </summary>
        public string TransporterString
        {
            get { return transporterString; }
            set
            {
                transporterString = value;
                IsTransporter = EnumText.IsYes(value);
            }
        }
    }
}
