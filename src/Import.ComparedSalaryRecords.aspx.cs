/*
 * Three value types held in the Import page each carry one imported salary row: a serial number, a
 * reference string, a section ID and one or more amounts. Each type compares two rows field by
 * field through its own Equals. Each also builds a hash code by XOR-ing only its int and double
 * fields, so rows that Equals matches share a hash code.
 */
using System.Web;
using System.Web.UI;

public partial class Import : BasePage
{
    public struct ImportChapterVIA
    {
        public int SerialNo { get; set; }
        public string ReferenceNo { get; set; }
        public int SalarySectionID { get; set; }
        public double GrossAmount { get; set; }
        public double QualifyingAmount { get; set; }
        public double DeductibleAmount { get; set; }

        /// <summary>
        /// Matches only when all six fields agree; amounts use exact double equality, so a row
        /// holding 0.1 + 0.2 differs from one holding 0.3.
        /// </summary>
        public bool Equals(ImportChapterVIA salary)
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

            // Return true if the fields match:
            return (SerialNo == salary.SerialNo && ReferenceNo == salary.ReferenceNo && SalarySectionID == salary.SalarySectionID
                    && GrossAmount == salary.GrossAmount && QualifyingAmount == salary.QualifyingAmount && DeductibleAmount == salary.DeductibleAmount);
        }

        public override int GetHashCode()
        {
            // ReferenceNo is left out of the hash, so rows differing only in that string share a
            // hash code but still fail Equals.
            return SerialNo.GetHashCode() ^ SalarySectionID.GetHashCode() ^ GrossAmount.GetHashCode() ^ QualifyingAmount.GetHashCode() ^ DeductibleAmount.GetHashCode();
        }
    }
    public struct ImportSection16
    {
        public int SerialNo { get; set; }
        public string ReferenceNumber { get; set; }
        public int SalarySectionID { get; set; }
        public double Amount { get; set; }
        /// <summary>
        /// Same field-by-field rule as the row type above, with a single Amount in place of the
        /// three amounts.
        /// </summary>
        public bool Equals(ImportSection16 salary)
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

            // Return true if the fields match:
            return (SerialNo == salary.SerialNo && ReferenceNumber == salary.ReferenceNumber && SalarySectionID == salary.SalarySectionID && Amount == salary.Amount);
        }

        public override int GetHashCode()
        {
            // The hash uses only the numeric fields; ReferenceNumber is skipped, just as in the
            // type above.
            return SerialNo.GetHashCode() ^ SalarySectionID.GetHashCode() ^ Amount.GetHashCode();
        }
    }
    public struct ImportSection10
    {
        public int SerialNo { get; set; }
        public string ReferenceNumber { get; set; }
        public int SalarySectionID { get; set; }
        public double Amount { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// Remarks takes part in the match, so two rows with the same amounts but different text
        /// count as different.
        /// </summary>
        public bool Equals(ImportSection10 salary)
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

            // Return true if the fields match:
            return (SerialNo == salary.SerialNo && ReferenceNumber == salary.ReferenceNumber && SalarySectionID == salary.SalarySectionID && Amount == salary.Amount && Remarks == salary.Remarks);
        }

        public override int GetHashCode()
        {
            // Both string fields, ReferenceNumber and Remarks, are left out, so rows differing
            // only in text share a hash code.
            return SerialNo.GetHashCode() ^ SalarySectionID.GetHashCode() ^ Amount.GetHashCode();
        }
    }
}
