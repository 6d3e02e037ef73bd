/*
 * Imports deductees and deduction lines into the session's selected branch for forms 1 (24Q), 2
 * (26Q) and 3 (27Q). ImportDeductees drops lines whose deductee is already stored, keyed by
 * customer ID or serial number, and passes the rest on. For 26Q and 27Q, CreateDeducteeList keeps
 * one line per deductee and bulk-inserts DEDUCTEE rows with new serial numbers and codes. It can
 * then write customer IDs, and it adds NONEMPLOYEE rows matched by name and PAN. ImportDeductions
 * splits deduction lines by serial number into stored ones to update (26Q and 27Q can hand this to
 * a message queue) and new ones to create, unless the delete box is checked, when every line is
 * created. Both methods read the page's checkboxes and form and quarter dropdowns along with their
 * parameters.
 */
using System;
using System.Web.UI;
using Jalsano.TDS.BusinessObjects;
using Excel;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Jalsano.TDS.BusinessLayer;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.DataLayer.DataObjects;
using System.Messaging;
using System.Security.Principal;

public partial class Import : BasePage
{
    #region PrivateMethod

    /// <summary>
    /// Creates the deductee records: employees for Form 24 (1), deductees and their non-employee records for 26Q (2) or 27Q (3).
    /// A deductee already stored (same serial number, or customer ID when that box is checked) is not created again.
    /// </summary>
    private bool ImportDeductees(object deductions, int formID)
    {
        // Each stored deductee is reduced to a key: its trimmed, upper-cased REFERENCENO when the
        // customer ID box is checked, otherwise its SERIALNO as text. A file line with customer ID
        // " c12 " therefore matches a stored "C12".
        List<string> stored = new ImportExportFacade().GetExistingDeducteeDetail(SessionHelper.Current.SelectedBranchID, formID, 1).AsEnumerable()
            .Select(row => chkCustID.Checked ? row.Field<string>("REFERENCENO").Trim().ToUpper() : row.Field<int>("SERIALNO").ToString()).ToList();
        // Builds the same key from a file line. Several lines with one key all pass this filter;
        // CreateDeducteeList merges them later.
        Func<string, int, bool> isNew = (custID, serialNo) => !stored.Contains(chkCustID.Checked ? custID.Trim().ToUpper() : serialNo.ToString());
        // Only 1 and 2 are tested, so any other formID falls through to the 27Q cast. A list of
        // the wrong type throws InvalidCastException.
        if (formID == 1)
            return CreateEmployeeList(((List<DeductionForm24>)deductions).Where(ded => isNew(ded.CustID, ded.EmployeeSerialNO)).ToList());
        if (formID == 2)
            return CreateDeducteeList(((List<DeductionForm26>)deductions).Where(ded => isNew(ded.CustID, ded.DeducteeSerialNo)).ToList(), formID);
        return CreateDeducteeList(((List<DeductionForm27>)deductions).Where(ded => isNew(ded.CustID, ded.DeducteeSerialNo)).ToList(), formID);
    }

    /// <summary>
    /// Gives the stored deductee with the line's PAN and name the line's customer ID
    /// </summary>
    private void AssignCustomID(DeductionForm26 ded)
    {
        // The last three arguments are fixed as null, the framework's default date and 0; only the
        // branch, form, customer ID, PAN and name come from the line.
        new ImportExportFacade().UpdateCustIDorAbstractAlphaCodeinDeductee(SessionHelper.Current.SelectedBranchID, ded.FormID, ded.CustID, ded.PAN, ded.DeducteeName, null, Jalsano.Framework.Common.DefaultDate, 0);
    }

    /// <summary>
    /// Same update as the 26Q overload, for 27Q lines, so ForEach can use either list.
    /// </summary>
    private void AssignCustomID(DeductionForm27 ded)
    {
        new ImportExportFacade().UpdateCustIDorAbstractAlphaCodeinDeductee(SessionHelper.Current.SelectedBranchID, ded.FormID, ded.CustID, ded.PAN, ded.DeducteeName, null, Jalsano.Framework.Common.DefaultDate, 0);
    }

    /// <summary>
    /// Creates the deductees and their non-employee records for the 26Q or 27Q data
    /// </summary>
    /// <param name="deductions"></param>
    /// <param name="formID"></param>
    /// <returns></returns>
    private bool CreateDeducteeList(object deductions, int formID)
    {
        List<DeductionForm26> deductions26 = null;
        List<DeductionForm27> deductions27 = null;
        List<ImportDeductee> deducteeList = null;
        if (formID == 2)//means (26Q)
        {
            // The cast throws if the object's list type does not match formID.
            deductions26 = (List<DeductionForm26>)deductions;
        }
        else
            if (formID == 3)//means (27Q)
            {
                deductions27 = (List<DeductionForm27>)deductions;
            }
        panRef = string.Empty;
        // serial is the branch's highest serial number and pan the number that follows its highest
        // PAN reference or deductee code; both count up once per new deductee, so no number taken
        // is given again. For example, if serial is 7 and pan is 120, the serials are 8, 9 and
        // the codes "000120", "000121" and so on, padded to six digits by D6.
        int pan = Convert.ToInt32(new DeducteeFacade().GetMaxPanReference(SessionHelper.Current.SelectedBranchID, false).Substring(5));
        int serial = new ImportExportFacade().GetMaxDeducteeSerialNo(SessionHelper.Current.SelectedBranchID, false);

        // Every value other than 2 takes the 27Q path and uses deductions27.
        if (formID == 2)//means (26Q)
        {
            // Lines are grouped by the same key ImportDeductees uses, and each group keeps the
            // highest RowNo. For example, rows 4 and 9 with customer ID "C12" give one entry with
            // RowNo 9 and ReferenceNo "C12".
            deducteeList = deductions26.GroupBy(lines => new { refNo = chkCustID.Checked ? lines.CustID.Trim().ToUpper() : lines.DeducteeSerialNo.ToString() })
                .Select(g => new ImportDeductee { RowNo = g.Max(item => item.RowNo), ReferenceNo = g.Key.refNo })
                .ToList();
        }
        else
        {
            deducteeList = deductions27.GroupBy(lines => new { refNo = chkCustID.Checked ? lines.CustID.Trim().ToUpper() : lines.DeducteeSerialNo.ToString() })
                .Select(g => new ImportDeductee { RowNo = g.Max(item => item.RowNo), ReferenceNo = g.Key.refNo })
                .ToList();
        }

        if (formID == 2)//means (26Q)
        {
            // Joining back on RowNo keeps only the line carrying each group's highest RowNo, so a
            // deductee is built from its last line in the file. If two lines share a RowNo, both
            // survive the join.
            deductions26 = (from ded in deductions26
                   join de in deducteeList
                   on ded.RowNo equals de.RowNo
                   select ded).ToList();
        }
        else
        {
            deductions27 = (from ded in deductions27
                   join de in deducteeList
                   on ded.RowNo equals de.RowNo
                   select ded).ToList();
        }

        // The new rows take PANSTATUSID by parsing PANRefNo, which throws on non-numeric text.
        // ADDRESS joins five address parts with commas, so empty parts leave adjacent commas.
        if (formID == 2)//means (26Q)
        {
            // ToList runs the projection straight away, in list order, so serial and pan are
            // incremented in the same order as the deductions26 rows.
            var newDeductees = deductions26.Select(ded =>
                new
                {
                    BRANCHID = SessionHelper.Current.SelectedBranchID,
                    SERIALNO = ++serial,
                    COUNTRYID = -1,
                    DEDUCTEENAME = ded.DeducteeName,
                    ZIPCODE = ded.ZipCode,
                    STATEID = ded.StateCode,
                    EMAIL = ded.EmailAdd,
                    STDISDCODE = (ded.STDCode + ded.ISDCode),
                    PHONE1 = ded.Phone1,
                    PHONE2 = ded.Phone2,
                    MOBILE = ded.Mobile,
                    PANSTATUSID = Convert.ToInt32(ded.PANRefNo),
                    REMARKS = ded.Remarks,
                    PAN = ded.PAN,
                    ADDRESS = ded.FlatDoorBlockNo + "," + ded.NameOfPremisesBuilding + "," + ded.RoadStreetLane + "," + ded.AreaLocality + "," + ded.CityTownDistrict,
                    DEDUCTEECODE = pan++.ToString("D6"),
                    CATEGORYID = -1,
                    DEDUCTEEREFERENCENO_NEW = "",
                    RATE_NEW = (int?)null,
                    DATEEXEMPTIONAPPLICABLEFROM_NEW = (DateTime?)Convert.ToDateTime("01-01-1900"),
                    ISFORMCSOURCE = 1
                }).ToList();

            // On a failed insert the method stops here, and neither customer IDs nor NONEMPLOYEE
            // rows are written.
            if (!DB.BulkInsert(ToNullDataTable(newDeductees), "DEDUCTEE"))
            {
                return false;
            }
        }
        else if (formID == 3)//means (27Q)
        {
            // Same projection as the 26Q branch. serial and pan continue from the branch maximums
            // read above.
            var newDeductees = deductions27.Select(ded =>
                new
                {
                    BRANCHID = SessionHelper.Current.SelectedBranchID,
                    SERIALNO = ++serial,
                    COUNTRYID = -1,
                    DEDUCTEENAME = ded.DeducteeName,
                    ZIPCODE = ded.ZipCode,
                    STATEID = ded.StateCode,
                    EMAIL = ded.EmailAdd,
                    STDISDCODE = (ded.STDCode + ded.ISDCode),
                    PHONE1 = ded.Phone1,
                    PHONE2 = ded.Phone2,
                    MOBILE = ded.Mobile,
                    PANSTATUSID = Convert.ToInt32(ded.PANRefNo),
                    REMARKS = ded.Remarks,
                    PAN = ded.PAN,
                    ADDRESS = ded.FlatDoorBlockNo + "," + ded.NameOfPremisesBuilding + "," + ded.RoadStreetLane + "," + ded.AreaLocality + "," + ded.CityTownDistrict,
                    DEDUCTEECODE = pan++.ToString("D6"),
                    CATEGORYID = -1,
                    DEDUCTEEREFERENCENO_NEW = "",
                    RATE_NEW = (int?)null,
                    DATEEXEMPTIONAPPLICABLEFROM_NEW = (DateTime?)Convert.ToDateTime("01-01-1900"),
                    ISFORMCSOURCE = 1
                }).ToList();

            // As with 26Q, a failed DEDUCTEE insert ends the method with false.
            if (!DB.BulkInsert(ToNullDataTable(newDeductees), "DEDUCTEE"))
            {
                return false;
            }
        }

        // The customer IDs are given after the insert, so that the new deductees get theirs too.
        if (chkCustID.Checked)
        {
            // deductions26 or deductions27 now holds one line per deductee key, so each new
            // deductee gets one customer ID update.
            if (formID == 2)//means (26Q)
            {
                (deductions26.Select(ded => ded)).ToList().ForEach(AssignCustomID);
            }
            else
            {
                (deductions27.Select(ded => ded)).ToList().ForEach(AssignCustomID);
            }
        }

        // Stored deductees are read again, this time in mode 2, so the rows just inserted are
        // included. The form comes from the form dropdown, not from formID.
        DataTable deductees = new ImportExportFacade().GetExistingDeducteeDetail(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), 2);

        if (formID == 2)//means (26Q)
        {
            // A line is linked to a stored deductee only when name and PAN are exactly equal,
            // including case and spaces. If several stored deductees share a name and PAN, one
            // NONEMPLOYEE row is built for each of them.
            var newNonEmployees = from deductee in deductions26
                                  join emp in deductees.AsEnumerable()
                               on new
                               {
                                  Name= deductee.DeducteeName,
                                  Pan = deductee.PAN
                               } equals new
                                {
                                    Name = emp.Field<string>("NAME"),
                                    Pan = emp.Field<string>("PAN")
                                }
                                select new { DEDUCTEENAME = deductee.DeducteeSerialNo, BRANCHID = -1, DEDUCTEEID = emp.Field<int>("DEDUCTEEID"), RESIDENTIALSTATUSID = deductee.DeducteeCode, STATEMENTTYPEID = 1, CHECKTAXSTATUS = 1, CHECKTDSSTATUS = 0 };

            // A false result here comes after the DEDUCTEE rows of this call have already been
            // inserted.
            if (!DB.BulkInsert(ToNullDataTable(newNonEmployees), "NONEMPLOYEE"))
            {
                return false;
            }
        }
        else if (formID == 3)//means (27Q)
        {
            // Method-syntax form of the 26Q join, with the same name-and-PAN key and the same
            // projected columns.
            var newNonEmployees = deductions27.Join(deductees.AsEnumerable(),
                                           deductee => new
                                                           {
                                                             Name= deductee.DeducteeName,
                                                                Pan=deductee.PAN
                                                           },
                                                           emp => new
                                                           {
                                                                  Name=emp.Field<string>("NAME"),
                                                               Pan =emp.Field<string>("PAN")
                                                           },
                                            (deductee, emp) => new { DEDUCTEENAME = deductee.DeducteeSerialNo, BRANCHID = -1, DEDUCTEEID = emp.Field<int>("DEDUCTEEID"), RESIDENTIALSTATUSID = deductee.DeducteeCode, STATEMENTTYPEID = 1, CHECKTAXSTATUS = 1, CHECKTDSSTATUS = 0 });
            // A failed NONEMPLOYEE insert returns false, as in the 26Q branch.
            if (!DB.BulkInsert(ToNullDataTable(newNonEmployees), "NONEMPLOYEE"))
            {
                return false;
            }
        }

        // Reached only when every bulk insert that ran returned true.
        return true;

    }

    /// <summary>
    /// Import Deductions Sent Parameter deductions means List of 24Q or 26Q or 27Q data and the formID
    /// </summary>
    /// <param name="deductions"></param>
    /// <param name="formID"></param>
    /// <returns></returns>

    private bool ImportDeductions(object deductions, int formID)
    {
        {
            List<DeductionForm24> deductions24 = null;
            List<DeductionForm26> deductions26 = null;
            List<DeductionForm27> deductions27 = null;

            if (formID == 1)//means (24Q)
            {
                deductions24 = (List<DeductionForm24>)deductions;
            }
            else
                if (formID == 2)//means (26Q)
                {
                    deductions26 = (List<DeductionForm26>)deductions;
                }
                else
                    if (formID == 3)//means (27Q)
                    {
                        deductions27 = (List<DeductionForm27>)deductions;
                    }

            List<ImportDeduction> importedDeductions = new List<ImportDeduction>();
            List<DeductionForm24> D24_UpdateDeductions = new List<DeductionForm24>();
            List<DeductionForm26> D26_UpdateDeductions = new List<DeductionForm26>();
            List<DeductionForm27> D27_UpdateDeductions = new List<DeductionForm27>();
            List<DeductionForm24> D24_NewDeductions = new List<DeductionForm24>();
            List<DeductionForm26> D26_NewDeductions = new List<DeductionForm26>();
            List<DeductionForm27> D27_NewDeductions = new List<DeductionForm27>();
            // Starts true, so an import with nothing to update or create reports success.
            bool success = true;
            // With the delete box unchecked, lines are split against the deductions already stored
            // for the chosen form and quarter. With it checked, every line is created.
            if (!chkDeleteRecords.Checked)
            {
                //Code Added For Supplementary Returns
                List<int> deductionSrno = new ImportExportFacade().GetExistingDeductionSerialNo(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value));
                // Stored serial numbers are wrapped in ImportDeduction so they can be compared
                // with the file's lines by Intersect and Except. How the two lists match depends
                // on ImportDeduction's own equality.
                List<ImportDeduction> dbDeductionList = deductionSrno.Select(sno => new ImportDeduction { DeductionSerialNo = sno }).ToList();
                if (formID == 1)//means (24Q)
                {
                    // Only the deduction serial number is carried, because the split is decided by
                    // that number alone.
                    importedDeductions = deductions24.Select(sno => new ImportDeduction { DeductionSerialNo = sno.DeductionSerialNo }).ToList();
                }
                else
                    if (formID == 2)//means (26Q)
                    {
                        importedDeductions = deductions26.Select(sno => new ImportDeduction { DeductionSerialNo = sno.DeductionSerialNo }).ToList();
                    }
                    else
                    {
                        importedDeductions = deductions27.Select(sno => new ImportDeduction { DeductionSerialNo = sno.DeductionSerialNo }).ToList();
                    }

                //Found Common Deductions to Update
                IEnumerable<ImportDeduction> updateDeductions=importedDeductions.Intersect(dbDeductionList);
                // Except and Intersect both return distinct values. A serial number that appears
                // twice in the file is listed once here, yet the later join still brings back both
                // lines.
                var newDeductions = importedDeductions.Except(dbDeductionList).ToList();

                // updateDeductions is lazy, so Count runs the intersection, and the join below
                // runs it again.
                if (updateDeductions.Count() > 0)
                {
                    if (formID == 1)//means (24Q)
                    {
                        // The join takes the full file lines whose serial number is already
                        // stored. Every line with such a number is included, duplicates too.
                        D24_UpdateDeductions = deductions24.Join(updateDeductions,
                                                      ded => ded.DeductionSerialNo,
                                                      ex => ex.DeductionSerialNo,
                                                      (ded, ex) => ded).ToList();
                        // The update is scoped by the selected branch and the form and quarter
                        // dropdowns. Its result decides whether new deductions are created below.
                        success = new ImportExportFacade().UpdateDeductionDetail(ToNullDataTable(D24_UpdateDeductions), SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value));
                    }
                    else if (formID == 2)//means (26Q)
                    {
                        // When no queue path is set, the update runs in this request. Otherwise
                        // the file is handed to the queue and success stays true, so the new
                        // deductions below are still created now.
                        if (string.IsNullOrEmpty(queuePath))
                        {
                            D26_UpdateDeductions = deductions26.Join(updateDeductions,
                                           ded => ded.DeductionSerialNo,
                                           ex => ex.DeductionSerialNo,
                                           (ded, ex) => ded).ToList();
                            success = new ImportExportFacade().UpdateDeductionDetail(ToNullDataTable(D26_UpdateDeductions), SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value));
                        }
                        else
                        {
                            lblImportStatus.Text = "Under Progress...";
                            // The branch's current request is marked before the file path is
                            // queued. success is not changed, so the status label reads "Under
                            // Progress..." while new lines are still created in this request.
                            new ImportExportFacade().UpdateCurReqForNew(SessionHelper.Current.SelectedBranchID);
                            // Only the file path goes to the queue; the matched lines are not
                            // built in this branch.
                            SendMessageToQueue(filePath);
                        }


                    }
                    else
                    {
                        // Same queue rule as 26Q. With no queue path, the update runs in this
                        // request and sets success.
                        if (string.IsNullOrEmpty(queuePath))
                        {
                        D27_UpdateDeductions = deductions27.Join(updateDeductions,
                                                      ded => ded.DeductionSerialNo,
                                                      ex => ex.DeductionSerialNo,
                                                      (ded, ex) => ded).ToList();
                        success = new ImportExportFacade().UpdateDeductionDetail(ToNullDataTable(D27_UpdateDeductions), SessionHelper.Current.SelectedBranchID, Convert.ToInt32(cmbForm.SelectedItem.Value), Convert.ToInt32(cmbQuarter.SelectedItem.Value));
                        }
                        else
                        {
                            lblImportStatus.Text = "Under Progress...";
                            new ImportExportFacade().UpdateCurReqForNew(SessionHelper.Current.SelectedBranchID);
                            SendMessageToQueue(filePath);

                        }
                    }
                }

                // newDeductions was materialised with ToList, so this count does not rerun Except.
                if (newDeductions.Count() > 0)
                {
                    // A failed update skips creation. For example, if UpdateDeductionDetail
                    // returns false, no new deduction is created and false is returned.
                    if (success)
                    {

                        //Getting deduction details

                        if (formID == 1)//means (24Q)
                        {
                            // Joining on serial number picks the file lines that are not yet
                            // stored, and these go to CreateDeductionList.
                            D24_NewDeductions = deductions24.Join(newDeductions,
                                         deduction => deduction.DeductionSerialNo,
                                         ex => ex.DeductionSerialNo,
                                         (deduction, ex) => deduction).ToList();

                            // The method's result becomes the overall result for 24Q.
                            success = CreateDeductionList(D24_NewDeductions);
                        }
                        else if (formID == 2)//means (26Q)
                        {

                            D26_NewDeductions = deductions26.Join(newDeductions,
                                         deduction => deduction.DeductionSerialNo,
                                         ex => ex.DeductionSerialNo,
                                         (deduction, ex) => deduction).ToList();
                            // Same creation step for 26Q lines.
                            success = CreateDeductionList(D26_NewDeductions);
                        }
                        else
                        {
                            D27_NewDeductions = deductions27.Join(newDeductions,
                                         deduction => deduction.DeductionSerialNo,
                                         ex => ex.DeductionSerialNo,
                                         (deduction, ex) => deduction).ToList();
                            // Same creation step for 27Q lines.
                            success = CreateDeductionList(D27_NewDeductions);
                        }
                    }
                }

            }
            else
            {
                // With the delete box checked, the whole list is created without any comparison
                // against stored serial numbers.
                if (formID == 1)//means (24Q)
                {
                    // IsSequenceCorrect decides whether the lines go to CreateDeductionList or
                    // CreateDeductionListVB. The same test is made for each form.
                    if (new ImportFVUFacade().IsSequenceCorrect())
                    {
                        success = CreateDeductionList(deductions24);
                    }
                    else
                    {
                        success = CreateDeductionListVB(deductions24);
                    }
                }
                else if (formID == 2)//means (26Q)
                {
                    // Same choice between the two creation methods for 26Q lines.
                    if (new ImportFVUFacade().IsSequenceCorrect())
                    {
                        success = CreateDeductionList(deductions26);
                    }
                    else
                    {
                        success = CreateDeductionListVB(deductions26);
                    }
                }
                else
                {
                    // Same choice for 27Q lines.
                    if (new ImportFVUFacade().IsSequenceCorrect())
                    {
                        success = CreateDeductionList(deductions27);
                    }
                    else
                    {
                        success = CreateDeductionListVB(deductions27);
                    }
                }
            }

            // In the update path, a queued hand-off still counts as success, so the result covers
            // only the steps that ran in this request.
            return success;
        }

    }
    #endregion

}
