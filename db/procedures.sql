-- Stored procedures that the pages EXEC (T-SQL). Each returns the shape its page reads.

-- Customer Reports/CustomerReports.aspx: survey records with their latest call-centre call (not the dealer's own update), filtered by the page's WHERE fragment.
CREATE PROCEDURE GetDataFromFordSalesMaster @ReportType NVARCHAR(50), @Where NVARCHAR(MAX), @DateWhere NVARCHAR(MAX) = ''
AS
EXEC('SELECT Ford_Sales_Master.Master_Id, Panda_Code_Sales [Dealer Code], Ford_Dealer_Master.Dealer_Name [Dealer Name], Region, M_Fname + '' '' + M_Lname [Customer Name], Phone_No [Phone No], Full_VIN [VIN], Model, CONVERT(VARCHAR, Start_Time, 103) [Survey Date], CallStatus [Call Status], Sales_Experience, FinalHAStatus [HA Status], CONVERT(VARCHAR, HAOpenDate, 103) [HA Open Date], CONVERT(VARCHAR, ClosingDate, 103) [Closing Date] FROM Ford_Sales_Master JOIN (SELECT Master_Id, MAX(Log_Id) MaxLogId FROM Ford_Sales_Log WHERE ISNULL(CallType, '''') <> ''DEALER'' GROUP BY Master_Id) Ford_Sales_Log1 ON Ford_Sales_Log1.Master_Id = Ford_Sales_Master.Master_Id JOIN Ford_Sales_Log ON Ford_Sales_Log.Log_Id = Ford_Sales_Log1.MaxLogId JOIN Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_To = Ford_Sales_Master.Dlr_Code WHERE 1=1 ' + @Where + ' ORDER BY Start_Time DESC')
GO
-- Customer Reports/AgentApproval.aspx and CustomerReportsOld.aspx: Lanromex hot alerts for validation, filtered by the page's WHERE fragment.
CREATE PROCEDURE GetDataFromLanromexSalesMaster @Type NVARCHAR(50), @Where NVARCHAR(MAX)
AS
EXEC('SELECT Master_Id, Panda_Code_Sales [Dealer Code], Dealer_Name [Dealer Name], Region, Customer_Name [Customer Name], Phone_No PhoneNo, Full_VIN [VIN], CONVERT(VARCHAR, Start_Time, 103) [Survey Date], Sales_Experience [Score], FinalHAStatus [HA Status], ISNULL(Pending_Count, 0) Pending_Count, HARemarks FROM Lanromex_Sales_Master JOIN Lanromex_Dealer_Master ON Lanromex_Dealer_Master.Panda_Code_Sales = Lanromex_Sales_Master.Dlr_Code WHERE 1=1 ' + @Where + ' ORDER BY Start_Time')
GO
-- CustomerReportService/Customer.aspx: service call attempts between two dates (MM/dd/yyyy, either may be empty), hot alerts only for that report type.
CREATE PROCEDURE FordLogAttemptNew_Updated @FromDate NVARCHAR(20), @ToDate NVARCHAR(20), @Where NVARCHAR(MAX), @ReportType NVARCHAR(50)
AS
EXEC('SELECT T1.Master_Id, T1.First_Name + '' '' + T1.Last_Name [Customer Name], T1.Phone_No [Phone No], T1.Fullvin [VIN], T1.Model, T1.Dealer_Code [Dealer Code], Process_258_Master.Region, CONVERT(VARCHAR, Process_190_Log.Start_Time, 103) [Call Date], Process_190_Log.CallStatus [Call Status], T1.ServiceExperience, T1.FinalHAStatus [HA Status] FROM Process_190_Master T1 JOIN Process_190_Log ON Process_190_Log.Master_Id = T1.Master_Id JOIN Process_258_Master ON Process_258_Master.Dealer_Code = T1.Dealer_Code WHERE 1=1'
    + CASE WHEN @FromDate = '' THEN '' ELSE ' AND Process_190_Log.Start_Time >= ''' + @FromDate + '''' END
    + CASE WHEN @ToDate = '' THEN '' ELSE ' AND Process_190_Log.Start_Time < DATEADD(DAY, 1, ''' + @ToDate + ''')' END
    + CASE WHEN @ReportType = 'Hot Alerts' THEN ' AND (T1.ServiceExperience IN (''1'',''2'') OR T1.FinalTagging = ''Yes'')' ELSE '' END
    + @Where + ' ORDER BY Process_190_Log.Start_Time DESC')
GO
-- CustomerReportService/FrftScoreTrend.aspx: FRFT by month of the year (row 0, columns 1..12), for a region or all ('').
CREATE PROCEDURE sp_FRFTTrend @Region NVARCHAR(20), @ReportType NVARCHAR(50), @Year NVARCHAR(4)
AS
SELECT @ReportType [Trend],
       MAX(CASE WHEN MN = 1 THEN Val END) [Jan],
       MAX(CASE WHEN MN = 2 THEN Val END) [Feb],
       MAX(CASE WHEN MN = 3 THEN Val END) [Mar],
       MAX(CASE WHEN MN = 4 THEN Val END) [Apr],
       MAX(CASE WHEN MN = 5 THEN Val END) [May],
       MAX(CASE WHEN MN = 6 THEN Val END) [Jun],
       MAX(CASE WHEN MN = 7 THEN Val END) [Jul],
       MAX(CASE WHEN MN = 8 THEN Val END) [Aug],
       MAX(CASE WHEN MN = 9 THEN Val END) [Sep],
       MAX(CASE WHEN MN = 10 THEN Val END) [Oct],
       MAX(CASE WHEN MN = 11 THEN Val END) [Nov],
       MAX(CASE WHEN MN = 12 THEN Val END) [Dec]
FROM (SELECT MONTH(Process_190_Log.Start_Time) MN,
             CASE @ReportType WHEN 'FRFT Yes' THEN SUM(CASE WHEN FRFT = 'Yes' THEN 1 ELSE 0 END)
                              WHEN 'FRFT No' THEN SUM(CASE WHEN FRFT = 'No' THEN 1 ELSE 0 END)
                              WHEN 'Sample' THEN COUNT(*)
                              ELSE CONVERT(DECIMAL(5,2), SUM(CASE WHEN FRFT = 'Yes' THEN 1 ELSE 0 END) * 100.0 / COUNT(*)) END Val
      FROM Process_190_Master
      JOIN (SELECT Master_Id, MAX(Log_Id) MaxLogId FROM Process_190_Log WHERE CallStatus = 'Complete' GROUP BY Master_Id) Last_Log ON Last_Log.Master_Id = Process_190_Master.Master_Id
      JOIN Process_190_Log ON Process_190_Log.Log_Id = Last_Log.MaxLogId
      JOIN Process_258_Master ON Process_258_Master.Dealer_Code = Process_190_Master.Dealer_Code
      WHERE FRFT IN ('Yes','No') AND YEAR(Process_190_Log.Start_Time) = CONVERT(INT, @Year) AND (@Region = '' OR Region = @Region)
      GROUP BY MONTH(Process_190_Log.Start_Time)) T
GO
-- CustomerReportService/ProcessSatisfactionTrend.aspx: a question's satisfaction by month (row 0, columns 1..12); question A, B or C.
CREATE PROCEDURE sp_ProcessSatisfactionTrend @Region NVARCHAR(20), @ReportType NVARCHAR(50), @Year NVARCHAR(4), @Question NVARCHAR(1)
AS
SELECT @ReportType [Trend],
       MAX(CASE WHEN MN = 1 THEN Val END) [Jan],
       MAX(CASE WHEN MN = 2 THEN Val END) [Feb],
       MAX(CASE WHEN MN = 3 THEN Val END) [Mar],
       MAX(CASE WHEN MN = 4 THEN Val END) [Apr],
       MAX(CASE WHEN MN = 5 THEN Val END) [May],
       MAX(CASE WHEN MN = 6 THEN Val END) [Jun],
       MAX(CASE WHEN MN = 7 THEN Val END) [Jul],
       MAX(CASE WHEN MN = 8 THEN Val END) [Aug],
       MAX(CASE WHEN MN = 9 THEN Val END) [Sep],
       MAX(CASE WHEN MN = 10 THEN Val END) [Oct],
       MAX(CASE WHEN MN = 11 THEN Val END) [Nov],
       MAX(CASE WHEN MN = 12 THEN Val END) [Dec]
FROM (SELECT MN,
             CASE @ReportType WHEN 'Satisfied' THEN SUM(CASE WHEN Q IN ('4','5') THEN 1 ELSE 0 END)
                              WHEN 'Dissatisfied' THEN SUM(CASE WHEN Q IN ('1','2') THEN 1 ELSE 0 END)
                              WHEN 'Sample' THEN COUNT(*)
                              ELSE CONVERT(DECIMAL(5,2), SUM(CASE Q WHEN '5' THEN 1.0 WHEN '4' THEN 0.75 WHEN '3' THEN 0.0 WHEN '2' THEN -0.75 WHEN '1' THEN -1.0 END) * 100 / COUNT(*)) END Val
      FROM (SELECT MONTH(Process_190_Log.Start_Time) MN, CASE @Question WHEN 'A' THEN ServiceExperience WHEN 'B' THEN PerformanceSA2 WHEN 'C' THEN VehicleCollection2 ELSE Cleanliness END Q
            FROM Process_190_Master
      JOIN (SELECT Master_Id, MAX(Log_Id) MaxLogId FROM Process_190_Log WHERE CallStatus = 'Complete' GROUP BY Master_Id) Last_Log ON Last_Log.Master_Id = Process_190_Master.Master_Id
      JOIN Process_190_Log ON Process_190_Log.Log_Id = Last_Log.MaxLogId
      JOIN Process_258_Master ON Process_258_Master.Dealer_Code = Process_190_Master.Dealer_Code
            WHERE YEAR(Process_190_Log.Start_Time) = CONVERT(INT, @Year) AND (@Region = '' OR Region = @Region)) A
      WHERE Q IN ('1','2','3','4','5')
      GROUP BY MN) T
GO
-- CustomerReportService/RootCauseLevel1.aspx: share of each level-1 root cause (row 0, columns 1..9) for a region ('' = national), month (0 = all) and year.
CREATE PROCEDURE sp_RootCause1Trend @Region NVARCHAR(20), @Month NVARCHAR(2), @Year NVARCHAR(4)
AS
SELECT 'Percent' [Root Cause],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Root_Cause = 'Customer Time Not Valued' THEN 1 ELSE 0 END) * 100.0 / NULLIF(COUNT(*), 0)) [CTNV],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Root_Cause = 'Dealer Feedback Not Given' THEN 1 ELSE 0 END) * 100.0 / NULLIF(COUNT(*), 0)) [DFNG],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Root_Cause = 'Dealer Hospitality & Attitude' THEN 1 ELSE 0 END) * 100.0 / NULLIF(COUNT(*), 0)) [DHA],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Root_Cause = 'Fairness of Charges' THEN 1 ELSE 0 END) * 100.0 / NULLIF(COUNT(*), 0)) [FC],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Root_Cause = 'Not Serviced Well First Instance' THEN 1 ELSE 0 END) * 100.0 / NULLIF(COUNT(*), 0)) [NSWFI],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Root_Cause NOT IN ('Customer Time Not Valued', 'Dealer Feedback Not Given', 'Dealer Hospitality & Attitude', 'Fairness of Charges', 'Not Serviced Well First Instance', 'Poor Quality of  Repair', 'Poor Quality of Washing/ Vehicle Cleanliness', 'Poor Support from Sales Team') THEN 1 ELSE 0 END) * 100.0 / NULLIF(COUNT(*), 0)) [Other],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Root_Cause = 'Poor Quality of  Repair' THEN 1 ELSE 0 END) * 100.0 / NULLIF(COUNT(*), 0)) [PQR],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Root_Cause = 'Poor Quality of Washing/ Vehicle Cleanliness' THEN 1 ELSE 0 END) * 100.0 / NULLIF(COUNT(*), 0)) [PQWVC],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Root_Cause = 'Poor Support from Sales Team' THEN 1 ELSE 0 END) * 100.0 / NULLIF(COUNT(*), 0)) [PSFST]
FROM Process_190_Master
      JOIN (SELECT Master_Id, MAX(Log_Id) MaxLogId FROM Process_190_Log WHERE CallStatus = 'Complete' GROUP BY Master_Id) Last_Log ON Last_Log.Master_Id = Process_190_Master.Master_Id
      JOIN Process_190_Log ON Process_190_Log.Log_Id = Last_Log.MaxLogId
      JOIN Process_258_Master ON Process_258_Master.Dealer_Code = Process_190_Master.Dealer_Code
WHERE Root_Cause IS NOT NULL AND Root_Cause <> '' AND YEAR(Process_190_Log.Start_Time) = CONVERT(INT, @Year)
  AND (CONVERT(INT, @Month) = 0 OR MONTH(Process_190_Log.Start_Time) = CONVERT(INT, @Month)) AND (@Region = '' OR Region = @Region)
GO
-- CustomerReportService/ZoneTrend.aspx: per zone, a question's score or sample by month of the year; question A..D.
CREATE PROCEDURE sp_ZoneTrend @ChartType NVARCHAR(20), @Year NVARCHAR(4), @Question NVARCHAR(1)
AS
SELECT Region [Zone],
       MAX(CASE WHEN MN = 1 THEN Val END) [Jan],
       MAX(CASE WHEN MN = 2 THEN Val END) [Feb],
       MAX(CASE WHEN MN = 3 THEN Val END) [Mar],
       MAX(CASE WHEN MN = 4 THEN Val END) [Apr],
       MAX(CASE WHEN MN = 5 THEN Val END) [May],
       MAX(CASE WHEN MN = 6 THEN Val END) [Jun],
       MAX(CASE WHEN MN = 7 THEN Val END) [Jul],
       MAX(CASE WHEN MN = 8 THEN Val END) [Aug],
       MAX(CASE WHEN MN = 9 THEN Val END) [Sep],
       MAX(CASE WHEN MN = 10 THEN Val END) [Oct],
       MAX(CASE WHEN MN = 11 THEN Val END) [Nov],
       MAX(CASE WHEN MN = 12 THEN Val END) [Dec]
FROM (SELECT Region, MN, CASE WHEN @ChartType = 'Sample' THEN COUNT(*) ELSE CONVERT(DECIMAL(5,2), SUM(CASE Q WHEN '5' THEN 1.0 WHEN '4' THEN 0.75 WHEN '3' THEN 0.0 WHEN '2' THEN -0.75 WHEN '1' THEN -1.0 END) * 100 / COUNT(*)) END Val
      FROM (SELECT Region, MONTH(Process_190_Log.Start_Time) MN, CASE @Question WHEN 'A' THEN ServiceExperience WHEN 'B' THEN PerformanceSA2 WHEN 'C' THEN VehicleCollection2 ELSE Cleanliness END Q
            FROM Process_190_Master
      JOIN (SELECT Master_Id, MAX(Log_Id) MaxLogId FROM Process_190_Log WHERE CallStatus = 'Complete' GROUP BY Master_Id) Last_Log ON Last_Log.Master_Id = Process_190_Master.Master_Id
      JOIN Process_190_Log ON Process_190_Log.Log_Id = Last_Log.MaxLogId
      JOIN Process_258_Master ON Process_258_Master.Dealer_Code = Process_190_Master.Dealer_Code
            WHERE YEAR(Process_190_Log.Start_Time) = CONVERT(INT, @Year)) A
      WHERE Q IN ('1','2','3','4','5')
      GROUP BY Region, MN) T
GROUP BY Region
ORDER BY Region
GO
-- CustomerReportService/ZoneWiseTrend.aspx: a question's score per zone, this month (row 0) and this year (row 1); columns North, East, South, West.
CREATE PROCEDURE sp_ZoneWiseTrend @ChartType NVARCHAR(50)
AS
SELECT 'MTD' [Period],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Region = 'North' THEN W ELSE 0 END) * 100 / NULLIF(SUM(CASE WHEN Region = 'North' THEN 1 ELSE 0 END), 0)) [North],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Region = 'East' THEN W ELSE 0 END) * 100 / NULLIF(SUM(CASE WHEN Region = 'East' THEN 1 ELSE 0 END), 0)) [East],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Region = 'South' THEN W ELSE 0 END) * 100 / NULLIF(SUM(CASE WHEN Region = 'South' THEN 1 ELSE 0 END), 0)) [South],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Region = 'West' THEN W ELSE 0 END) * 100 / NULLIF(SUM(CASE WHEN Region = 'West' THEN 1 ELSE 0 END), 0)) [West]
FROM (SELECT Region, Process_190_Log.Start_Time, CASE CASE @ChartType WHEN 'Service Advisor' THEN PerformanceSA2 WHEN 'Vehicle Collection' THEN VehicleCollection2 ELSE ServiceExperience END WHEN '5' THEN 1.0 WHEN '4' THEN 0.75 WHEN '3' THEN 0.0 WHEN '2' THEN -0.75 WHEN '1' THEN -1.0 END W FROM Process_190_Master JOIN (SELECT Master_Id, MAX(Log_Id) MaxLogId FROM Process_190_Log WHERE CallStatus = 'Complete' GROUP BY Master_Id) Last_Log ON Last_Log.Master_Id = Process_190_Master.Master_Id JOIN Process_190_Log ON Process_190_Log.Log_Id = Last_Log.MaxLogId JOIN Process_258_Master ON Process_258_Master.Dealer_Code = Process_190_Master.Dealer_Code WHERE YEAR(Process_190_Log.Start_Time) = YEAR(GETDATE()) AND CASE @ChartType WHEN 'Service Advisor' THEN PerformanceSA2 WHEN 'Vehicle Collection' THEN VehicleCollection2 ELSE ServiceExperience END IN ('1','2','3','4','5')) B WHERE MONTH(Start_Time) = MONTH(GETDATE())
UNION ALL
SELECT 'YTD',
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Region = 'North' THEN W ELSE 0 END) * 100 / NULLIF(SUM(CASE WHEN Region = 'North' THEN 1 ELSE 0 END), 0)) [North],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Region = 'East' THEN W ELSE 0 END) * 100 / NULLIF(SUM(CASE WHEN Region = 'East' THEN 1 ELSE 0 END), 0)) [East],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Region = 'South' THEN W ELSE 0 END) * 100 / NULLIF(SUM(CASE WHEN Region = 'South' THEN 1 ELSE 0 END), 0)) [South],
       CONVERT(DECIMAL(5,2), SUM(CASE WHEN Region = 'West' THEN W ELSE 0 END) * 100 / NULLIF(SUM(CASE WHEN Region = 'West' THEN 1 ELSE 0 END), 0)) [West]
FROM (SELECT Region, Process_190_Log.Start_Time, CASE CASE @ChartType WHEN 'Service Advisor' THEN PerformanceSA2 WHEN 'Vehicle Collection' THEN VehicleCollection2 ELSE ServiceExperience END WHEN '5' THEN 1.0 WHEN '4' THEN 0.75 WHEN '3' THEN 0.0 WHEN '2' THEN -0.75 WHEN '1' THEN -1.0 END W FROM Process_190_Master JOIN (SELECT Master_Id, MAX(Log_Id) MaxLogId FROM Process_190_Log WHERE CallStatus = 'Complete' GROUP BY Master_Id) Last_Log ON Last_Log.Master_Id = Process_190_Master.Master_Id JOIN Process_190_Log ON Process_190_Log.Log_Id = Last_Log.MaxLogId JOIN Process_258_Master ON Process_258_Master.Dealer_Code = Process_190_Master.Dealer_Code WHERE YEAR(Process_190_Log.Start_Time) = YEAR(GETDATE()) AND CASE @ChartType WHEN 'Service Advisor' THEN PerformanceSA2 WHEN 'Vehicle Collection' THEN VehicleCollection2 ELSE ServiceExperience END IN ('1','2','3','4','5')) B
GO
-- ServiceSummaryReport/ServiceSummaryReport.aspx: service summary grouped by employee, dealer, city, zone or RSM, filtered by the page's condition.
CREATE PROCEDURE sp_ServiceSummaryReport @Type NVARCHAR(50), @Condition NVARCHAR(MAX)
AS
EXEC('SELECT ' + CASE @Type WHEN 'Employee Summary' THEN 'Supervisor_Name' WHEN 'Dealer Summary' THEN 'Process_258_Master.Dealer_Code' WHEN 'City Summary' THEN 'City' WHEN 'Zone Summary' THEN 'Region' ELSE 'RSM_Name' END + ' [Name], COUNT(*) [Sample], CONVERT(DECIMAL(5,2), SUM(CASE ServiceExperience WHEN ''5'' THEN 1.0 WHEN ''4'' THEN 0.75 WHEN ''3'' THEN 0.0 WHEN ''2'' THEN -0.75 WHEN ''1'' THEN -1.0 END) * 100 / COUNT(*)) [Score], SUM(CASE WHEN ServiceExperience IN (''1'',''2'') OR FinalTagging = ''Yes'' THEN 1 ELSE 0 END) [Hot Alerts] FROM Process_190_Master JOIN (SELECT Master_Id, MAX(Log_Id) MaxLogId FROM Process_190_Log WHERE CallStatus = ''Complete'' GROUP BY Master_Id) Last_Log ON Last_Log.Master_Id = Process_190_Master.Master_Id JOIN Process_190_Log ON Process_190_Log.Log_Id = Last_Log.MaxLogId JOIN Process_258_Master ON Process_258_Master.Dealer_Code = Process_190_Master.Dealer_Code WHERE ServiceExperience IN (''1'',''2'',''3'',''4'',''5'')' + @Condition + ' GROUP BY ' + CASE @Type WHEN 'Employee Summary' THEN 'Supervisor_Name' WHEN 'Dealer Summary' THEN 'Process_258_Master.Dealer_Code' WHEN 'City Summary' THEN 'City' WHEN 'Zone Summary' THEN 'Region' ELSE 'RSM_Name' END + ' ORDER BY 1')
GO
-- Admin Reports/Top5DealerTatOpen.aspx: the five dealers with the longest open hot alerts in each region, and nationally.
CREATE PROCEDURE SP_TATOpen
AS
SELECT Region, Dealer_Name, SAMPLE_DATA, TAT FROM (
    SELECT Region, Dealer_Name, SAMPLE_DATA, TAT, ROW_NUMBER() OVER (PARTITION BY Region ORDER BY TAT DESC, SAMPLE_DATA DESC) RN
    FROM (SELECT Region, Ford_Dealer_Master.Dealer_Name, COUNT(*) SAMPLE_DATA, CONVERT(INT, AVG(DATEDIFF(DD, HAOpenDate, GETDATE()))) TAT
        FROM Ford_Sales_Master JOIN Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_To = Ford_Sales_Master.Dlr_Code
        WHERE (Sales_Experience IN ('1','2') OR Manual_Tagging = 'Yes') AND FinalHAStatus IN ('Open','Reopen')
        GROUP BY Region, Ford_Dealer_Master.Dealer_Name) D
    UNION ALL
    SELECT 'National', Dealer_Name, SAMPLE_DATA, TAT, ROW_NUMBER() OVER (ORDER BY TAT DESC, SAMPLE_DATA DESC) RN
    FROM (SELECT Region, Ford_Dealer_Master.Dealer_Name, COUNT(*) SAMPLE_DATA, CONVERT(INT, AVG(DATEDIFF(DD, HAOpenDate, GETDATE()))) TAT
        FROM Ford_Sales_Master JOIN Ford_Dealer_Master ON Ford_Dealer_Master.Dealer_Code_Bill_To = Ford_Sales_Master.Dlr_Code
        WHERE (Sales_Experience IN ('1','2') OR Manual_Tagging = 'Yes') AND FinalHAStatus IN ('Open','Reopen')
        GROUP BY Region, Ford_Dealer_Master.Dealer_Name) D
) T WHERE RN <= 5
ORDER BY Region, TAT DESC
GO
-- Admin Reports/MonthWiseOpenCount.aspx: hot alerts opened month by month, and how many of them are still open.
CREATE PROCEDURE Sp_MonthWiseOpenCount
AS
SELECT YEAR(HAOpenDate) [Year], MONTH(HAOpenDate) [Month], COUNT(*) [Hot Alerts], SUM(CASE WHEN FinalHAStatus IN ('Open','Reopen') THEN 1 ELSE 0 END) [Open Count]
FROM Ford_Sales_Master
WHERE (Sales_Experience IN ('1','2') OR Manual_Tagging = 'Yes') AND HAOpenDate IS NOT NULL
GROUP BY YEAR(HAOpenDate), MONTH(HAOpenDate)
ORDER BY 1, 2
GO
-- Customer Reports/SummaryReports.aspx: Lanromex summary by dealer or by sales consultant, filtered by the page's WHERE fragment.
CREATE PROCEDURE LanromexSummaryReports @ReportType NVARCHAR(50), @Where NVARCHAR(MAX)
AS
EXEC('SELECT ' + CASE WHEN @ReportType = 'Consultant Summary' THEN 'Sales_Consultant_Name [Consultant]' ELSE 'Panda_Code_Sales [Dealer Code], Dealer_Name [Dealer Name]' END + ', COUNT(*) [Sample], SUM(CASE WHEN Sales_Experience IN (''1'',''2'') OR Manual_Tagging = ''Yes'' THEN 1 ELSE 0 END) [Hot Alerts], CONVERT(DECIMAL(5,2), SUM(CASE Sales_Experience WHEN ''5'' THEN 1.0 WHEN ''4'' THEN 0.75 WHEN ''3'' THEN 0.0 WHEN ''2'' THEN -0.75 WHEN ''1'' THEN -1.0 END) * 100 / COUNT(*)) [NPS] FROM Lanromex_Sales_Master JOIN Lanromex_Dealer_Master ON Lanromex_Dealer_Master.Panda_Code_Sales = Lanromex_Sales_Master.Dlr_Code WHERE Sales_Experience IN (''1'',''2'',''3'',''4'',''5'')' + @Where + ' GROUP BY ' + CASE WHEN @ReportType = 'Consultant Summary' THEN 'Sales_Consultant_Name' ELSE 'Panda_Code_Sales, Dealer_Name' END + ' ORDER BY 1')
GO
-- Customer Reports/AgentApproval.aspx, Dial: records the call that the agent asks the dialler to place.
CREATE PROCEDURE UpdateCRMState @Mode NVARCHAR(20), @Extension NVARCHAR(20), @CustomerId NVARCHAR(20), @CallRef NVARCHAR(50), @AgentName NVARCHAR(100),
    @ProcessId NVARCHAR(20), @Campaign NVARCHAR(100), @Extra NVARCHAR(100), @Flag NVARCHAR(5), @Direction NVARCHAR(5)
AS
INSERT INTO CRM_Dial_Request (Mode, Extension, Customer_Id, Call_Ref, Agent_Name, Process_Id, Campaign, Extra, Flag, Direction, Requested_At)
VALUES (@Mode, @Extension, @CustomerId, @CallRef, @AgentName, @ProcessId, @Campaign, @Extra, @Flag, @Direction, GETDATE())
GO
