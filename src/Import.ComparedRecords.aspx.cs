using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.OleDb;
using System.Configuration;
using Excel;
using Jalsano.TDS.BusinessObjects;
using Jalsano.Framework;



public partial class Import : BasePage
{
    /// <summary>
    /// These fields are static, so one value is shared by every request and user in the application
    /// domain, not kept per page instance.
    /// </summary>
    static short custIDColumnOffset = 0;
    static Boolean IsKB = false;
    static Boolean IsCBI = false;
    static Boolean IsFENNORIX = false;
    /// <summary>
    /// Read once, when the type is first used. A change to the MSMQExImportName setting takes
    /// effect only after the application restarts.
    /// </summary>
    static string queuePath = ConfigurationManager.AppSettings["MSMQExImportName"];
    /// <summary>
    /// Starts empty and keeps the last value assigned, across requests.
    /// </summary>
    static string branchCode = string.Empty;
}




public struct ImportChallan
{
    public int ChallanSNo
    {
        get;
        set;
    }

    public bool Equals(ImportChallan challan)
    {
        // If parameter is null return false.
        if (object.ReferenceEquals(challan, null))
        {
            return false;
        }

        if (object.ReferenceEquals(this, challan))
        {
            return false;
        }

        return this.ChallanSNo.Equals(challan.ChallanSNo);
    }

    // If Equals() returns true for a pair of objects  
    // then GetHashCode() must return the same value for these objects. 

    public override int GetHashCode()
    {
        // Get hash code for fields.
        int hChallanSNo = this.ChallanSNo.GetHashCode();

        // An int hashes to its own value, so serial number 7 gives hash 7.
        return hChallanSNo;
    }
}

public struct ImportDeductee
{
    public int RowNo
    {
        get;
        set;
    }

    public string ReferenceNo
    {
        get;
        set;
    }

    public int SerialNo
    {
        get;
        set;
    }

    public bool Equals(ImportDeductee deductee)
    {
        if (object.ReferenceEquals(deductee, null))
        {
            return false;
        }

        if (object.ReferenceEquals(this, deductee))
        {
            return false;
        }

        return string.Equals(this.ReferenceNo, deductee.ReferenceNo) && this.SerialNo.Equals(deductee.SerialNo) && this.RowNo.Equals(deductee.RowNo);
    }

    public override int GetHashCode()
    {
        // A null reference number contributes 0 to the hash.
        int hReferenceNo = this.ReferenceNo != null ? this.ReferenceNo.GetHashCode() : 0;
        int hSerialNo = this.SerialNo != 0 ? this.SerialNo.GetHashCode() : 0;
        // RowNo is left out of the hash, so rows that differ only in row number hash the same.
        int hRowNo = 0;

        // XOR of the parts. For example, serial 3 with a null reference gives 3 ^ 0 ^ 0 = 3.
        return hSerialNo ^ hReferenceNo ^ hRowNo;
    }
}


public struct ImportDeduction
{
    public int DeductionSerialNo
    {
        get;
        set;
    }

    public bool Equals(ImportDeduction deduction)
    {
        // If parameter is null return false.
        if (object.ReferenceEquals(deduction, null))
        {
            return false;
        }

        if (object.ReferenceEquals(this, deduction))
        {
            return false;
        }

        return this.DeductionSerialNo.Equals(deduction.DeductionSerialNo);
    }

    // If Equals() returns true for a pair of objects  
    // then GetHashCode() must return the same value for these objects. 

    public override int GetHashCode()
    {
        // Get hash code for fields.
        int hSerialno = this.DeductionSerialNo.GetHashCode();

        return hSerialno;
    }
}


public struct ImportSalary
{
    public int SerialNo
    {
        get;
        set;
    }

    public string ReferenceNo
    {
        get;
        set;
    }

    public int SalarySectionID
    {
        get;
        set;
    }

    public bool Equals(ImportSalary salary)
    {
        // If parameter is null return false.
        if (object.ReferenceEquals(salary, null))
        {
            return false;
        }

        if (object.ReferenceEquals(this, salary))
        {
            return false;
        }

        return this.SerialNo.Equals(salary.SerialNo) && string.Equals(this.ReferenceNo, salary.ReferenceNo) && this.SalarySectionID.Equals(salary.SalarySectionID);
    }

    // If Equals() returns true for a pair of objects  
    // then GetHashCode() must return the same value for these objects. 

    public override int GetHashCode()
    {
        // Get hash code for fields.
        int hSerialno = this.SerialNo.GetHashCode();
        // ReferenceNo is not part of the hash. Only the serial number and salary section are
        // combined.
        int hSalarySectionID = SalarySectionID.GetHashCode();

        // Equal serial and section values cancel out. For example, 5 ^ 5 = 0, the same hash as 2 ^
        // 2.
        return hSerialno ^ hSalarySectionID;
    }
}
