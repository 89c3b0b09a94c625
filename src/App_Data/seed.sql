-- Seed data: enough for every job of the inspection screens.

-- Employees: JSMITH and MJONES inspect, SUPER1 supervises JSMITH (and inspects), CLERK1 and RBROWN are clerks (no inspectors).
INSERT INTO EMPLOYEE (EMPLOYEEID, NAME, ISINSPECTOR, SUPERVISOR) VALUES
    ('JSMITH', 'John Smith', 1, 'SUPER1'),
    ('MJONES', 'Mary Jones', 1, ' '),
    ('SUPER1', 'Sam Parker', 1, ' '),
    ('CLERK1', 'Carol Clerk', 0, ' '),
    ('RBROWN', 'Rita Brown', 0, ' ');

-- Event handlers (schedule condition formulas).
INSERT INTO EVENTHANDLER (HANDLERKEY, CLASSNAME, METHODNAME, HANDLERDISPLAYNAME) VALUES
    (1, ' ', ' ', '[None]'),
    (2, 'Welririx.CDR.Project.ScheduleConditions', 'WeekdaysOnly', 'Weekdays only'),
    (3, 'Welririx.CDR.Project.ScheduleConditions', 'WithinApplicationPeriod', 'Within the application period');

-- Property records.
INSERT INTO PARCEL (PARCELKEY, PARCELNO) VALUES
    (1, '[None]'), (2, '012-345-001'), (3, '012-345-002'), (4, '077-100-015'), (5, '077-100-016');
INSERT INTO ADDRESS (ADDRKEY, STREETNO, STREETNAME, CITY, PARCELKEY) VALUES
    (1, ' ', '[None]', ' ', 1),
    (2, '12', 'Main St', 'Springfield', 2),
    (3, '14', 'Main St', 'Springfield', 3),
    (4, '250', 'Oak Ave', 'Springfield', 4),
    (5, '9', 'Elm Ct', 'Shelbyville', 5);
INSERT INTO PROPERTY (PROPERTYKEY, DESCRIPTION) VALUES
    (1, '[None]'), (2, 'Lot 1, Main Street Subdivision'), (3, 'Lot 2, Main Street Subdivision'), (4, 'Oak Avenue Plaza');
INSERT INTO ASSET (ASSETKEY, DESCRIPTION) VALUES
    (1, '[None]'), (2, 'Oak Ave roadway, segment 4'), (3, 'Street light pole SL-118');

INSERT INTO TEMPLATESETUP (PRODUCTFAMILY, PROPERTYOPTION, SHOWASSET) VALUES (2, 0, 1);

-- Application types, statuses and milestones.
INSERT INTO APPLICATIONTYPE (APTYPEKEY, APTYPE, DESCRIPTION) VALUES
    (1, '[None]', '[None]'),
    (2, 'Building', 'Building permit'),
    (3, 'Electrical', 'Electrical permit'),
    (4, 'Plumbing', 'Plumbing permit');
INSERT INTO PROJAPPSTATUS (PROJAPPLICATIONSTATUS, DESCRIPTION) VALUES
    ('APPLIED', 'Applied'),
    ('ISSUED', 'Issued'),
    ('FINAL', 'Finaled'),
    ('EXPIRED', 'Expired'),
    ('HOLD', 'On hold');
INSERT INTO PROCESSSTATE (PROCESSSTATEKEY, DESCRIPTION, NEXTPROCESSSTATEKEY, PROJAPPLICATIONSTATUS) VALUES
    (1, '[None]', 1, ' '),
    (2, 'Foundation', 3, 'ISSUED'),
    (3, 'Framing', 4, 'ISSUED'),
    (4, 'Final', 5, 'ISSUED'),
    (5, 'Completed', 1, 'FINAL'),
    (6, 'Rough-in', 7, 'ISSUED'),
    (7, 'Service', 5, 'ISSUED');
INSERT INTO APPGROUP (APGROUPKEY, APGROUPNAME, PRODUCTFAMILY) VALUES
    (1, '[None]', 2),
    (2, 'Main Street Subdivision', 2),
    (3, 'Oak Avenue Plaza', 2),
    (4, 'Downtown Renovations', 2);

-- Applications: one of each kind of status; BP-2020-0007 has expired. BP-2024-0004 is at its final milestone
-- with no inspection yet.
INSERT INTO APPROJ (APPROJKEY, APNO, DESCRIPTION, APTYPEKEY, PROJAPPLICATIONSTATUS, PROCESSSTATEKEY, APGROUPKEY, INSPECTOR,
        ADDRKEY, PARCELKEY, PROPERTYKEY, ASSETKEY, LINEARFROMFEET, LINEARTOFEET, EXPIREDTTM) VALUES
    (2, 'BP-2024-0001', 'New single family dwelling', 2, 'ISSUED', 3, 2, 'JSMITH', 2, 2, 2, 1, 0, 0, NULL),
    (3, 'BP-2024-0002', 'Garage addition', 2, 'ISSUED', 2, 2, 'MJONES', 3, 3, 3, 1, 0, 0, '2030-12-31 00:00:00'),
    (4, 'EL-2024-0001', 'Street lighting upgrade', 3, 'ISSUED', 6, 3, 'MJONES', 4, 4, 4, 2, 100, 500, NULL),
    (5, 'BP-2020-0007', 'Deck (expired permit)', 2, 'EXPIRED', 3, 1, 'JSMITH', 5, 5, 1, 1, 0, 0, '2021-06-30 00:00:00'),
    (6, 'PL-2024-0001', 'Water heater replacement', 4, 'APPLIED', 1, 4, ' ', 4, 4, 4, 3, 0, 0, NULL),
    (7, 'BP-2024-0003', 'Interior remodel', 2, 'HOLD', 4, 4, 'JSMITH', 2, 2, 2, 1, 0, 0, NULL),
    (8, 'BP-2024-0004', 'Garden shed', 2, 'ISSUED', 4, 1, 'JSMITH', 3, 3, 3, 1, 0, 0, NULL);

-- Descriptive fields of the applications (shown on the inspection viewer's info and site tabs).
UPDATE APPROJ SET LOCATION = 'Lot 1, north side', COMMENTS = 'Two-storey house with attached garage.', SIZEAREA = 2400,
    UNITOFMEASURE = 'sq ft', SIZEDESC = 'Living area', PRIORITY = 'Normal', CALCVALUATION = 385000, DECLVALUATION = 350000,
    PHASENAME = 'Phase 1', PHASENO = '1', SUBDIVISION = 'Main Street Subdivision', WORKTYPE = 'New construction',
    NOOFPROJECTS = 1, NOOFPAGES = 24, OCCUPANCYTYPE = 'R-3' WHERE APPROJKEY = 2;
UPDATE APPROJ SET LOCATION = 'Lot 2, rear yard', COMMENTS = 'Detached two-car garage.', SIZEAREA = 576,
    UNITOFMEASURE = 'sq ft', SIZEDESC = 'Garage area', PRIORITY = 'Low', CALCVALUATION = 42000, DECLVALUATION = 38000,
    PHASENAME = 'Phase 1', PHASENO = '1', SUBDIVISION = 'Main Street Subdivision', WORKTYPE = 'Addition',
    NOOFPROJECTS = 1, NOOFPAGES = 6, OCCUPANCYTYPE = 'U' WHERE APPROJKEY = 3;
UPDATE APPROJ SET LOCATION = 'Oak Ave, poles 1-12', COMMENTS = 'Replace 12 street lights with LED fixtures.', SIZEAREA = 400,
    UNITOFMEASURE = 'ft', SIZEDESC = 'Roadway length', PRIORITY = 'High', CALCVALUATION = 60000, DECLVALUATION = 60000,
    PHASENAME = 'Phase 2', PHASENO = '2', SUBDIVISION = 'Oak Avenue Plaza', WORKTYPE = 'Alteration',
    NOOFPROJECTS = 1, NOOFPAGES = 4, OCCUPANCYTYPE = ' ' WHERE APPROJKEY = 4;
UPDATE APPROJ SET LOCATION = 'Back yard', COMMENTS = 'Deck; permit lapsed.', SIZEAREA = 200, UNITOFMEASURE = 'sq ft',
    SIZEDESC = 'Deck area', PRIORITY = 'Low', CALCVALUATION = 9000, DECLVALUATION = 8000, WORKTYPE = 'Addition',
    NOOFPROJECTS = 1, NOOFPAGES = 2, OCCUPANCYTYPE = 'U' WHERE APPROJKEY = 5;
UPDATE APPROJ SET LOCATION = 'Utility room', COMMENTS = 'Like-for-like water heater.', PRIORITY = 'Normal',
    CALCVALUATION = 2500, DECLVALUATION = 2200, WORKTYPE = 'Replacement', NOOFPROJECTS = 1, NOOFPAGES = 1
    WHERE APPROJKEY = 6;
UPDATE APPROJ SET LOCATION = 'Kitchen', COMMENTS = 'Kitchen remodel, on hold for owner.', SIZEAREA = 300,
    UNITOFMEASURE = 'sq ft', SIZEDESC = 'Remodelled area', PRIORITY = 'Normal', CALCVALUATION = 55000,
    DECLVALUATION = 50000, WORKTYPE = 'Alteration', NOOFPROJECTS = 1, NOOFPAGES = 8, OCCUPANCYTYPE = 'R-3'
    WHERE APPROJKEY = 7;

-- Inspection types: INSUL has expired, FUTURE is not in effect yet; F* codes share a prefix.
INSERT INTO PROJINSPTYPE (APPROJINSPTYPEKEY, INSPTYPE, DESCRIPTION, APTYPEKEY, SCHEDFORMULAKEY, ADDONPROCESSSTATEKEY, EFFDT, EXPDT) VALUES
    (1, '[None]', '[None]', 1, 1, 1, NULL, NULL),
    (2, 'FOOTING', 'Footing inspection', 2, 1, 2, NULL, NULL),
    (3, 'FRAME', 'Framing inspection', 2, 2, 3, NULL, NULL),
    (4, 'FINAL', 'Final building inspection', 2, 3, 4, NULL, NULL),
    (5, 'FIRE', 'Fire separation inspection', 2, 1, 3, NULL, NULL),
    (6, 'INSUL', 'Insulation inspection', 2, 1, 3, '2010-01-01 00:00:00', '2020-01-01 00:00:00'),
    (7, 'FUTURE', 'Energy code inspection', 2, 1, 4, '2099-01-01 00:00:00', NULL),
    (8, 'ROUGH', 'Rough electrical inspection', 3, 1, 6, NULL, NULL),
    (9, 'SERVICE', 'Electrical service inspection', 3, 2, 7, NULL, NULL),
    (10, 'ROUGH', 'Rough plumbing inspection', 4, 1, 1, NULL, NULL);

-- Violation statuses (blank = open) and code sections.
INSERT INTO VIOLSTATUS (VIOLSTATUS, DESCRIPTION) VALUES
    ('C', 'Complied'),
    ('V', 'Voided'),
    ('R', 'Referred to enforcement');
INSERT INTO CODEVIOLATION (VIOLCODE, DESCRIPTION, CODETEXT) VALUES
    ('IRC-R314', 'Smoke alarms missing', 'Smoke alarms shall be installed in each sleeping room.'),
    ('IRC-R602', 'Fireblocking missing', 'Fireblocking shall be provided in concealed spaces of stud walls.'),
    ('IRC-R602.3', 'Improper nailing', 'Wood framing shall be fastened per the fastening schedule.'),
    ('NEC-110.26', 'Working clearance', 'Working space shall be kept around electrical equipment.');

-- Result codes. RESULTACTION: 0 none, 1 re-inspection (reschedule), 2 no re-inspection (comply).
INSERT INTO PROJINSPRESULT (RESULT, DESCRIPTION, CHECKPARTIAL, RESULTACTION, AUTOCOMPLSTATUS, EFFDT, EXPDT) VALUES
    ('PASS', 'Passed', 1, 0, ' ', NULL, NULL),
    ('APPR', 'Approved, violations complied', 0, 2, 'C', NULL, NULL),
    ('COMPLY', 'Complied, status to be given', 0, 2, ' ', NULL, NULL),
    ('FAIL', 'Failed, re-inspection needed', 0, 1, ' ', NULL, NULL),
    ('CORR', 'Corrections required', 0, 1, ' ', NULL, NULL),
    ('PART', 'Partially inspected', 1, 0, ' ', NULL, NULL),
    ('CANC', 'Cancelled', 0, 0, ' ', NULL, NULL),
    ('OLD', 'Obsolete result code', 0, 0, ' ', '2000-01-01 00:00:00', '2019-01-01 00:00:00'),
    ('NEWCODE', 'Not yet in effect', 0, 0, ' ', '2099-01-01 00:00:00', NULL);

-- Filter groups (GROUPTYPE 1 = result codes by inspection type) and their links.
INSERT INTO FILTERGROUP (FILTERGROUPKEY, NAME, GROUPTYPE, SHOWALLCODE) VALUES
    (1, '[None]', 0, 0),
    (2, 'Building results', 1, 0),
    (3, 'Final results', 1, 0),
    (4, 'Electrical results', 1, 0),
    (5, 'All result codes', 1, 1);
INSERT INTO FILTERGROUPINSPTYPE (LINKKEY, FILTERGROUPKEY, APPROJINSPTYPEKEY) VALUES
    (2, 2, 2), (3, 2, 3), (4, 2, 5), (5, 3, 4), (6, 4, 8), (7, 4, 9), (8, 5, 10);
INSERT INTO PROJINSPRESULTGRPLINK (LINKKEY, FILTERGROUPKEY, RESULT) VALUES
    (2, 2, 'PASS'), (3, 2, 'FAIL'), (4, 2, 'CORR'), (5, 2, 'PART'), (6, 2, 'APPR'), (7, 2, 'COMPLY'), (8, 2, 'OLD'),
    (9, 3, 'APPR'), (10, 3, 'COMPLY'), (11, 3, 'FAIL'),
    (12, 4, 'PASS'), (13, 4, 'FAIL'), (14, 4, 'CANC');

-- Inspections: resulted and not, scheduled and not, assigned and not.
INSERT INTO PROJINSP (APPROJINSPKEY, APPROJKEY, APPROJINSPTYPEKEY, TYPENO, RESULT, SCHEDDTTM, LOC, ISSCHEDULED, ISASSIGNED,
        ISPARTIAL, ASSIGNEDTO, SCHEDULEDBY, INSPECTEDBY, RESULTBY, CALLBY, CALLDTTM, STARTDTTM, COMPLETEDDTTM, RESULTDTTM,
        INSPHOURS, ODOMSTART, ODOMSTOP, SAMETRIPINSPKEY, COMMENTS, INSPSTATUS, TIMEPREF) VALUES
    (2, 2, 2, 1, 'PASS', '2024-03-01 09:00:00', 'Foundation, all sides', 1, 1, 0, 'JSMITH', 'CLERK1', 'JSMITH', 'JSMITH',
        'CLERK1', '2024-02-27 10:15:00', '2024-03-01 09:05:00', '2024-03-01 09:45:00', '2024-03-01 10:00:00',
        0.75, 1200, 1212, 0, 'Footings poured to depth.', 'Completed', 'AM'),
    (3, 2, 3, 1, ' ', '2025-06-02 10:00:00', 'Whole house', 1, 1, 0, 'JSMITH', 'CLERK1', ' ', ' ',
        'CLERK1', '2025-05-28 14:00:00', NULL, NULL, NULL, 0, 0, 0, 0, 'Call before arrival.', 'Scheduled', 'AM'),
    (4, 3, 2, 2, ' ', NULL, 'Garage footing', 0, 0, 0, ' ', ' ', ' ', ' ',
        'CLERK1', '2025-05-30 08:30:00', NULL, NULL, NULL, 0, 0, 0, 0, '', 'Not Scheduled', 'PM'),
    (5, 4, 8, 1, ' ', '2025-06-03 13:00:00', 'Poles 1-12', 1, 1, 0, 'MJONES', 'CLERK1', ' ', ' ',
        'CLERK1', '2025-05-29 09:00:00', NULL, NULL, NULL, 0, 0, 0, 0, '', 'Scheduled', 'PM'),
    (6, 4, 9, 1, ' ', '2025-06-04 08:00:00', 'Main panel', 1, 1, 0, 'JSMITH', 'CLERK1', ' ', ' ',
        'CLERK1', '2025-05-29 09:05:00', NULL, NULL, NULL, 0, 0, 0, 0, '', 'Scheduled', 'AM'),
    (7, 5, 3, 1, ' ', '2021-05-10 10:00:00', 'Deck framing', 1, 1, 0, 'JSMITH', 'CLERK1', ' ', ' ',
        'CLERK1', '2021-05-01 11:00:00', NULL, NULL, NULL, 0, 0, 0, 0, '', 'Scheduled', 'AM'),
    (8, 2, 4, 1, ' ', '2025-06-05 11:00:00', 'Whole house', 1, 1, 0, 'JSMITH', 'CLERK1', ' ', ' ',
        'CLERK1', '2025-05-30 16:00:00', NULL, NULL, NULL, 0, 0, 0, 0, '', 'Scheduled', 'AM'),
    (9, 3, 2, 1, 'FAIL', '2024-04-10 09:00:00', 'Garage footing', 1, 1, 0, 'MJONES', 'CLERK1', 'MJONES', 'MJONES',
        'CLERK1', '2024-04-08 13:00:00', '2024-04-10 09:10:00', '2024-04-10 09:30:00', '2024-04-10 09:40:00',
        0.5, 3050, 3061, 0, 'Rebar spacing too wide.', 'Completed', 'AM'),
    (10, 6, 10, 1, ' ', NULL, 'Utility room', 0, 1, 0, 'JSMITH', ' ', ' ', ' ',
        'CLERK1', '2025-05-30 12:00:00', NULL, NULL, NULL, 0, 0, 0, 0, '', 'Not Scheduled', ' '),
    (11, 7, 4, 1, ' ', NULL, 'Kitchen', 0, 0, 0, ' ', ' ', ' ', ' ',
        'CLERK1', '2025-05-31 10:00:00', NULL, NULL, NULL, 0, 0, 0, 0, '', 'Not Scheduled', ' ');

-- Code violations: two open and one complied on inspection 3, one referred on inspection 9.
INSERT INTO PROJINSPVIOL (APPROJINSPVIOLKEY, APPROJINSPKEY, VIOLCODE, VIOLDTTM, VIOLSTATUS, STATUSDTTM, LOC, COMMENTS) VALUES
    (2, 3, 'IRC-R602', '2025-05-20 10:00:00', ' ', NULL, 'North bedroom wall', 'Fireblocking missing at top plate.'),
    (3, 3, 'IRC-R602.3', '2025-05-20 10:05:00', ' ', NULL, 'Garage header', 'Nail spacing too wide.'),
    (4, 3, 'IRC-R314', '2025-05-20 10:10:00', 'C', '2025-05-25 09:00:00', 'Hallway', 'Smoke alarm installed.'),
    (5, 9, 'IRC-R602.3', '2024-04-10 09:20:00', 'R', '2024-04-20 09:00:00', 'Garage footing', 'Referred.');

-- Access items of detail types (their own paths; Add/Delete sit beside View).
INSERT INTO ACCESSITEM (ACCESSID, PATH) VALUES
    (1, '[None]'),
    (2, 'CDR/Project/Details/Inspection/Weather/View'),
    (3, 'CDR/Project/Details/Inspection/Weather/Add'),
    (4, 'CDR/Project/Details/Inspection/Weather/Delete'),
    (5, 'CDR/Project/Details/Inspection/Nailing/View'),
    (6, 'CDR/Project/Details/Inspection/Nailing/Add'),
    (7, 'CDR/Project/Details/Inspection/Nailing/Delete'),
    (8, 'CDR/Project/Details/Inspection/Smoke Alarms/View'),
    (9, 'CDR/Project/Details/Inspection/Smoke Alarms/Add'),
    (10, 'CDR/Project/Details/Inspection/Smoke Alarms/Delete'),
    (11, 'CDR/Project/Details/Inspection/Panel Rating/View'),
    (12, 'CDR/Project/Details/Inspection/Panel Rating/Add'),
    (13, 'CDR/Project/Details/Inspection/Panel Rating/Delete'),
    (14, 'CDR/Project/Details/Application/Contractor/View'),
    (15, 'CDR/Project/Details/Application/Contractor/Add'),
    (16, 'CDR/Project/Details/Application/Contractor/Delete'),
    (17, 'CDR/Project/Details/Application/Valuation/View'),
    (18, 'CDR/Project/Details/Application/Valuation/Add'),
    (19, 'CDR/Project/Details/Application/Valuation/Delete'),
    (20, 'CDR/Project/Details/Application/Service Size/View'),
    (21, 'CDR/Project/Details/Application/Service Size/Add'),
    (22, 'CDR/Project/Details/Application/Service Size/Delete');

-- Detail types. "Site notes" has no access item, so nobody may add or delete it.
INSERT INTO PROJINSPDTLTYPE (APPROJINSPDTLTYPEKEY, DESCRIPTION, APPROJINSPTYPEKEY, ADDONFORMULAKEY, DISPLAYORDER, PAGEPATH, CLASSNAME, ACCESSID) VALUES
    (1, '[None]', 1, 1, 0, NULL, NULL, 1),
    (2, 'Weather conditions', 3, 1, 1, 'ProjInspectionViewerDetails.ascx', 'Welririx.CDR.Project.InspectionDetail', 2),
    (3, 'Nailing schedule', 3, 2, 2, 'ProjInspectionViewerDetails.ascx', 'Welririx.CDR.Project.InspectionDetail', 5),
    (4, 'Smoke alarm locations', 4, 1, 3, 'ProjInspectionViewerDetails.ascx', 'Welririx.CDR.Project.InspectionDetail', 8),
    (5, 'Panel rating', 9, 1, 1, 'ProjInspectionViewerDetails.ascx', 'Welririx.CDR.Project.InspectionDetail', 11),
    (6, 'Site notes', 3, 1, 4, NULL, NULL, 1);
INSERT INTO APDTLTYPE (APDTLTYPEKEY, DESCRIPTION, APTYPEKEY, DISPLAYORDER, PAGEPATH, CLASSNAME, ACCESSID) VALUES
    (1, '[None]', 1, 0, NULL, NULL, 1),
    (2, 'Contractor', 2, 1, 'ProjInspectionApplicationDetails.ascx', 'Welririx.CDR.Project.ApplicationDetail', 14),
    (3, 'Valuation', 2, 2, 'ProjInspectionApplicationDetails.ascx', 'Welririx.CDR.Project.ApplicationDetail', 17),
    (4, 'Service size', 3, 1, 'ProjInspectionApplicationDetails.ascx', 'Welririx.CDR.Project.ApplicationDetail', 20);

INSERT INTO PROJINSPDTL (APPROJINSPDTLKEY, APPROJINSPKEY, APPROJINSPDTLTYPEKEY, DETAILVALUE, COMMENTS) VALUES
    (2, 3, 2, 'Dry, 18 C', 'Good conditions.'),
    (3, 2, 3, '8d @ 6 in', '');
INSERT INTO PROJINSPDTLLOG (LOGKEY, APPROJINSPDTLKEY, LOGDTTM, EMPLOYEEID, DESCRIPTION) VALUES
    (2, 2, '2025-05-20 10:20:00', 'JSMITH', 'Detail added.'),
    (3, 2, '2025-05-21 08:00:00', 'JSMITH', 'Detail changed.'),
    (4, 3, '2024-03-01 09:40:00', 'JSMITH', 'Detail added.');
INSERT INTO APPROJDTL (APPROJDTLKEY, APPROJKEY, APDTLTYPEKEY, DETAILVALUE, COMMENTS) VALUES
    (2, 2, 2, 'Acme Builders', 'License 44-1021'),
    (3, 4, 4, '400 A', '');

INSERT INTO PROJINSPLOG (LOGKEY, APPROJINSPKEY, LOGDTTM, EMPLOYEEID, DESCRIPTION) VALUES
    (2, 2, '2024-02-27 10:15:00', 'CLERK1', 'Inspection created.'),
    (3, 2, '2024-03-01 10:00:00', 'JSMITH', 'Result PASS recorded.'),
    (4, 3, '2025-05-28 14:00:00', 'CLERK1', 'Inspection created.');
INSERT INTO PROJINSPATTACH (ATTACHKEY, APPROJINSPKEY, FILENAME, DESCRIPTION, ATTACHDTTM, ATTACHEDBY) VALUES
    (2, 2, 'footing-photo.jpg', 'Footing before pour', '2024-03-01 09:30:00', 'JSMITH');

-- Milestone constraints (CONTROLTYPE: CDRConstraintControlEnum, SETTING: 0 available, 1 hide, 2 disable).
INSERT INTO PROJCONSTRAINT (CONSTRAINTKEY, CONTROLTYPE, PROCESSSTATEKEY, SETTING) VALUES
    (2, 1, 2, 1),
    (3, 14, 3, 2),
    (4, 4, 3, 1),
    (5, 12, 4, 1),
    (6, 1, 4, 0);

-- Access paths of inspection types (every type but FIRE) and of application statuses (every status but APPLIED).
WITH T(TAIL) AS (VALUES
    ('Create Inspection/Create Inspection'),
    ('Schedule Inspections/Schedule Inspections'),
    ('Record Inspection Results/Record Inspection Results'),
    ('Record Inspection Results/View Attachments/View Attachments'),
    ('Record Inspection Results/View Attachments/Delete'),
    ('Record Inspection Results/View Attachments/Add'),
    ('Record Inspection Results/View Application Details/View Application Details'),
    ('Record Inspection Results/View Application Details/Delete'),
    ('Record Inspection Results/View Application Details/Add'),
    ('Record Inspection Results/View Inspection Details/View Inspection Details'),
    ('Record Inspection Results/View Inspection Details/Delete'),
    ('Record Inspection Results/View Inspection Details/Add'),
    ('Record Inspection Results/View Conditions/View Conditions/View Conditions'),
    ('Record Inspection Results/View Log/View Log/View Log'),
    ('Record Inspection Results/View Code Violations/View Code Violations/View Code Violations'),
    ('View Inspection/Update'),
    ('View Inspection/View History/View History'),
    ('View Inspection/View History/Record Results'),
    ('View Inspection/View Attachments/View Attachments'),
    ('View Inspection/View Attachments/Delete'),
    ('View Inspection/View Attachments/Add'),
    ('View Inspection/View Application Details/View Application Details'),
    ('View Inspection/View Application Details/Delete'),
    ('View Inspection/View Application Details/Add'),
    ('View Inspection/View Inspection Details/View Inspection Details'),
    ('View Inspection/View Inspection Details/Delete'),
    ('View Inspection/View Inspection Details/Add'),
    ('View Inspection/View Log/View Log/View Log'),
    ('View Inspection/View Code Violations/View Code Violations/View Code Violations'),
    ('View Inspection/View Results/View Results'),
    ('View Inspection/View Site Property/View Site Property'),
    ('View Inspection/View Application Information/View Application Information'),
    ('View Inspection/View Project Inspection/View Project Inspection'),
    ('View Inspection/Action Menu/Record Results'))
INSERT INTO ACCESSITEM (PATH)
SELECT DISTINCT 'CDR/Project/Application Types/' || a.APTYPE || '/Inspection/' || t.INSPTYPE || '/' || T.TAIL
FROM PROJINSPTYPE t JOIN APPLICATIONTYPE a ON a.APTYPEKEY = t.APTYPEKEY CROSS JOIN T
WHERE t.APPROJINSPTYPEKEY > 1 AND t.INSPTYPE <> 'FIRE';

WITH T(TAIL) AS (VALUES
    ('Inspection/Create Inspection/Create'),
    ('Inspection/Schedule Inspections'),
    ('Inspection/Record Inspection Results/View'),
    ('Inspection/Record Inspection Results/View Attachments/View'),
    ('Inspection/Record Inspection Results/View Attachments/Delete'),
    ('Inspection/Record Inspection Results/View Attachments/Add'),
    ('Inspection/Record Inspection Results/View Application Details/View'),
    ('Inspection/Record Inspection Results/View Application Details/Delete'),
    ('Inspection/Record Inspection Results/View Application Details/Add'),
    ('Inspection/Record Inspection Results/View Inspection Details/View'),
    ('Inspection/Record Inspection Results/View Inspection Details/Delete'),
    ('Inspection/Record Inspection Results/View Inspection Details/Add'),
    ('Inspection/Record Inspection Results/View Conditions/View Conditions/View'),
    ('Inspection/Record Inspection Results/View Log/View Log/View'),
    ('Inspection/Record Inspection Results/View Code Violations/View Code Violations/View'),
    ('Inspection/View Inspection/Update'),
    ('Inspection/View Inspection/View History/View'),
    ('Inspection/View Inspection/View History/Record Results'),
    ('Inspection/View Inspection/View Attachments/View'),
    ('Inspection/View Inspection/View Attachments/Delete'),
    ('Inspection/View Inspection/View Attachments/Add'),
    ('Inspection/View Inspection/View Application Details/View'),
    ('Inspection/View Inspection/View Application Details/Delete'),
    ('Inspection/View Inspection/View Application Details/Add'),
    ('Inspection/View Inspection/View Inspection Details/View'),
    ('Inspection/View Inspection/View Inspection Details/Delete'),
    ('Inspection/View Inspection/View Inspection Details/Add'),
    ('Inspection/View Inspection/View Log/View Log/View'),
    ('Inspection/View Inspection/View Code Violations/View Code Violations/View'),
    ('Inspection/View Inspection/View Results/View'),
    ('Inspection/View Inspection/View Site Property/View'),
    ('Inspection/View Inspection/View Application Information/View'),
    ('Inspection/View Inspection/View Project Inspection/View'),
    ('Inspection/View Inspection/Action Menu/Record Results'),
    ('Inspection/Inspection Detail/Delete'),
    ('Application Detail/Delete'))
INSERT INTO ACCESSITEM (PATH)
SELECT 'CDR/Project/Status Codes/' || T.TAIL || '/Status/' || s.PROJAPPLICATIONSTATUS
FROM PROJAPPSTATUS s CROSS JOIN T
WHERE s.PROJAPPLICATIONSTATUS <> 'APPLIED';

-- Rights. JSMITH and SUPER1: everything, except creating, scheduling, recording or changing anything of an
-- application whose status is EXPIRED. MJONES: the same for Building only (nothing of Electrical types).
-- CLERK1: viewing and scheduling only. RBROWN: as JSMITH, but recording results.
INSERT INTO ACCESSRIGHT (EMPLOYEEID, ACCESSID)
SELECT e.EMPLOYEEID, i.ACCESSID FROM ACCESSITEM i CROSS JOIN (SELECT 'JSMITH' AS EMPLOYEEID UNION SELECT 'SUPER1') e
WHERE i.ACCESSID > 1
  AND NOT (i.PATH LIKE '%/Status/EXPIRED' AND (i.PATH LIKE '%/Create%' OR i.PATH LIKE '%/Schedule%'
       OR i.PATH LIKE '%/Record%' OR i.PATH LIKE '%/Update%' OR i.PATH LIKE '%/Add%' OR i.PATH LIKE '%/Delete%'));
INSERT INTO ACCESSRIGHT (EMPLOYEEID, ACCESSID)
SELECT 'MJONES', ACCESSID FROM ACCESSRIGHT WHERE EMPLOYEEID = 'JSMITH'
  AND ACCESSID IN (SELECT ACCESSID FROM ACCESSITEM WHERE PATH NOT LIKE 'CDR/Project/Application Types/Electrical/%');
INSERT INTO ACCESSRIGHT (EMPLOYEEID, ACCESSID)
SELECT 'CLERK1', ACCESSID FROM ACCESSRIGHT WHERE EMPLOYEEID = 'JSMITH'
  AND ACCESSID IN (SELECT ACCESSID FROM ACCESSITEM WHERE (PATH LIKE '%/View Inspection/%' OR PATH LIKE '%/Schedule Inspections%')
       AND PATH NOT LIKE '%/Update%' AND PATH NOT LIKE '%/Add%' AND PATH NOT LIKE '%/Delete%' AND PATH NOT LIKE '%Record Results%');
INSERT INTO ACCESSRIGHT (EMPLOYEEID, ACCESSID)
SELECT 'RBROWN', ACCESSID FROM ACCESSRIGHT WHERE EMPLOYEEID = 'JSMITH'
  AND ACCESSID IN (SELECT ACCESSID FROM ACCESSITEM WHERE PATH NOT LIKE '%Record%');
