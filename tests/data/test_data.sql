-- Test data: small enough to work out every figure by hand. All surveys are dated today.
-- Ford sales (national): M1-M3 score 5, M4 score 1 (open hot alert, 2 days), M5 score 4, M6 score 2 (closed, TAT 3),
-- M7 score 1 (North, open; the update pop-up's record). NPS = (3 - 1 + 0.75 - 0.75 - 1) * 100 / 7 = 14.
INSERT INTO PORTAL_User_Master (User_Name, User_Pwd, User_Type, User_Zone, Department, Dealer_Name, Mobile_No, Email_Id, Disabled_User) VALUES
('admin', ENCRYPTBYPASSPHRASE('PASSPHRASE_PLACEHOLDER', 'admin@123'), 'ADMIN', '', 'Sales', 'Administrator', NULL, NULL, 0),
('10001', ENCRYPTBYPASSPHRASE('PASSPHRASE_PLACEHOLDER', 'dealer@123'), 'DEALER', 'East', 'Sales', '10001', NULL, NULL, 0),
('agent', ENCRYPTBYPASSPHRASE('PASSPHRASE_PLACEHOLDER', 'agent@123'), 'AGENT', '', 'Sales', 'Call Agent', '201', 'CAMP', 0),
('dom.east', ENCRYPTBYPASSPHRASE('PASSPHRASE_PLACEHOLDER', 'dom@123'), 'DOM', 'East', 'Sales', 'East Area Manager', NULL, NULL, 0)
GO
INSERT INTO PORTAL_Menu_Master (Type, Menu_Type, Sub_Menu_Type, Sub_Menu_Name, Menu_Name, Form_Url, Left_Icon_Path, ISeperator, Show_In_Menu, Order_No) VALUES
('Sales', 'Home', 'Home', NULL, 'Sales Dashboard', 'Home.aspx', '~/Images/menu_home.png', 0, 1, 1),
('Sales', 'Report', 'Report', NULL, 'Dealer Impact Trends', 'Trends.aspx', '~/Images/menu_report.png', 0, 1, 2),
('Sales', 'Customer Reports', 'Customer Reports', NULL, 'Customer Reports', 'CustomerReports.aspx', '~/Images/menu_report.png', 0, 1, 3),
('Service', 'Home', 'Home', NULL, 'Service Dashboard', 'ServiceHome.aspx', '~/Images/menu_home.png', 0, 1, 4),
('Service', 'CustomerReportService', 'CustomerReportService', NULL, 'Zone Wise Trend', 'ZoneWiseTrend.aspx', '~/Images/menu_report.png', 0, 1, 5),
('Service', 'CustomerReportService', 'CustomerReportService', NULL, 'FRFT Score Trend', 'FrftScoreTrend.aspx', '~/Images/menu_report.png', 0, 1, 6)
GO
INSERT INTO PORTAL_Rights_Master (User_Id, Form_Id, Form_Open) VALUES (2, 1, 1), (2, 2, 1), (2, 4, 1), (2, 5, 1), (2, 6, 0)
GO
INSERT INTO Ford_Dealer_Master (Dealer_Code_Bill_To, Dealer_Code_Ship_To, Panda_Code_Sales, Dealer_Name, Full_Dealer_Name, Region, RSM_Name, LMC_Contact_Name, Dealer_Principal) VALUES
('B10001', 'S10001', '10001', 'Alpha Motors', 'Alpha Motors Pvt Ltd', 'East', 'Ravi Sen', 'dom.east', NULL),
('B10002', 'S10002', '10002', 'Beta Cars', 'Beta Cars Pvt Ltd', 'West', 'Meera Shah', NULL, NULL),
('B10003', 'S10003', '10003', 'Gamma Ford', 'Gamma Ford Pvt Ltd', 'North', 'Arjun Kapoor', NULL, NULL)
GO
INSERT INTO Ford_Root_Cause_Master (Root_Cause, Root_Cause1, Root_Cause2) VALUES
('Delivery Experience', 'Delay in Delivery', 'Vehicle Not Ready'), ('Sales Process', 'Commitment Not Met', 'Accessories Missing')
GO
INSERT INTO Ford_Sales_Master (Dlr_Code, Dealer_Name, Phone_No, M_Fname, M_Lname, Full_VIN, Model, Delivery_Date, Sales_Experience, Reasonable_Time, Knowledge, Overall_Delivery,
    Promised, Delivery_Timeline, Clean_Condtion, Comitment, Payment_Experience, Loan_Taken, Manual_Tagging, HAOpenDate, ClosingDate, FinalHAStatus, StatusDealer, HARemarks,
    Root_Cause, Root_Cause1, Root_Cause2) VALUES
('B10001', 'Alpha Motors', '9000000001', 'Asha', 'Roy', 'VIN001', 'Figo', GETDATE(), '5', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'No', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
('B10001', 'Alpha Motors', '9000000002', 'Bala', 'Das', 'VIN002', 'Figo', GETDATE(), '5', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'No', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
('B10001', 'Alpha Motors', '9000000003', 'Chitra', 'Sen', 'VIN003', 'Aspire', GETDATE(), '5', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'No', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
('B10001', 'Alpha Motors', '9000000004', 'Deepak', 'Paul', 'VIN004', 'EcoSport', GETDATE(), '1', 'No', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'No', DATEADD(DAY, -2, GETDATE()), NULL, 'Open', NULL, 'Late delivery', NULL, NULL, NULL),
('B10002', 'Beta Cars', '9000000005', 'Esha', 'Iyer', 'VIN005', 'Figo', GETDATE(), '4', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'No', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
('B10002', 'Beta Cars', '9000000006', 'Farid', 'Khan', 'VIN006', 'Endeavour', GETDATE(), '2', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'No', DATEADD(DAY, -4, GETDATE()), DATEADD(DAY, -1, GETDATE()), 'Closed', 'Close To Dissatisfaction', 'Rude staff',
    'Delivery Experience', 'Delay in Delivery', 'Vehicle Not Ready'),
('B10003', 'Gamma Ford', '9000000007', 'Gita', 'Rao', 'VIN007', 'Figo', GETDATE(), '1', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'Yes', 'No', DATEADD(DAY, -1, GETDATE()), NULL, 'Open', NULL, 'Call back', NULL, NULL, NULL)
GO
INSERT INTO Ford_Sales_Log (Master_Id, Start_Time, End_Time, CallStatus, CallType, Campaign_ID, SrNo, Remarks, Agent_Name) VALUES
(1, GETDATE(), GETDATE(), 'Validated', 'OUT', 101, 1, 'ok', 'Agent One'), (2, GETDATE(), GETDATE(), 'Validated', 'OUT', 101, 2, 'ok', 'Agent One'),
(3, GETDATE(), GETDATE(), 'Validated', 'OUT', 101, 3, 'ok', 'Agent One'), (4, GETDATE(), GETDATE(), 'Validated', 'OUT', 101, 4, 'unhappy', 'Agent One'),
(5, GETDATE(), GETDATE(), 'NI Validated', 'OUT', 101, 5, 'ok', 'Agent One'), (6, GETDATE(), GETDATE(), 'Validated', 'OUT', 101, 6, 'unhappy', 'Agent One'),
(7, GETDATE(), GETDATE(), 'NI Validated', 'OUT', 101, 7, 'unhappy', 'Agent One')
GO
-- Lanromex: one dealer; L1 and L2 wait for the agent, L3 and L5 for the old validation list. NPS = -2.5 * 100 / 5 = -50.
INSERT INTO Lanromex_Dealer_Master (Panda_Code_Sales, Dealer_Name, Region, RSM_Name) VALUES ('20001', 'Lotus Motors', 'East', 'Ravi Sen')
GO
INSERT INTO Lanromex_Sales_Master (Dlr_Code, Customer_Name, Phone_No, Full_VIN, M_City, Sales_Consultant_Name, Start_Time, CallStatus, Sales_Experience, Manual_Tagging,
    StatusDealer, FinalHAStatus, HARemarks, Pending_Count) VALUES
('20001', 'Buyer One', '9100000001', 'LANVIN1', 'Kolkata', 'Anil', GETDATE(), 'Validated', '1', 'No', 'Close To Satisfaction', 'Due For Validation', NULL, 0),
('20001', 'Buyer Two', '9100000002', 'LANVIN2', 'Kolkata', 'Bina', GETDATE(), 'Validated', '2', 'No', 'Close To Satisfaction', 'Pending', NULL, 5),
('20001', 'Buyer Three', '9100000003', 'LANVIN3', 'Kolkata', 'Bina', GETDATE(), 'Validated', '2', 'No', 'Close To Dissatisfaction', 'Due For Validation', NULL, 0),
('20001', 'Buyer Four', '9100000004', 'LANVIN4', 'Kolkata', 'Anil', GETDATE(), 'Validated', '5', 'No', NULL, NULL, NULL, 0),
('20001', 'Buyer Five', '9100000005', 'LANVIN5', 'Kolkata', 'Anil', GETDATE(), 'Validated', '1', 'No', 'Close To Dissatisfaction', 'Due For Validation', NULL, 0)
GO
-- Service: S1, S2 East (5, 4), S3, S4 West (2 open hot alert, 5), S5 North (1, CVP customer; the service pop-up's record).
-- NPS = (1 + 0.75 - 0.75 + 1 - 1) * 100 / 5 = 20, FIRFT 3 of 5 = 60.
INSERT INTO Process_258_Master (Dealer_Code, Dealer_Name, Region, RSM_Name) VALUES
('10001', 'Alpha Motors', 'East', 'Ravi Sen'), ('10002', 'Beta Cars', 'West', 'Meera D''Souza'), ('10003', 'Gamma Ford', 'North', 'Arjun Kapoor')
GO
INSERT INTO Process_164_Master (Panda_Code_Sales, City, State) VALUES ('10001', 'Kolkata', 'WB'), ('10002', 'Pune', 'MH'), ('10003', 'Delhi', 'DL')
GO
INSERT INTO Ford_Service_Root_Cause (RootCause1, RootCause2, RootCause3) VALUES
('Fairness of Charges', 'High Labour Charges', 'Explain Charges'), ('Customer Time Not Valued', 'Long Wait', 'Apologise')
GO
INSERT INTO Process_190_Master (Phone_No, Dealer_Code, DealerName, City, First_Name, Last_Name, Model, Fullvin, Full_VIN, ServiceExperience, PerformanceSA2, VehicleCollection2,
    Overall_Exp_OnBooking, Vehicle_Pickup, Dealer_Facility, Cleanliness, FRFT, FinalTagging, RO_Closed, HAOpenDate, ClosingDate, FinalHAStatus, Root_Cause, CVP_Customer,
    Supervisor_Name, Service_Advisor_Nm, Remarks, VehRegNumber) VALUES
('9200000001', '10001', 'Alpha Motors', 'Kolkata', 'Hari', 'Nair', 'Figo', 'SVIN1', 'SVIN1', '5', '5', '4', '5', '5', '5', '5', 'Yes', 'No', GETDATE(), NULL, NULL, NULL, NULL, 'No', 'Suresh', 'Vikram', 'fine', 'REG1'),
('9200000002', '10001', 'Alpha Motors', 'Kolkata', 'Indu', 'Bose', 'Aspire', 'SVIN2', 'SVIN2', '4', '4', '4', '4', '4', '4', '4', 'Yes', 'No', GETDATE(), NULL, NULL, NULL, NULL, 'No', 'Suresh', 'Vikram', 'fine', 'REG2'),
('9200000003', '10002', 'Beta Cars', 'Pune', 'Jai', 'Mehta', 'Figo', 'SVIN3', 'SVIN3', '2', '3', '1', '3', '3', '3', '3', 'No', 'No', GETDATE(), DATEADD(DAY, -1, GETDATE()), NULL, 'Open', 'Fairness of Charges', 'No', 'Priya', 'Neha', 'costly', 'REG3'),
('9200000004', '10002', 'Beta Cars', 'Pune', 'Kiran', 'Joshi', 'EcoSport', 'SVIN4', 'SVIN4', '5', '5', '5', '5', '5', '5', '5', 'Yes', 'No', GETDATE(), NULL, NULL, NULL, NULL, 'No', 'Priya', 'Neha', 'fine', 'REG4'),
('9200000005', '10003', 'Gamma Ford', 'Delhi', 'Lata', 'Gill', 'Figo', 'SVIN5', 'SVIN5', '1', '2', '2', '2', '2', '2', '2', 'No', 'No', GETDATE(), DATEADD(DAY, -1, GETDATE()), NULL, 'Open', NULL, 'Yes', 'Manoj', 'Ravi', 'angry', 'REG5')
GO
INSERT INTO Process_190_Log (Master_Id, Start_Time, CallStatus, Agent_Name, ContactPerson, Language, Call_Type) VALUES
(1, GETDATE(), 'Complete', 'Agent Two', 'Self', 'English', 'M'), (2, GETDATE(), 'Complete', 'Agent Two', 'Self', 'English', 'M'),
(3, GETDATE(), 'Complete', 'Agent Two', 'Self', 'English', 'M'), (4, GETDATE(), 'Complete', 'Agent Two', 'Self', 'English', 'M'),
(5, GETDATE(), 'Complete', 'Agent Two', 'Self', 'English', 'M')
GO
INSERT INTO Campaign_190_Mappign (Customer_Id, Campaign_Id, Dialed, Call_Again_Time, Call_Again_Type) VALUES (5, 130, 1, NULL, NULL)
GO
