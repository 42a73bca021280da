-- The survey portal's database (SQL Server): its tables as the site's queries use them. The stored
-- procedures that its pages EXEC are in procedures.sql. Batches are separated by GO.

-- Portal users, menus and rights
CREATE TABLE PORTAL_User_Master (
    User_Id INT IDENTITY(1,1) PRIMARY KEY,
    User_Name NVARCHAR(100),
    User_Pwd VARBINARY(256),
    User_Type NVARCHAR(50),
    User_Zone NVARCHAR(50),
    Department NVARCHAR(50),
    Dealer_Name NVARCHAR(200),
    Mobile_No NVARCHAR(20),
    Email_Id NVARCHAR(100),
    Disabled_User INT DEFAULT 0
)
GO
CREATE TABLE PORTAL_User_Log (
    Log_Id INT IDENTITY(1,1) PRIMARY KEY,
    User_Id INT,
    Action NVARCHAR(50),
    Log_Date DATETIME,
    IP_Address NVARCHAR(50)
)
GO
CREATE TABLE PORTAL_Menu_Master (
    Form_Id INT IDENTITY(1,1) PRIMARY KEY,
    Type NVARCHAR(20),
    Menu_Type NVARCHAR(50),
    Sub_Menu_Type NVARCHAR(50),
    Sub_Menu_Name NVARCHAR(100),
    Menu_Name NVARCHAR(100),
    Form_Url NVARCHAR(200),
    Left_Icon_Path NVARCHAR(200),
    ISeperator INT DEFAULT 0,
    Show_In_Menu INT DEFAULT 1,
    Order_No INT
)
GO
CREATE TABLE PORTAL_Rights_Master (
    Right_Id INT IDENTITY(1,1) PRIMARY KEY,
    User_Id INT,
    Form_Id INT,
    Form_Open INT DEFAULT 1
)
GO
-- Ford sales survey
CREATE TABLE Ford_Dealer_Master (
    Dealer_Code_Bill_To NVARCHAR(20),
    Dealer_Code_Ship_To NVARCHAR(20),
    Panda_Code_Sales NVARCHAR(20),
    Dealer_Name NVARCHAR(200),
    Full_Dealer_Name NVARCHAR(200),
    Region NVARCHAR(20),
    RSM_Name NVARCHAR(100),
    LMC_Contact_Name NVARCHAR(100),
    Dealer_Principal NVARCHAR(100)
)
GO
CREATE TABLE Ford_Sales_Master (
    Master_Id INT IDENTITY(1,1) PRIMARY KEY,
    Dlr_Code NVARCHAR(20),
    Dealer_Name NVARCHAR(200),
    Phone_No NVARCHAR(20),
    M_Fname NVARCHAR(100),
    M_Lname NVARCHAR(100),
    Full_VIN NVARCHAR(50),
    Model NVARCHAR(50),
    Delivery_Date DATETIME,
    Sales_Experience NVARCHAR(5),
    Reasonable_Time NVARCHAR(5),
    Knowledge NVARCHAR(5),
    Overall_Delivery NVARCHAR(5),
    Promised NVARCHAR(5),
    Delivery_Timeline NVARCHAR(5),
    Clean_Condtion NVARCHAR(5),
    Comitment NVARCHAR(5),
    Payment_Experience NVARCHAR(5),
    Loan_Taken NVARCHAR(5),
    Manual_Tagging NVARCHAR(5),
    HAOpenDate DATETIME,
    ClosingDate DATETIME,
    FinalHAStatus NVARCHAR(50),
    StatusDealer NVARCHAR(50),
    HARemarks NVARCHAR(500),
    DealerRemarks NVARCHAR(500),
    ClosureDocument NVARCHAR(50),
    Root_Cause NVARCHAR(200),
    Root_Cause1 NVARCHAR(200),
    Root_Cause2 NVARCHAR(200)
)
GO
CREATE TABLE Ford_Sales_Log (
    Log_Id INT IDENTITY(1,1) PRIMARY KEY,
    Master_Id INT,
    Start_Time DATETIME,
    End_Time DATETIME,
    CallStatus NVARCHAR(50),
    CallType NVARCHAR(20),
    Campaign_ID INT,
    SrNo INT,
    Remarks NVARCHAR(500),
    Description NVARCHAR(500),
    Agent_Name NVARCHAR(100)
)
GO
CREATE TABLE Ford_Root_Cause_Master (
    Root_Cause NVARCHAR(200),
    Root_Cause1 NVARCHAR(200),
    Root_Cause2 NVARCHAR(200)
)
GO
-- Lanromex sales survey
CREATE TABLE Lanromex_Dealer_Master (
    Panda_Code_Sales NVARCHAR(20),
    Dealer_Name NVARCHAR(200),
    Region NVARCHAR(20),
    RSM_Name NVARCHAR(100)
)
GO
CREATE TABLE Lanromex_Sales_Master (
    Master_Id INT IDENTITY(1,1) PRIMARY KEY,
    Dlr_Code NVARCHAR(20),
    Customer_Name NVARCHAR(200),
    Phone_No NVARCHAR(20),
    Full_VIN NVARCHAR(50),
    M_City NVARCHAR(100),
    Sales_Consultant_Name NVARCHAR(100),
    Start_Time DATETIME,
    CallStatus NVARCHAR(50),
    Sales_Experience NVARCHAR(5),
    Manual_Tagging NVARCHAR(5),
    StatusDealer NVARCHAR(50),
    FinalHAStatus NVARCHAR(50),
    HARemarks NVARCHAR(500),
    Pending_Count INT DEFAULT 0
)
GO
CREATE TABLE Lanromex_Portal_Agent_Log (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    Agent_Name NVARCHAR(100),
    Phone_No NVARCHAR(20),
    Date DATETIME,
    Master_Id NVARCHAR(20),
    Status NVARCHAR(20)
)
GO
-- Calls requested from the dialler (UpdateCRMState)
CREATE TABLE CRM_Dial_Request (
    Request_Id INT IDENTITY(1,1) PRIMARY KEY,
    Mode NVARCHAR(20),
    Extension NVARCHAR(20),
    Customer_Id NVARCHAR(20),
    Call_Ref NVARCHAR(50),
    Agent_Name NVARCHAR(100),
    Process_Id NVARCHAR(20),
    Campaign NVARCHAR(100),
    Extra NVARCHAR(100),
    Flag NVARCHAR(5),
    Direction NVARCHAR(5),
    Requested_At DATETIME
)
GO
-- Service survey (process 190), its dealers (258 and 164) and the campaign mapping
CREATE TABLE Process_258_Master (
    Dealer_Code NVARCHAR(20),
    Dealer_Name NVARCHAR(200),
    Region NVARCHAR(20),
    RSM_Name NVARCHAR(100)
)
GO
CREATE TABLE Process_164_Master (
    Panda_Code_Sales NVARCHAR(20),
    City NVARCHAR(100),
    State NVARCHAR(100)
)
GO
CREATE TABLE Process_190_Master (
    Master_Id INT IDENTITY(1,1) PRIMARY KEY,
    Phone_No NVARCHAR(200),
    VehiclesaleDate DATETIME,
    RO_Closed DATETIME,
    HAOpenDate DATETIME,
    ClosingDate DATETIME,
    RO_Open DATETIME,
    AlternatePhone1 NVARCHAR(200),
    AlternatePhone2 NVARCHAR(200),
    Fullvin NVARCHAR(200),
    Full_VIN NVARCHAR(200),
    Dealer_Code NVARCHAR(200),
    DealerName NVARCHAR(200),
    City NVARCHAR(200),
    First_Name NVARCHAR(200),
    Last_Name NVARCHAR(200),
    Model NVARCHAR(200),
    QuestionMandatory NVARCHAR(200),
    ServiceExperience NVARCHAR(200),
    PerformanceSA2 NVARCHAR(200),
    VehicleCollection2 NVARCHAR(200),
    FRFT NVARCHAR(200),
    Disclosure NVARCHAR(200),
    Survey NVARCHAR(200),
    Happy_motoring NVARCHAR(200),
    new_name NVARCHAR(200),
    new_number NVARCHAR(200),
    Finalrating NVARCHAR(200),
    FinalTagging NVARCHAR(200),
    DealerRemarks NVARCHAR(200),
    StatusDealer NVARCHAR(200),
    DOMApproval NVARCHAR(200),
    ClosureDocument NVARCHAR(200),
    HAAgeing NVARCHAR(200),
    HAClosure NVARCHAR(200),
    Verification_call NVARCHAR(200),
    HARemarks NVARCHAR(200),
    FinalHAStatus NVARCHAR(200),
    Dealer_Status NVARCHAR(200),
    VehRegNumber NVARCHAR(200),
    RO_Number NVARCHAR(200),
    Odometer NVARCHAR(200),
    Address1 NVARCHAR(200),
    Address2 NVARCHAR(200),
    State1 NVARCHAR(200),
    ZIP NVARCHAR(200),
    Email NVARCHAR(200),
    Net_Cust_Paid NVARCHAR(200),
    Model_Year NVARCHAR(200),
    RO_Category NVARCHAR(200),
    Service_Advisor_Nm NVARCHAR(200),
    ServiceAdvisorNationalID NVARCHAR(200),
    LocalID NVARCHAR(200),
    LaborOpDescription NVARCHAR(200),
    State NVARCHAR(200),
    Dealer_JDP NVARCHAR(200),
    Title NVARCHAR(200),
    Remarks NVARCHAR(200),
    Root_Cause NVARCHAR(200),
    Root_Cause1 NVARCHAR(200),
    Root_Cause2 NVARCHAR(200),
    Root_Cause3 NVARCHAR(200),
    Root_Cause4 NVARCHAR(200),
    Language1 NVARCHAR(200),
    Service_Technician_National_ID NVARCHAR(200),
    Service_Technician_Name NVARCHAR(200),
    Next_Question NVARCHAR(200),
    CVP_Customer NVARCHAR(200),
    Autodeal_RegNo NVARCHAR(200),
    Root_Cause5 NVARCHAR(200),
    CVP_2Years NVARCHAR(200),
    Pickup_Drop NVARCHAR(200),
    Fuel_Type NVARCHAR(200),
    Engine_Type NVARCHAR(200),
    Technician_Name1 NVARCHAR(200),
    Supervisor_Name NVARCHAR(200),
    Repai__rework_cost NVARCHAR(200),
    Concerned_Area NVARCHAR(200),
    Concerned_Area1 NVARCHAR(200),
    Concerned_Area2 NVARCHAR(200),
    Problem NVARCHAR(200),
    Problem1 NVARCHAR(200),
    Problem2 NVARCHAR(200),
    Kept NVARCHAR(200),
    Explanation_of_work_and_charges NVARCHAR(200),
    Refer NVARCHAR(200),
    Reffreral_Name NVARCHAR(200),
    Reffreral_Mobile NVARCHAR(200),
    Exchange_Car NVARCHAR(200),
    Overall_Exp_OnBooking NVARCHAR(200),
    Promise_Delievery_Time NVARCHAR(200),
    Service_Charge NVARCHAR(200),
    Cleanliness NVARCHAR(200),
    Dealer_Facility NVARCHAR(200),
    Schedule_Next_Visit NVARCHAR(200),
    Free_Vehicle_Pick NVARCHAR(200),
    Vehicle_Pickup NVARCHAR(200),
    Service_In_90_Minute NVARCHAR(200),
    Free_Pick NVARCHAR(200)
)
GO
CREATE TABLE Process_190_Log (
    Log_Id INT IDENTITY(1,1) PRIMARY KEY,
    Master_Id INT,
    Start_Time DATETIME,
    CallStatus NVARCHAR(50),
    Agent_Name NVARCHAR(100),
    ContactPerson NVARCHAR(100),
    Language NVARCHAR(50),
    OtherPerson NVARCHAR(100),
    M_NO NVARCHAR(20),
    Call_Type NVARCHAR(20),
    Sub_Disposition NVARCHAR(100)
)
GO
CREATE TABLE Campaign_190_Mappign (
    Customer_Id INT,
    Campaign_Id INT,
    Dialed INT,
    Call_Again_Time DATETIME,
    Call_Again_Type NVARCHAR(50)
)
GO
CREATE TABLE Ford_Service_Root_Cause (
    RootCause1 NVARCHAR(200),
    RootCause2 NVARCHAR(200),
    RootCause3 NVARCHAR(200)
)
GO
