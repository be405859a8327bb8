-- PMIS: the first administrator and the reference rows that the jobs read and no endpoint writes.
-- Load once, after the program has created the tables: psql -h localhost -U postgres -d pmis -f seed.sql
-- The administrator logs in with Username admin, Password admin, SoftwareID 1.

INSERT INTO authbase."UserTypes" ("ID", "UserTypeName", "Version") VALUES
  (1, 'Admin', NULL), (2, 'Engineering deputy', NULL), (3, 'Executor', 1), (4, 'Contractor', 0), (5, 'MC', 2);
INSERT INTO authbase."Softwares" ("ID", "Name") VALUES (1, 'PMIS');
INSERT INTO "Auth"."Users" ("ID", "GUID", "UserID", "Name", "Family", "Password", "isActive", "UserTypeID", "PasswordExpire") VALUES
  (1, '11111111-1111-1111-1111-111111111111', 'admin', 'System', 'Administrator', '21232f297a57a5a743894a0e4a801fc3', true, 1, false);
INSERT INTO "Auth"."UserSoftwares" ("ID", "UserID", "SoftwareID") VALUES (1, 1, 1);

INSERT INTO base."PortalConfig" ("ID", "KeyParam", "KeyValue") VALUES
  (1, 'IssueSecretaryUserID', '1'), (2, 'AppVersion', '1.0.0'), (3, 'AccountSecretaryUserID', '1');
INSERT INTO base."Currency" ("ID", "CurrencyName", "ToRial") VALUES (1, 'Rial', 1);
INSERT INTO public."WorkPackageType" ("WorkPackageTypeID", "WorkPackageTypeName", "IsWbs", "WorkPackageTypeDisabled") VALUES (0, 'Whole project', false, false);
INSERT INTO public."ManualType" ("ID", "Name") VALUES (1, 'User guide'), (2, 'Procedure'), (3, 'Form'), (4, 'Training');
INSERT INTO public."WorkEnvelope" ("ID", "Name", "RowOrder") VALUES (1, 'Site', 1), (2, 'Office', 2);
INSERT INTO prj."ProjectPortfolio" ("ID", "Name", "isActive", "PBIURL", "PBITitle", "ShowDrilling", "ShowWP", "ShowWBS", "ShowGallery") VALUES
  (1, 'Main portfolio', true, '', '', true, true, true, true);
INSERT INTO acc."InvoiceType" ("ID", "Name") VALUES (1, 'Progress payment'), (2, 'Advance payment');
INSERT INTO acc."InvoiceTitle" ("ID", "Name", "UserTypeID", "RowOrder", "WaitDay", "isActive", "isFinalStep") VALUES
  (1, 'Contractor request', 4, 1, 0, true, false), (2, 'Executor review', 3, 2, 7, true, false),
  (3, 'Executor approval', 3, 3, 7, true, false), (4, 'Finance review', 1, 4, 7, true, false),
  (5, 'Manager approval', 1, 5, 7, true, false), (6, 'Payment order', 1, 6, 7, true, false),
  (7, 'Treasury', 1, 7, 7, true, false), (8, 'Paid', 1, 8, 7, true, true);
INSERT INTO drillbase."HoleType" ("ID", "Name") VALUES (1, 'Vertical'), (2, 'Directional');
INSERT INTO drillbase."Reservoir" ("ID", "Name") VALUES (1, 'Asmari'), (2, 'Bangestan');
INSERT INTO drillbase."WellDrillingStatusCategory" ("ID", "Name") VALUES (1, 'Drilling'), (2, 'Completion');
INSERT INTO drillbase."WellMilestoneTypeGroup" ("ID", "Name") VALUES (1, 'Drilling'), (2, 'Completion');

-- Reference data: the operations that MilestoneCategory (7-11), MilestoneSubCategory (13-17) and
-- Manual (AccessID 18-20) check with UserPermission; the code hard-codes their ids. Grants go through the
-- UserOperation/RoleOperation endpoints.
INSERT INTO authbase."SoftwareForms" ("ID", "SoftwareID", "Name") VALUES (1, 1, 'Milestone categories and manuals');
INSERT INTO authbase."SoftwareOperations" ("ID", "SoftwareFormID", "Name") VALUES
  (7, 1, 'MilestoneCategory list'), (8, 1, 'MilestoneCategory create'), (9, 1, 'MilestoneCategory edit'),
  (10, 1, 'MilestoneCategory delete'), (11, 1, 'MilestoneCategory view'),
  (13, 1, 'MilestoneSubCategory create'), (14, 1, 'MilestoneSubCategory edit'), (15, 1, 'MilestoneSubCategory view'),
  (16, 1, 'MilestoneSubCategory delete'), (17, 1, 'MilestoneSubCategory list'),
  (18, 1, 'CreateManual'), (19, 1, 'EditManual'), (20, 1, 'DeleteManual');

-- Project set-up and planning: the default user-type schedule pattern that
-- SetDefaultUserTypeSchedulePattern and GetDefualtUserTypeSchedulePatternListByProjectGUID read (no endpoint writes it);
-- it needs its report period type, so a weekly type 1 is seeded with it.
INSERT INTO prj."ReportPeriodType" ("ReportPeriodTypeID", "ReportPeriodTypeName", "DayCount", "isPersian") VALUES (1, 'Weekly', 7, true);
INSERT INTO prj."UserTypeSchedulePattern" ("ID", "ReportPeriodTypeID", "UserTypeID", "StartDay", "StartTime", "EndDay", "EndTime", "FinalApproved", "FlowLevel") VALUES
  (1, 1, 4, 1, '08:00', 2, '14:00', false, 1), (2, 1, 5, 3, '08:00', 4, '14:00', false, 2), (3, 1, 3, 5, '08:00', 7, '14:00', true, 3);

-- weekly reporting and drilling: the WR comment sections the code hard-codes (0 general,
-- 1 work packages, 2 WBS, 5 milestones, 8 drilling, 9 well milestones) and the permission points WR_WorkPackage
-- checks (61 save / 62 view work packages, 67 save / 68 view WBS), with a form they belong to.
INSERT INTO public."Section" ("SectionID", "SectionName", "SectionDisabled") VALUES
  (0, 'General', false), (1, 'Work packages', false), (2, 'WBS', false), (5, 'Milestones', false),
  (8, 'Drilling', false), (9, 'Well milestones', false);
INSERT INTO authbase."SoftwareForms" ("ID", "SoftwareID", "Name") VALUES (10, 1, 'Weekly report');
INSERT INTO authbase."SoftwareOperations" ("ID", "SoftwareFormID", "Name") VALUES
  (61, 10, 'Save work package progress'), (62, 10, 'View work package progress'),
  (67, 10, 'Save WBS progress'), (68, 10, 'View WBS progress');

-- issues: the statuses the code hard-codes (an issue is opened with 1 and closed with 2; a new solution gets 1)
INSERT INTO prj."IssueStatus" ("IssueStatusID", "Name") VALUES (1, 'Open'), (2, 'Closed');
INSERT INTO prj."SolutionStatus" ("SolutionStatusID", "Name", "OrderItem") VALUES (1, 'In progress', 1), (2, 'Done', 2);

-- identity columns continue after the rows above
DO $$
DECLARE r record;
BEGIN
  FOR r IN SELECT table_schema s, table_name t, column_name c FROM information_schema.columns WHERE is_identity = 'YES' LOOP
    EXECUTE format('SELECT setval(pg_get_serial_sequence(%L, %L), COALESCE((SELECT max(%I) FROM %I.%I), 0) + 1, false)',
                   format('%I.%I', r.s, r.t), r.c, r.c, r.s, r.t);
  END LOOP;
END $$;
