-- The tests' own rows (year 113 = 2024). Loaded into an empty schema before the tests.
INSERT INTO codDepartName VALUES ('D01', '秘書室'), ('D02', '綜合規劃組');
INSERT INTO codOutlayCode VALUES
 (113, '02510001', '委辦費一般'), (113, '02510002', '委辦費研究'), (112, '02510001', '舊委辦費'),
 (113, '04100001', '獎補助費地方'), (113, '03000001', '業務費');
INSERT INTO codPlanCode VALUES
 (113, 'P01', '補助地方計畫', 1, 'A01'), (113, 'P0101', '補助地方子計畫', 2, 'A0101'),
 (113, 'P02', '委辦研究計畫', 1, 'A02'), (112, 'P09', '舊年度計畫', 1, 'A09');
INSERT INTO tsbCity VALUES (1, '宜蘭縣'), (2, '新竹縣'), (16, '臺北市'), (20, '高雄市');
INSERT INTO tsbPayeeRole VALUES ('1', '地方政府'), ('2', '民間團體');
INSERT INTO tsbSubCat VALUES
 ('01', '補助地方政府'), ('0101', '一般補助'), ('010101', '縣市補助'), ('01010101', '縣政府'),
 ('02', '補助民間團體'), ('0201', '社團'), ('020101', '協會'), ('02010101', '學會'), ('03', '無案件類別');
INSERT INTO sysMenuBase VALUES ('RPT01', 'U001', 'A'), ('RPT02', 'U001', 'A'), ('RPT01', 'U002', '');
INSERT INTO tsbMemo VALUES
 (113, 'M01', '訂約延誤說明'), (113, 'M02', '#完成時間延後說明'), (113, 'M03', '計畫尚未結案'), (113, 'M09', '未用說明');
INSERT INTO fimFile VALUES
 ('K1', 1, '合約書.pdf', '合約'), ('K2', 1, '成果報告.pdf', '報告'), ('K3', 1, '核定函.pdf', '核定'), ('K9', 1, '無關.pdf', '無關');

-- 委辦: C1 and C2 of 113's subjects, C3 of 112's subject (dated 2023), C4 not approved
INSERT INTO tsbCase (tsbCaseNo, tsbYear, tsbKind, tsbTrustSubsidyName, tsbPayeeName, tsbPayeeRoleType, tsbCityName,
 tsbPlanCode, tsbOutlayYear, tsbOutlayCode, tsbBgtUnitNo, tsbMarkUnitNo, tsbMarkUserNo, tsbApplyWordNum, tsbPassFlag,
 tsbDate, tsbApproveAmount, tsbPayableAmount, tsbReserveAmount, tsbNoContract, tsbContractDate, tsbPlanEndDate,
 tsbRealEndDate, tsbProcureFlag, tsbTrustCategory, tsbReportFlag, tsbReviewFlag, tsbReportHandle, tsbApproveDocNo,
 tsbContractReason, tsbFinishReason, fimPK) VALUES
 (1, 113, '委辦', '委辦案一', '甲研究社', '2', '臺北市', 'P02', 113, '02510001', 'D01', 'D01', 'E01', 'W001', '1',
  '2024-03-05', 100000, 10000, 5000, '0', '2024-03-05', '2024-12-31', NULL, 'Y', '1', 'Y', 'Y', '2', '院臺字第1號', 'M01', NULL, 'K1'),
 (2, 113, '委辦', '委辦案二', '乙大學', '2', '高雄市', 'P02', 113, '02510002', 'D02', 'D02', 'E02', 'W002', '1',
  '2024-04-10', 50000, 0, 0, '1', NULL, '2024-10-31', '2024-11-15', 'N', '2', 'N', 'N', '1', '院臺字第1號', NULL, 'M02', 'K2'),
 (3, 113, '委辦', '委辦案三', '丙公司', '2', '臺北市', 'P02', 112, '02510001', 'D01', 'D01', 'E01', 'W003', '1',
  '2023-06-01', 80000, 0, 0, '0', '2023-06-01', '2023-12-31', '2023-12-20', 'Y', '3', 'Y', 'Y', '3', NULL, NULL, NULL, NULL),
 (4, 113, '委辦', '委辦案四', '丁顧問', '2', '臺北市', 'P02', 113, '02510001', 'D01', 'D02', 'E03', 'W004', '0',
  '2024-05-01', 30000, 0, 0, '0', '2024-05-01', '2024-12-31', NULL, 'Y', '1', 'Y', 'Y', '2', NULL, NULL, NULL, NULL);

-- 補助: S1 and S2 under 01010101, S3 under 02010101
INSERT INTO tsbCase (tsbCaseNo, tsbYear, tsbKind, tsbTrustSubsidyName, tsbPayeeName, tsbPayeeRoleType, tsbCityName,
 tsbPlanCode, tsbOutlayYear, tsbOutlayCode, tsbSubCatCode, tsbBgtUnitNo, tsbMarkUnitNo, tsbPassFlag, tsbDate,
 tsbApproveDate, tsbApproveAmount, tsbOtherAmount, tsbSelfAmount, tsbBalanceAmount, tsbReturnDate, tsbExecuteFlag,
 tsbInBudgetFlag, tsbUndoneReason, fimPK) VALUES
 (11, 113, '補助', '補助案一', '宜蘭縣政府', '1', '宜蘭縣', 'P01', 113, '04100001', '01010101', 'D01', 'D01', '1',
  '2024-02-01', '2024-01-20', 200000, 50000, 0, 0, NULL, 'Y', 'Y', 'M03', 'K3'),
 (12, 113, '補助', '補助案二', '新竹縣政府', '1', '新竹縣', 'P0101', 113, '04100001', '01010101', 'D01', 'D02', '1',
  '2024-03-01', '2024-02-20', 100000, 0, 0, 1000, '2024-12-10', 'N', 'N', NULL, NULL),
 (13, 113, '補助', '補助案三', '某學會', '2', '臺北市', 'P01', 113, '04100001', '02010101', 'D02', 'D02', '1',
  '2024-04-01', '2024-03-25', 60000, 0, 10000, 0, NULL, 'Y', 'N', NULL, NULL);

INSERT INTO tsbPayment (tsbCaseNo, tsbPayDate, tsbPayAmount, tsbPayKind) VALUES
 (1, '2024-02-20', 5000, 1), (1, '2024-03-20', 40000, 2), (1, '2024-04-15', 20000, 1), (2, '2024-05-01', 10000, 2),
 (3, '2023-07-01', 30000, 2),
 (11, '2024-03-10', 50000, 1), (11, '2024-05-10', 70000, 2), (12, '2024-04-20', 30000, 2), (13, '2024-06-05', 20000, 1);

INSERT INTO tsbBudget VALUES
 (113, 'P01', '宜蘭縣', 2, 100000, 50000), (113, 'P01', '新竹縣', 2, 80000, 0), (113, 'P0101', '宜蘭縣', 3, 30000, 20000);
