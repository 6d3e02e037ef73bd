-- Schema of the import screen's SQLite database.
-- Run once, when the database file named by the connection string "System.Data.SqlClient"
-- (Web.config) does not exist yet.
--
-- The record tables hold the columns the import writes, named as the code names them. The
-- pieces of the import come from different versions, so one table often has two or more
-- columns for one thing (DEDUCTEE: m_Name, DeducteeName); the facades read back from
-- whichever column holds the value. Each record table's own key is assigned here
-- (INTEGER PRIMARY KEY AUTOINCREMENT), never taken from an inserted row.
-- The other tables hold what the facades look up: deductors, branches, settings, import
-- status, locks, returns filed, user features and the master lists.

-- ---------------------------------------------------------------------------------------
-- Records written by the import
-- ---------------------------------------------------------------------------------------

CREATE TABLE CHALLANDETAIL (
    CHALLANID INTEGER PRIMARY KEY AUTOINCREMENT,
    m_ChallanSerialNumber, BranchId, m_ChallanID, m_Quarter, m_Form, m_DefaultDeduction,
    m_LinkDeductionCount, m_IsNillChallan, m_IsUpdateChallan, m_PaymentMode, m_ChallanNumber, m_BankChallanNumber,
    m_TVoucherNumber, m_TransferVoucherNumber, m_BankBranchId, m_BankBranchCode, m_DateOfPayment, m_DateOfBankChallan,
    m_DateOfDebit, m_MinorHeadID, m_IncomeTax, m_SurchargeAmount, m_EducationalCessAmount, m_InterestAmount,
    m_PenaltyAmount, m_OtherAmount, m_TotalTaxDeduction, m_TotalChallanAmount, m_MinorHead, m_ChequeNumber,
    m_ChequeDate, m_BankNameIfCheque, m_BankBranchAddressIfCheque, m_BankBranchNameIfCheque, m_PassThroughState, m_OltfReceiptNumber,
    m_OltfDateTime, m_CorporateType, m_FileName, m_FvuVer, m_SolnType, m_SerialNumOfReturn,
    m_Fee, m_ChallanDetailMinor
);

CREATE TABLE DEDUCTEE (
    DEDUCTEEID INTEGER PRIMARY KEY AUTOINCREMENT,
    BranchID, Salutation, DeducteeName, PAN, PANReference, Address1,
    Address2, Address3, Address4, Address5, State, PinCode,
    ReferenceNumber, Phone, Email, RecUserID, RecDateTime, Status,
    AlteredDateTime, AlteredUserID, AlteredStatus, m_BranchId, m_FormId, m_DeducteeType,
    m_Name, m_Initial, m_PAN, m_PANReference, m_ReferenceNo, m_DeductorStatus,
    m_DeducteeStatus, m_DOB, m_DOBLocation, m_Gender, m_SeniorCitizen, m_HalfYearlyCertNumber,
    m_SerialNumber, m_MinNoOfRows, SERIALNO, COUNTRYID, ZIPCODE, STATEID,
    STDISDCODE, PHONE1, PHONE2, MOBILE, PANSTATUSID, REMARKS,
    ADDRESS, DEDUCTEECODE, CATEGORYID, DEDUCTEEREFERENCENO_NEW, RATE_NEW, DATEEXEMPTIONAPPLICABLEFROM_NEW,
    ISFORMCSOURCE, REFERENCENO
);

CREATE TABLE EMPLOYEE (
    EMPLOYEEID INTEGER PRIMARY KEY AUTOINCREMENT,
    SerialNumber, DeducteeID, Designation, "From", "To", Gender,
    SeniorCitizen, EmployeeSerNo, LinkDeducteeID, EmpDetailDeducteeID, EmpDetailDesignation, EmpDetailEmploymentFrom,
    EmpDetailEmploymentTo, EmpDetailGender, EmpDetailSeniorCitizen
);

CREATE TABLE NONEMPLOYEE (
    NONEMPLOYEEID INTEGER PRIMARY KEY AUTOINCREMENT,
    DEDUCTEENAME, BRANCHID, DEDUCTEEID, RESIDENTIALSTATUSID, STATEMENTTYPEID, CHECKTAXSTATUS,
    CHECKTDSSTATUS
);

CREATE TABLE DEDUCTIONDETAIL (
    DEDUCTIONID INTEGER PRIMARY KEY AUTOINCREMENT,
    DeductionSerialNo, ChallanID, Quarter, BranchID, FormID, DeducteeID,
    AckID, AckNo, RecordStatusCode, DeducteeCode, ControllingCCode, DeducteeCitizenCode,
    TaxAmount, SurchargeAmount, EducationCessAmount, SubTotalAmount, TotalTaxDeposited, DeductionDate,
    TaxDeductedDate, SectionID, IncomeTaxRate, SurchargeRate, CessRate, TotalTaxRate,
    NonDeductionReason, SubBranchID, CompanyID, CompanyName, StatusID, AckType,
    IncomeTaxDeducted, SurchargeDeducted, CessDeducted, TotalTax, SerialNo, RequestQueueID,
    ADDITIONALFIELD1, ADDITIONALFIELD2, ADDITIONALFIELD3, ADDITIONALFIELD4, ADDITIONALFIELD5, ADDITIONALFIELD6,
    ADDITIONALFIELD7, ADDITIONALFIELD8, ADDITIONALFIELD9, ADDITIONALFIELD10, ADDITIONALFIELD11, ADDITIONALFIELD12,
    ADDITIONALFIELD13, ADDITIONALFIELD14, ADDITIONALFIELD15, ADDITIONALFIELD16, ADDITIONALFIELD17, ADDITIONALFIELD18,
    ADDITIONALFIELD19, ADDITIONALFIELD20, ADDITIONALFIELD21, ADDITIONALFIELD22, ADDITIONALFIELD23, ADDITIONALFIELD24,
    ADDITIONALFIELD25, ADDITIONALFIELD26, ADDITIONALFIELD27, ADDITIONALFIELD28, ADDITIONALFIELD29, ADDITIONALFIELD30,
    ADDITIONALFIELD31, ADDITIONALFIELD32, ADDITIONALFIELD33, ADDITIONALFIELD34, ADDITIONALFIELD35, ADDITIONALFIELD36,
    ADDITIONALFIELD37, ADDITIONALFIELD38, ADDITIONALFIELD39, ADDITIONALFIELD40, ADDITIONALFIELD41, ADDITIONALFIELD42,
    ERETURNID, CHALLANSERIALNO, BATCHNO, CERTNOCOMBINED, CERTNO, CHALLANSTATUS,
    IDENTITYNO, INCOMETAXAMOUNT, SURCHARGE, CESSAMOUNT, TOTALAMOUNT, FEEAMOUNT,
    PAYMENTDATE, INTERESTRATE, ELIGIBLESURCHARGERATE, SECTIONWISEREMARKS, NONDEDUCTIONCONCATENATEDREASONS, GRIDSERIALNO,
    REMARKS, REPROCESS, IDENTITYNO_MATCHED, SALARYSLABID, HIGHERRATE, HIGHERRATEADDEDSALARY,
    PANMATCHED, AADHAARNOTIFICATIONSTATUS, ISONLYFORMATTING, LINKEDCHALLANSERIALNO, BASICSTANDARDDEDUCTION, SALARYINCLUDINGNONTDSCOMPONENTS,
    TOTALDEDUCTIONS, TOTALCHAPTERVIADEDUCTIONAFTERBS, ISPAN206AB, PANCATEGORYID, DEDUCTIONBASED206ABID, ISFOR271H,
    FORM24TYPE, TOTALCHAPTERVIADEDUCTION, ISIMPORTED, CORRECTEDDEDUCTIONDATE, OLDSTATUSID, OLDCHALLANSERIALNO,
    OLDDEDUCTEEID, RECORDTYPE, TOTALTAXCREDIT, POINT206ABTAXCREDIT, BSRCODE, TDSREMITTANCEDATE,
    UPLOADSERIALNO, CERTNO_COMBINED, SECTIONINDEX, NATUREOFDEDUCTIONID, ACKNOWLEDGEMENTNO, CORRECTREASON,
    CORRECTEDACKNOWLDGEMENTNO, CODE, SCAMOUNT, EDUCESSAMOUNT, INCOMETAXLIABILITY, AmountOfPayment,
    PAIDDATE, TAXRATE, BASICRATE, INTERESTINDEX, CHEQUENO, INCOMETAXCHEQUENO,
    CERTIFICATE, DETAILINDEX, INTERESTINCOMETAX, INTERESTSURCHARGE, INTERESTCESS, INTERESTOTHERS,
    INTERESTCURRENT, INTERESTJOURNALNO, SYSTEMTYPEID, WITHOTHERSAPPLICABLE, DDOOTHERSAPPLICABLE, PERSONALDETAILID,
    ADDRESSID, PROSECUTIONID, PRECHALLANINTERESTID, CHALLANCLEARANCEINTERESTID, ZONEID, CHALLANPAIDAMT,
    INTERESTFROMDATE, INTERESTTODATE, ASSESSINGOFFICERID, CIRCLEID, ROUNDINGOFF, REFERENCEID,
    ASSESSMENTYEAR, TAXAMOUNTASPERTAXCREDIT, CREDITFORTAXDEDUCTEDEMPLOYER, REMARK, CHEQUEDATE, CERTIFICATENOOUT,
    ID, DEDUCTEETYPE, DEDUCTEENAME, CALLERSNAME, CALLERSERIAL, CUSTOMID,
    TOTALAMOUNTDEDUCTED, DATEAMOUNTPAID, MINIMUMALTREQD, PERMANATIONACCOUNTNOID, EDUCESSRATE, FINALINTRATEAPPLIED,
    CRITERIAFlag, PANID, DEDUCTEENAME1, DEDUCTEETYPE1, DTAAResidencyFlag, ACTIONAMOUNT,
    TOTALTAXAMOUNT, TOTALACTIONAMOUNTDEDUCTED, DEDUCTEESERIALNO, BALANCEAMOUNT, LowerDeductionMethod, PANException1,
    PANException2, PANException3, PANException4, ExemptionTransactionSeqNo, ExemptionFileUploadID, ExemptionFileVersion,
    ExemptionRemittanceDate, ExemptionLowDedAmount, ExemptionScanDate, LowDedSubmissionDate, LowDedExemptionStatus, CertValidFrom,
    CertValidUpto, EmployerCertNo, IssuedByAO, AnnualPerquisite, AnnualProfitsInLieu, NameOfTax,
    CertificateDate, EmployerPAN, EmployerName, EmployerAdd, TransMode, WarrentDate,
    OverrideFlag, TANImpFlag, Manual, OldChallanID, OldChallanidSerialNo, dedforcde,
    Typeofempexpaa, payeecountrycode, StateAlphaCode, StateCode, ddo_tan, ddo_name,
    ddo_add, AMTCASHDRAWN, DetailedDeductionID, EntryType, CertCode, TANOfTheCollector,
    AmountOfTheTaxCollected, TotalAmountPaidByTheDeductee, BankReceiptNo, TaxDeductedAtSource, SurchargeDeductedAtSource, CessDeductedAtSource,
    AmountDeductedAtSource, AmountPaid, DateOfPayment, TaxDepositDate, DeductionTime, StatusFlag,
    PANStatus, TotalTaxDeducted, TotalSurchargeDeducted, TotalCessDeducted, TotalDeducted, TotalAmountPaid,
    DepositNoteNo, DeductionMode, InterestID, PenaltyID, OtherAmountID, LowerDedRec,
    OtherAmount, Interest, Penalty, SalarySlab, SalaryAmount, OtherIncomeDate,
    OtherAmountDate, Payment_SlNo, TransReason, AdditionalChallanSr, TDSRate, LowerIncomeTaxRate,
    VehicleNo, InvestmentDate, ExemptionAmount, CertificateNo, BinderNo, BinderText,
    SubChallanOrder, TaxonSalary, TaxReducted, SalarySalabDepartmentID, BookIdentification, SectionalVetting,
    ExemptThresholdLimitID, InvestmentUlt, AssetCode, ImpSlNo, Department, HigherDedNonDed,
    ReasonText, BankName, BankBranchName, AmountCashDrawn
);

CREATE TABLE DEDCHALINK (
    DEDCHALINKID INTEGER PRIMARY KEY AUTOINCREMENT,
    DeductionID, ChallanID, BranchID, ERETURNID, DeductionDetailID, DEDUCTIONLINKID,
    ID, DDLinkID
);

CREATE TABLE SALARYDETAIL (
    SALARYDETAILID INTEGER PRIMARY KEY AUTOINCREMENT,
    DeducteeID, BranchID, BasicSalary, TaxableAllowance, PerkWhereAccIsUnfurnished, PerkFurnishedValue,
    CostOfFurniture, FurnitureRentals, PerquisiteValueOfFurniture, PerkFurnishedTotal, RentPaidByEmployee, ValueOfPerquisites,
    Conveyance, Remuneration, TaxableLTC, OtherBenefits, PFInExcessOf12Perc, ExcessInterestCredited,
    TaxablePerquisites, TotalPerquisites, ExemptedAllowances, GrossSalary, DeductionUnderSection16, IncomeFromSalaries,
    OtherIncomeOpted, SalaryFromPrevEmployment, IncomeFromHouseProperty, IncomeFromBusiness, CapitalGains, IncomeFormOtherSources,
    OtherIncome, GrossTotalIncome, TotalDedUnderChapter6A, TotalTaxableIncome, TaxOnTotalIncome, Surcharge,
    EducationCess, TotalITPayable, ReliefUnderSection89, NetTaxPayable, IncomeTaxDeducted, SurchargeDeducted,
    EducationCessDeducted, PrevEmpIncomeTax, PrevEmpSurcharge, PrevEmpCess, ManualIncomeTax, ManualSurcharge,
    ManualCess, TotalTDS, TaxPayable, Exemption87A, CreditUS87A, NatureID,
    NatureID1, PANLL1, NameLL1, PANLL2, NameLL2, PANLL3,
    NameLL3, PANLL4, NameLL4, IsAuditRequired, RecUserID, PANLend1,
    NameLend1, PANLend2, NameLend2, PANLend3, NameLend3, PANLend4,
    NameLend4, IsSalaryAuditRequired, SAFName, SAFFromDate, SAFToDate, SAFAmtRePaid,
    SAFTaxRate, SAFTaxAmtDeposited
);

CREATE TABLE CHAPTERVIADETAIL (
    CHAPTERVIADETAILID INTEGER PRIMARY KEY AUTOINCREMENT,
    SalaryDetailID, SalarySectionID, GrossAmount, QualifyingAmount, DeductibleAmount
);

CREATE TABLE SECTION16DETAIL (
    SECTION16DETAILID INTEGER PRIMARY KEY AUTOINCREMENT,
    SalaryDetailID, SalarySectionId, Amount
);

CREATE TABLE SECTION10DETAIL (
    SECTION10DETAILID INTEGER PRIMARY KEY AUTOINCREMENT,
    SalaryDetailID, SalarySectionId, Amount, Remarks
);

-- ---------------------------------------------------------------------------------------
-- Read-back views: one name for each thing, taken from whichever column an insert filled
-- ---------------------------------------------------------------------------------------

CREATE INDEX IX_EMPLOYEE_DEDUCTEEID ON EMPLOYEE (DeducteeID);
CREATE INDEX IX_EMPLOYEE_EMPDETAILDEDUCTEEID ON EMPLOYEE (EmpDetailDeducteeID);
CREATE INDEX IX_NONEMPLOYEE_DEDUCTEEID ON NONEMPLOYEE (DEDUCTEEID);
CREATE INDEX IX_DEDUCTIONDETAIL_BRANCH ON DEDUCTIONDETAIL (BranchID, FormID, Quarter);
CREATE INDEX IX_CHALLANDETAIL_BRANCH ON CHALLANDETAIL (BranchId, m_Form, m_Quarter);

-- Deductees. FORMID: the form written with the row (24Q), 1 for an employee, else NULL (a
-- 26Q/27Q deductee). SERIALNO: the deductee serial number of the file, kept in NONEMPLOYEE
-- (26Q/27Q, column DEDUCTEENAME), EMPLOYEE (24Q and salary) or the deductee row itself.
CREATE VIEW DEDUCTEEVIEW AS
SELECT D.DEDUCTEEID,
       COALESCE(D.BranchID, D.m_BranchId) AS BRANCHID,
       COALESCE(D.m_FormId, CASE WHEN EXISTS (SELECT 1 FROM EMPLOYEE E WHERE E.DeducteeID = D.DEDUCTEEID OR E.EmpDetailDeducteeID = D.DEDUCTEEID) THEN 1 END) AS FORMID,
       CASE WHEN EXISTS (SELECT 1 FROM NONEMPLOYEE N WHERE N.DEDUCTEEID = D.DEDUCTEEID) THEN 1 ELSE 0 END AS ISNONEMPLOYEE,
       COALESCE(D.DeducteeName, D.m_Name, '') AS NAME,
       COALESCE(D.PAN, D.m_PAN, '') AS PAN,
       COALESCE(NULLIF(D.PANReference, ''), NULLIF(D.m_PANReference, ''), '') AS PANREFERENCE,
       COALESCE(NULLIF(D.REFERENCENO, ''), NULLIF(D.ReferenceNumber, ''), NULLIF(D.m_ReferenceNo, ''), '') AS REFERENCENO,
       CAST(COALESCE(
           (SELECT N.DEDUCTEENAME FROM NONEMPLOYEE N WHERE N.DEDUCTEEID = D.DEDUCTEEID ORDER BY N.NONEMPLOYEEID DESC LIMIT 1),
           (SELECT COALESCE(NULLIF(E.SerialNumber, 0), NULLIF(E.EmployeeSerNo, 0)) FROM EMPLOYEE E
             WHERE E.DeducteeID = D.DEDUCTEEID OR E.EmpDetailDeducteeID = D.DEDUCTEEID ORDER BY E.EMPLOYEEID DESC LIMIT 1),
           NULLIF(D.m_SerialNumber, 0), D.SERIALNO, 0) AS INTEGER) AS SERIALNO
FROM DEDUCTEE D;

-- Deductions. SERIALNO: the deduction serial number of the file. TDS: income tax, surcharge
-- and cess deducted. ERETURNID: 0 (rows are not tied to a generated return here).
CREATE VIEW DEDUCTIONVIEW AS
SELECT DEDUCTIONID, BranchID AS BRANCHID, FormID AS FORMID, Quarter AS QUARTER,
       CAST(COALESCE(SERIALNO, DeductionSerialNo, 0) AS INTEGER) AS SERIALNO,
       DeducteeID AS DEDUCTEEID, COALESCE(SectionID, PERMANATIONACCOUNTNOID) AS SECTIONID,
       COALESCE(INCOMETAXAMOUNT, TaxAmount, TaxDeductedAtSource, 0)
         + COALESCE(SURCHARGE, SCAMOUNT, SurchargeAmount, SurchargeDeductedAtSource, 0)
         + COALESCE(CESSAMOUNT, EDUCESSAMOUNT, EducationCessAmount, CessDeductedAtSource, 0) AS TDS,
       0 AS ERETURNID
FROM DEDUCTIONDETAIL;

-- Challans. ISAUTOGENERATED: made by the product itself (m_DefaultDeduction 1), not imported.
CREATE VIEW CHALLANVIEW AS
SELECT CHALLANID, BranchId AS BRANCHID, m_Form AS FORMID, m_Quarter AS QUARTER,
       CAST(COALESCE(m_ChallanSerialNumber, 0) AS INTEGER) AS SERIALNO,
       m_MinorHeadID AS SECTIONID, COALESCE(m_DefaultDeduction, 0) AS ISAUTOGENERATED, 0 AS ERETURNID
FROM CHALLANDETAIL;

-- Deduction-challan links; one layout writes the deduction into DeductionDetailID and -1 into DeductionID
CREATE VIEW LINKVIEW AS
SELECT DEDCHALINKID, COALESCE(NULLIF(DeductionID, -1), DeductionDetailID) AS DEDUCTIONID, ChallanID AS CHALLANID, BranchID AS BRANCHID
FROM DEDCHALINK;

-- ---------------------------------------------------------------------------------------
-- Branches, deductors, settings and import state
-- ---------------------------------------------------------------------------------------

-- A branch of the company; Code marks the branch in UserFiles\brimp.txt and in deductee lists
CREATE TABLE COMPANYBRANCH (
    BRANCHID INTEGER PRIMARY KEY AUTOINCREMENT,
    CODE TEXT NOT NULL,
    NAME TEXT
);

-- The deductor of a branch for a form (1 24Q, 2 26Q, 3 27Q, 4 27EQ) and quarter (1-4)
CREATE TABLE DEDUCTOR (
    DEDUCTORID INTEGER PRIMARY KEY AUTOINCREMENT,
    BRANCHID INTEGER NOT NULL,
    FORMID INTEGER NOT NULL,
    QUARTER INTEGER NOT NULL,
    NAME TEXT,
    TAN TEXT,
    PAN TEXT,
    -- 1: non-government (Form 24Q section 92B), 2: government (92A)
    STATUSID INTEGER NOT NULL DEFAULT 1,
    DEDUCTORTYPEID INTEGER NOT NULL DEFAULT 1
);

-- One row: the settings every branch shares
CREATE TABLE DEFAULTSETTINGS (
    ALLOW92A92B INTEGER NOT NULL DEFAULT 0,
    BLOCKSALMODIFICATION INTEGER NOT NULL DEFAULT 0,
    LOCKQ1 INTEGER NOT NULL DEFAULT 0,
    LOCKQ2 INTEGER NOT NULL DEFAULT 0,
    LOCKQ3 INTEGER NOT NULL DEFAULT 0,
    LOCKQ4 INTEGER NOT NULL DEFAULT 0
);

-- Queued import requests and their state (CURSTATUS: 0 none, 1 queued, 2 imported, 3 failed)
CREATE TABLE IMPORTSTATUS (
    IMPORTSTATUSID INTEGER PRIMARY KEY AUTOINCREMENT,
    BRANCHID INTEGER NOT NULL,
    MONTHID INTEGER,
    ISVALID INTEGER NOT NULL DEFAULT 0,
    ISREQUESTACTIVE INTEGER NOT NULL DEFAULT 1,
    QUEUEID TEXT,
    CURSTATUS INTEGER NOT NULL DEFAULT 1,
    IMPORTEDDATE DATETIME
);

-- A branch's form and quarter locked in Bulk Challan
CREATE TABLE BULKCHALLANLOCK (
    BRANCHID INTEGER NOT NULL,
    FORMID INTEGER NOT NULL,
    QUARTER INTEGER NOT NULL
);

-- A branch's form and quarter whose regular or correction return has been generated
CREATE TABLE RETURNFILED (
    BRANCHID INTEGER NOT NULL,
    FORMID INTEGER NOT NULL,
    QUARTER INTEGER NOT NULL,
    FILEDDATE DATETIME
);

-- Users; EXCLUDECHALLAN: the user may use every section where only the exclusion register is licensed
CREATE TABLE USERS (
    USERID INTEGER PRIMARY KEY,
    NAME TEXT,
    EXCLUDECHALLAN INTEGER NOT NULL DEFAULT 0
);

-- The features of a user's role (FEATURENAME as the Feature enum names it, e.g. UploadDataThroughExcel)
CREATE TABLE USERFEATURE (
    USERID INTEGER NOT NULL,
    FEATURENAME TEXT NOT NULL,
    ISASSIGNED INTEGER NOT NULL DEFAULT 1
);

-- ---------------------------------------------------------------------------------------
-- Master lists (the import looks these up by name)
-- ---------------------------------------------------------------------------------------

CREATE TABLE STATE (
    STATEID INTEGER PRIMARY KEY,
    STATENAME TEXT NOT NULL
);

-- Bank branches by BSR code (the challan sheet names the bank by its BSR code)
CREATE TABLE BANK (
    BANKID INTEGER PRIMARY KEY AUTOINCREMENT,
    BANKCODE TEXT NOT NULL,
    BANKNAME TEXT
);

-- Tax sections per form (FORMTYPE 1 24Q, 2 26Q, 3 27Q, 4 27EQ). Form 24Q cells name a section
-- as SECTIONNAME-TAXNAME (e.g. 92B-SALARY); the other forms by SECTIONNAME alone.
-- A section has one SECTIONID in every form it belongs to. The import checks some by number: for
-- Form 24Q the SECTIONID equals the deductor status (1 92B, 2 92A); 3 193 and 5 194A (exclusion
-- register), 16 194J (software vendor), 17 195, 23 194-I(a) and 24 194-I(b) (may link to a 15 194I challan).
CREATE TABLE TAXSECTION (
    SECTIONID INTEGER NOT NULL,
    FORMTYPE INTEGER NOT NULL,
    SECTIONNAME TEXT NOT NULL,
    TAXNAME TEXT,
    PRIMARY KEY (SECTIONID, FORMTYPE)
);

-- Salary sections: Section 16, Chapter VI-A and Section 10. The salary import checks some by ID.
CREATE TABLE SALARYSECTION (
    SECTIONID INTEGER PRIMARY KEY,
    SECTIONNAME TEXT NOT NULL
);

CREATE TABLE COUNTRY (
    COUNTRYCODE INTEGER PRIMARY KEY,
    COUNTRYNAME TEXT NOT NULL
);

-- Nature of remittance (Form 27Q)
CREATE TABLE REMITTANCE (
    ID INTEGER PRIMARY KEY,
    PARTICULARS TEXT NOT NULL
);

CREATE TABLE DEDUCTORTYPE (
    DEDUCTORTYPEID INTEGER PRIMARY KEY,
    CATEGORYCODE TEXT NOT NULL,
    NAME TEXT
);

-- ---------------------------------------------------------------------------------------
-- Rows
-- ---------------------------------------------------------------------------------------

INSERT INTO DEFAULTSETTINGS (ALLOW92A92B, BLOCKSALMODIFICATION, LOCKQ1, LOCKQ2, LOCKQ3, LOCKQ4) VALUES (0, 0, 0, 0, 0, 0);

INSERT INTO STATE (STATEID, STATENAME) VALUES
    (1, 'ANDAMAN AND NICOBAR ISLANDS'), (2, 'ANDHRA PRADESH'), (3, 'ARUNACHAL PRADESH'), (4, 'ASSAM'),
    (5, 'BIHAR'), (6, 'CHANDIGARH'), (7, 'DADRA AND NAGAR HAVELI'), (8, 'DAMAN AND DIU'),
    (9, 'DELHI'), (10, 'GOA'), (11, 'GUJARAT'), (12, 'HARYANA'),
    (13, 'HIMACHAL PRADESH'), (14, 'JAMMU AND KASHMIR'), (15, 'KARNATAKA'), (16, 'KERALA'),
    (17, 'LAKSHADWEEP'), (18, 'MADHYA PRADESH'), (19, 'MAHARASHTRA'), (20, 'MANIPUR'),
    (21, 'MEGHALAYA'), (22, 'MIZORAM'), (23, 'NAGALAND'), (24, 'ODISHA'),
    (25, 'PUDUCHERRY'), (26, 'PUNJAB'), (27, 'RAJASTHAN'), (28, 'SIKKIM'),
    (29, 'TAMIL NADU'), (30, 'TRIPURA'), (31, 'UTTAR PRADESH'), (32, 'WEST BENGAL'),
    (33, 'CHHATTISGARH'), (34, 'UTTARAKHAND'), (35, 'JHARKHAND'), (36, 'TELANGANA'),
    (37, 'LADAKH'), (99, 'FOREIGN');

-- Example BSR codes (seven digits); add the bank branches the challans name
INSERT INTO BANK (BANKCODE, BANKNAME) VALUES
    ('0510308', 'STATE BANK OF INDIA'),
    ('0240020', 'HDFC BANK'),
    ('6360218', 'ICICI BANK'),
    ('6910013', 'AXIS BANK'),
    ('0280002', 'PUNJAB NATIONAL BANK'),
    ('0200001', 'BANK OF BARODA'),
    ('0230001', 'CANARA BANK');

INSERT INTO TAXSECTION (SECTIONID, FORMTYPE, SECTIONNAME, TAXNAME) VALUES
    (1, 1, '92B', 'SALARY'),
    (2, 1, '92A', 'SALARY'),
    (18, 1, '92C', 'SALARY'),
    (3, 2, '193', 'INTEREST ON SECURITIES'),
    (4, 2, '194', 'DIVIDENDS'),
    (5, 2, '194A', 'INTEREST OTHER THAN INTEREST ON SECURITIES'),
    (6, 2, '194B', 'WINNINGS FROM LOTTERIES AND CROSSWORD PUZZLES'),
    (7, 2, '194BB', 'WINNINGS FROM HORSE RACE'),
    (8, 2, '194C', 'PAYMENTS TO CONTRACTORS'),
    (9, 2, '194D', 'INSURANCE COMMISSION'),
    (10, 2, '194E', 'PAYMENTS TO NON-RESIDENT SPORTSMEN'),
    (11, 2, '194EE', 'PAYMENTS OUT OF DEPOSITS UNDER NSS'),
    (12, 2, '194F', 'REPURCHASE OF UNITS BY MUTUAL FUND'),
    (13, 2, '194G', 'COMMISSION ON SALE OF LOTTERY TICKETS'),
    (14, 2, '194H', 'COMMISSION OR BROKERAGE'),
    (15, 2, '194I', 'RENT'),
    (16, 2, '194J', 'FEES FOR PROFESSIONAL OR TECHNICAL SERVICES'),
    (19, 2, '192A', 'PAYMENT OF ACCUMULATED PF BALANCE'),
    (20, 2, '194DA', 'PAYMENT IN RESPECT OF LIFE INSURANCE POLICY'),
    (21, 2, '194IA', 'TRANSFER OF IMMOVABLE PROPERTY'),
    (22, 2, '194IB', 'RENT BY INDIVIDUALS OR HUF'),
    (23, 2, '194-I(a)', 'RENT ON PLANT, MACHINERY OR EQUIPMENT'),
    (24, 2, '194-I(b)', 'RENT ON LAND, BUILDING OR FURNITURE'),
    (25, 2, '194LA', 'COMPENSATION ON ACQUISITION OF IMMOVABLE PROPERTY'),
    (26, 2, '194M', 'PAYMENTS BY INDIVIDUALS OR HUF TO CONTRACTORS AND PROFESSIONALS'),
    (27, 2, '194N', 'CASH WITHDRAWAL'),
    (28, 2, '194O', 'PAYMENTS BY E-COMMERCE OPERATORS'),
    (6, 3, '194B', 'WINNINGS FROM LOTTERIES AND CROSSWORD PUZZLES'),
    (7, 3, '194BB', 'WINNINGS FROM HORSE RACE'),
    (10, 3, '194E', 'PAYMENTS TO NON-RESIDENT SPORTSMEN'),
    (17, 3, '195', 'OTHER SUMS PAYABLE TO A NON-RESIDENT'),
    (19, 3, '192A', 'PAYMENT OF ACCUMULATED PF BALANCE'),
    (27, 3, '194N', 'CASH WITHDRAWAL'),
    (29, 3, '194LB', 'INCOME BY WAY OF INTEREST FROM INFRASTRUCTURE DEBT FUND'),
    (30, 3, '194LBA', 'INCOME FROM UNITS OF A BUSINESS TRUST'),
    (31, 3, '194LC', 'INTEREST FROM INDIAN COMPANY'),
    (32, 3, '194LD', 'INTEREST ON RUPEE DENOMINATED BONDS'),
    (33, 3, '196A', 'INCOME IN RESPECT OF UNITS OF NON-RESIDENTS'),
    (34, 3, '196B', 'INCOME FROM UNITS'),
    (35, 3, '196C', 'INCOME FROM FOREIGN CURRENCY BONDS OR SHARES'),
    (36, 3, '196D', 'INCOME OF FOREIGN INSTITUTIONAL INVESTORS FROM SECURITIES'),
    (37, 4, '206CA', 'ALCOHOLIC LIQUOR FOR HUMAN CONSUMPTION'),
    (38, 4, '206CB', 'TIMBER OBTAINED UNDER FOREST LEASE'),
    (39, 4, '206CC', 'TIMBER OBTAINED OTHERWISE THAN UNDER FOREST LEASE'),
    (40, 4, '206CD', 'ANY OTHER FOREST PRODUCE NOT BEING TIMBER OR TENDU LEAVES'),
    (41, 4, '206CE', 'SCRAP'),
    (42, 4, '206CF', 'PARKING LOT'),
    (43, 4, '206CG', 'TOLL PLAZA'),
    (44, 4, '206CH', 'MINING AND QUARRYING'),
    (45, 4, '206CI', 'TENDU LEAVES'),
    (46, 4, '206CJ', 'MINERALS'),
    (47, 4, '206CK', 'BULLION AND JEWELLERY'),
    (48, 4, '206CL', 'MOTOR VEHICLE'),
    (49, 4, '206CN', 'SALE OF ANY GOODS OR PROVISION OF ANY SERVICES'),
    (50, 4, '206CP', 'OVERSEAS TOUR PROGRAMME PACKAGE'),
    (51, 4, '206CR', 'SALE OF GOODS');

-- IDs the salary import checks by number: 1 and 2 (Section 16 columns 83, 84), 24 (standard
-- deduction), 3, 4, 5, 20 (the 80C group), 6 80D, 7 80DD, 8 80DDB, 14 80U, 18 80TTA, 19 80CCG, 25 80TTB
INSERT INTO SALARYSECTION (SECTIONID, SECTIONNAME) VALUES
    (1, '16(ii)'), (2, '16(iii)'), (3, '80C'), (4, '80CCC'), (5, '80CCD(1)'), (6, '80D'),
    (7, '80DD'), (8, '80DDB'), (9, '80E'), (10, '80G'), (11, '80GG'), (12, '80GGA'),
    (13, '80GGC'), (14, '80U'), (15, '80CCD(2)'), (16, '80QQB'), (17, '80RRB'), (18, '80TTA'),
    (19, '80CCG'), (20, '80CCD(1B)'), (21, '80EE'), (22, '80EEA'), (23, '80EEB'), (24, '16(ia)'),
    (25, '80TTB'), (26, '80CCH'),
    (31, '10(5)'), (32, '10(10)'), (33, '10(10A)'), (34, '10(10AA)'), (35, '10(13A)'), (36, '10(14)'),
    (37, '10OTHERS');

INSERT INTO COUNTRY (COUNTRYCODE, COUNTRYNAME) VALUES
    (1, 'UNITED STATES OF AMERICA'), (7, 'RUSSIA'), (33, 'FRANCE'), (44, 'UNITED KINGDOM'),
    (49, 'GERMANY'), (61, 'AUSTRALIA'), (65, 'SINGAPORE'), (81, 'JAPAN'), (86, 'CHINA'),
    (971, 'UNITED ARAB EMIRATES'), (9999, 'OTHERS');

INSERT INTO REMITTANCE (ID, PARTICULARS) VALUES
    (16, 'INTEREST PAYMENT'), (21, 'DIVIDEND'), (27, 'FEES FOR TECHNICAL SERVICES/ FEES FOR INCLUDED SERVICES'),
    (28, 'ROYALTY'), (49, 'LONG TERM CAPITAL GAINS'), (52, 'SHORT TERM CAPITAL GAINS'),
    (99, 'OTHER INCOME / OTHER (NOT IN THE NATURE OF INCOME)');

INSERT INTO DEDUCTORTYPE (DEDUCTORTYPEID, CATEGORYCODE, NAME) VALUES
    (1, 'A', 'CENTRAL GOVERNMENT'), (2, 'S', 'STATE GOVERNMENT'), (3, 'D', 'STATUTORY BODY (CENTRAL GOVT.)'),
    (4, 'E', 'STATUTORY BODY (STATE GOVT.)'), (5, 'G', 'AUTONOMOUS BODY (CENTRAL GOVT.)'),
    (6, 'H', 'AUTONOMOUS BODY (STATE GOVT.)'), (7, 'L', 'LOCAL AUTHORITY (CENTRAL GOVT.)'),
    (8, 'N', 'LOCAL AUTHORITY (STATE GOVT.)'), (9, 'K', 'COMPANY'), (10, 'M', 'BRANCH / DIVISION OF COMPANY'),
    (11, 'P', 'ASSOCIATION OF PERSON (AOP)'), (12, 'T', 'ASSOCIATION OF PERSON (TRUST)'),
    (13, 'J', 'ARTIFICIAL JURIDICAL PERSON'), (14, 'B', 'BODY OF INDIVIDUALS'),
    (15, 'Q', 'INDIVIDUAL/HUF'), (16, 'F', 'FIRM');
