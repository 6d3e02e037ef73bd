namespace Jalsano.WebLicense
{
    /// <summary>
    /// The access controls a licence grants or withholds for a financial year.
    /// </summary>
    public enum Access
    {
        Accountant,
        AllowToImportDeductorWise,
        BackdatedUser,
        BulkChallan,
        CBI,
        FixDeductionNumber,
        Form24Q,
        Form26Q,
        Form27EQ,
        Form27Q,
        LIMIT_EXPORTED_DEDUCTIONS_FOR_194C,
        OnlyDeducteeExclusionRegister,
        RequiresApprovalForBulkEntry,
        Salary_Modification
    }
}
