using System.ComponentModel;

namespace Jalsano.TDS.BusinessObjects
{
    /// <summary>
    /// Quarter of the financial year, as numbered in the quarter list
    /// </summary>
    public enum Quarter
    {
        Q1 = 1,
        Q2 = 2,
        Q3 = 3,
        Q4 = 4
    }

    /// <summary>
    /// Return forms, as numbered in the form list
    /// </summary>
    public enum FormName
    {
        Form24Q = 1,
        Form26Q = 2,
        Form27Q = 3,
        Form27EQ = 4
    }

    /// <summary>
    /// Form a challan or tax section belongs to; the values are those of FormName
    /// </summary>
    public enum FormType
    {
        Form24Q = 1,
        Form26Q = 2,
        Form27Q = 3,
        Form27EQ = 4,
        /// <summary>The deductee-wise TDS statement, that is Form 24Q (its tax sections)</summary>
        TDSDeducteeWise = Form24Q
    }

    /// <summary>
    /// State of a queued import request
    /// </summary>
    public enum Status
    {
        NoReq = 0,
        Queued = 1,
        Imported = 2,
        Failed = 3
    }

    /// <summary>
    /// Worksheet of the import workbook: deductions on sheet 1, challans on sheet 2
    /// </summary>
    public enum ImportExportType
    {
        Deduction = 1,
        Challan = 2
    }

    /// <summary>
    /// Gender of an employee. The pieces spell male both M and Male: they are one value.
    /// </summary>
    public enum Gender
    {
        Male = 1,
        M = Male,
        Female = 2,
        F = Female
    }

    /// <summary>
    /// Mode in which a challan was paid. Each piece spells the three modes its own way; the
    /// spellings are aliases of three values:
    /// paid at the bank by cheque or DD (the cheque number, date and bank are read),
    /// paid at the bank without a cheque (only the bank challan number and date are read),
    /// and transfer voucher.
    /// </summary>
    public enum ModeOfPayment
    {
        [Description("Cheque/DD")]
        ChequeDD = 1,
        [Description("Cheque/DD")]
        Cheque = ChequeDD,
        [Description("Cheque/DD")]
        CHEQUE = ChequeDD,
        [Description("Cheque/DD")]
        Bank = ChequeDD,

        [Description("Bank Challan")]
        BankChallan = 2,
        [Description("Bank Challan")]
        OTC = BankChallan,
        [Description("Bank Challan")]
        BOOKADJUSTED = BankChallan,
        [Description("Bank Challan")]
        Direct = BankChallan,

        [Description("Transfer Voucher")]
        TransferVoucher = 3,
        [Description("Transfer Voucher")]
        TRANSFERVOUCHER = TransferVoucher
    }

    /// <summary>
    /// Reason for not deducting (or deducting at another rate) on a Form 24Q line; 0 = none given
    /// </summary>
    public enum NonDeductionReasonForForm24
    {
        [Description("NO PERMANENT ACCOUNT NUMBER")]
        NoPermanentAcno = 1,
        [Description("CONTRACT U/S 194C")]
        ContractSection194C = 2,
        [Description("OTHER REASON")]
        OtherReason = 3
    }

    /// <summary>
    /// Reason for not deducting (or deducting at another rate) on a Form 26Q line; 0 = none given.
    /// NoDeduction194N and WITHOUT_PAYMENT_OF_TAX are one reason, spelled apart by the 26Q and 27Q pieces.
    /// </summary>
    public enum NonDeductionReasonForForm26
    {
        [Description("LOWER DEDUCTION/NO DEDUCTION U/S 197")]
        LowerOrNoDeductionU197 = 1,
        /// <summary>The 15G/15H declaration: the 26Q piece compares the reason text with "NO DEDUCTION U/S 197A"</summary>
        [Description("NO DEDUCTION U/S 197A")]
        NoDeductionU194 = 2,
        [Description("SOFTWARE VENDOR TRANSACTION")]
        NoDeductionSoftwareVendor = 3,
        [Description("DEDUCTION ON INTEREST INCOME FOR SENIOR CITIZENS")]
        NoDeductionSeniorCitizens = 4,
        [Description("TRANSPORTER WITH PAN")]
        TransporterWithPAN = 5,
        [Description("TRANSPORTER WITHOUT PAN")]
        TransporterWithoutPAN = 6,
        [Description("TRANSPORTER NA")]
        TransporterNA = 7,
        [Description("NO DEDUCTION U/S 194N")]
        NoDeduction194N = 8,
        [Description("NO DEDUCTION U/S 194N")]
        WITHOUT_PAYMENT_OF_TAX = NoDeduction194N
    }

    /// <summary>
    /// Reason for not deducting (or deducting at another rate) on a Form 27Q line; 0 = none given
    /// </summary>
    public enum NonDeductionReasonForForm27
    {
        [Description("LOWER RATE CERTIFICATE")]
        LOWER_RATE_CERTIFICATE = 1,
        [Description("NIL RATE CERTIFICATE")]
        NIL_RATE_CERTIFICATE = 2,
        [Description("DO NOT VALIDATE PAN")]
        DONNOT_VALIDATE_PAN = 3,
        [Description("SOFTWARE VENDOR TRANSACTION")]
        SOFTWARE_VENDER_TRANSACTION = 4,
        /// <summary>The 27Q piece accepts the 194N reason of Form 26Q (NonDeductionReasonForForm26.WITHOUT_PAYMENT_OF_TAX)</summary>
        [Description("NO DEDUCTION U/S 194N")]
        WITHOUT_PAYMENT_OF_TAX = 5
    }

    /// <summary>
    /// Reason for not collecting on a Form 27EQ line; 0 = none given
    /// </summary>
    public enum NonDeductionReasonForForm27E
    {
        [Description("NON DEDUCTION CERTIFICATE")]
        NON_DEDUCTION_CERTIFICATE = 1
    }
}
