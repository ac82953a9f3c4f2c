-- The tables of the larger budget system that tsbReports reads. Amounts are whole NT dollars;
-- years (tsbYear, codCodeVer) are ROC years, e.g. 113.

-- Code tables
CREATE TABLE codDepartName (
  dptCode VARCHAR(10) NOT NULL PRIMARY KEY,
  dptName VARCHAR(50) NOT NULL
);

CREATE TABLE codOutlayCode (            -- budget subjects, one set per code version (year)
  codCodeVer SMALLINT NOT NULL,
  oulOutlayCode VARCHAR(20) NOT NULL,
  oulOutlayName VARCHAR(100) NOT NULL,
  PRIMARY KEY (codCodeVer, oulOutlayCode)
);

CREATE TABLE codPlanCode (              -- plan codes, one set per code version (year)
  codCodeVer SMALLINT NOT NULL,
  plnPlanCode VARCHAR(20) NOT NULL,
  plnPlanName VARCHAR(100) NOT NULL,
  plnLevel INT NOT NULL DEFAULT 1,
  plnAliasNo VARCHAR(20),
  PRIMARY KEY (codCodeVer, plnPlanCode)
);

CREATE TABLE tsbCity (
  tsbCityNo INT NOT NULL PRIMARY KEY,
  tsbCityName VARCHAR(10) NOT NULL
);

CREATE TABLE tsbPayeeRole (             -- payee roles; the recipient categories of report 05
  tsbPayeeRoleNo VARCHAR(2) NOT NULL PRIMARY KEY,
  tsbPayeeRoleName VARCHAR(50) NOT NULL
);

CREATE TABLE tsbSubCat (                -- the category tree of report 02: codes of 2, 4, 6 and 8 characters
  SubCatCode VARCHAR(8) NOT NULL PRIMARY KEY,
  SubCatName VARCHAR(100) NOT NULL
);

-- Menu rights: a user with no row for a MenuID may not open that page
CREATE TABLE sysMenuBase (
  MenuID VARCHAR(20) NOT NULL,
  UserNo VARCHAR(20) NOT NULL,
  `Mod` VARCHAR(10) NOT NULL,
  PRIMARY KEY (MenuID, UserNo)
);

-- Memos: the reason columns of the cases hold their alias numbers
CREATE TABLE tsbMemo (
  tsbYear SMALLINT NOT NULL,
  tsbAliasNo VARCHAR(20) NOT NULL,
  tsbMemoName VARCHAR(500),
  PRIMARY KEY (tsbYear, tsbAliasNo)
);

-- Attachments, by the attachment key of a case
CREATE TABLE fimFile (
  fimPK VARCHAR(40) NOT NULL,
  fidNo INT NOT NULL,
  fidFileName VARCHAR(200) NOT NULL,
  fidMemo VARCHAR(200),
  PRIMARY KEY (fimPK, fidNo)
);

-- Cases, commissioned (委辦) and subsidised (補助) alike
CREATE TABLE tsbCase (
  tsbCaseNo INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  tsbYear SMALLINT NOT NULL,
  tsbKind VARCHAR(2) NOT NULL,               -- 委辦 or 補助
  tsbTrustSubsidyName VARCHAR(200) NOT NULL,
  tsbPayeeName VARCHAR(100),
  tsbPayeeRoleType VARCHAR(2),               -- tsbPayeeRole
  tsbCityName VARCHAR(10),
  tsbPlanCode VARCHAR(20),                   -- codPlanCode of tsbYear
  tsbOutlayYear SMALLINT NOT NULL,           -- 用途別年度: the code version of the subject
  tsbOutlayCode VARCHAR(20),                 -- codOutlayCode of tsbOutlayYear
  tsbSubCatCode VARCHAR(8),                  -- tsbSubCat, 8 characters (補助)
  tsbBgtUnitNo VARCHAR(10),                  -- codDepartName
  tsbMarkUnitNo VARCHAR(10),                 -- codDepartName
  tsbMarkUserNo VARCHAR(20),
  tsbApplyWordNum VARCHAR(30),
  tsbPassFlag CHAR(1) NOT NULL DEFAULT '1',  -- 1 approved, 0 not
  tsbDate DATE NOT NULL,
  tsbApproveDate DATE,
  tsbApproveAmount DECIMAL(15,0) NOT NULL DEFAULT 0,   -- contract or approved amount
  tsbOtherAmount DECIMAL(15,0) NOT NULL DEFAULT 0,     -- 他機關補助金額
  tsbSelfAmount DECIMAL(15,0) NOT NULL DEFAULT 0,      -- 團體自付金額
  tsbPayableAmount DECIMAL(15,0) NOT NULL DEFAULT 0,   -- 應付數
  tsbReserveAmount DECIMAL(15,0) NOT NULL DEFAULT 0,   -- 保留數
  tsbBalanceAmount DECIMAL(15,0),                      -- 計畫完成結餘款
  tsbReturnDate DATE,                                  -- 收回繳庫日期
  tsbNoContract CHAR(1) NOT NULL DEFAULT '0',          -- 1: 無合約金額
  tsbContractDate DATE,
  tsbPlanEndDate DATE,
  tsbRealEndDate DATE,
  tsbProcureFlag CHAR(1),                    -- 按政府採購法辦理 Y/N
  tsbTrustCategory CHAR(1),                  -- 1 行政及政策類, 2 科學及技術類, 3 其他委託事項
  tsbReportFlag CHAR(1),                     -- 有無報告 Y/N
  tsbReviewFlag CHAR(1),                     -- 有無評審 Y/N
  tsbReportHandle CHAR(1),                   -- 1 存參, 2 納入計畫實施, 3 其他
  tsbExecuteFlag CHAR(1),                    -- 計畫執行情形 Y/N
  tsbInBudgetFlag CHAR(1),                   -- 是否納入受補助單位預算 Y/N
  tsbApproveDocNo VARCHAR(100),              -- 委託機關核准文號
  tsbContractReason VARCHAR(20),             -- reasons: tsbMemo alias numbers
  tsbFinishReason VARCHAR(20),
  tsbUndoneReason VARCHAR(20),
  tsbProcureReason VARCHAR(20),
  tsbReportReason VARCHAR(20),
  tsbReviewReason VARCHAR(20),
  tsbHandleReason VARCHAR(20),
  fimPK VARCHAR(40),                         -- attachment key (fimFile)
  KEY (tsbYear, tsbKind)
);

-- Dated payments of a case
CREATE TABLE tsbPayment (
  tsbPayNo INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  tsbCaseNo INT NOT NULL,
  tsbPayDate DATE NOT NULL,
  tsbPayAmount DECIMAL(15,0) NOT NULL,
  tsbPayKind TINYINT NOT NULL,               -- 1 暫付, 2 實支
  KEY (tsbCaseNo, tsbPayDate)
);

-- Subsidy budget allocated to a city under a plan, by month (經常門, 資本門)
CREATE TABLE tsbBudget (
  tsbYear SMALLINT NOT NULL,
  tsbPlanCode VARCHAR(20) NOT NULL,
  tsbCityName VARCHAR(10) NOT NULL,
  tsbMonth TINYINT NOT NULL,
  tsbOrdinaryBudget DECIMAL(15,0) NOT NULL DEFAULT 0,
  tsbCapitalBudget DECIMAL(15,0) NOT NULL DEFAULT 0,
  PRIMARY KEY (tsbYear, tsbPlanCode, tsbCityName, tsbMonth)
);
