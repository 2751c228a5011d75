-- TravelLite SQLite schema; run once when the database file does not exist yet (Config.SqlitConn).
CREATE TABLE tb_System (GUID TEXT, CreateDateTime TEXT);
CREATE TABLE tb_TWStationGroup (BatchNumber TEXT, AreaName TEXT, Memo TEXT, StationName TEXT, StationValue TEXT, CreateDateTime TEXT);
CREATE TABLE tb_TWCommuseStation (ID INTEGER PRIMARY KEY AUTOINCREMENT, StationValue TEXT, CreateDateTime TEXT);
CREATE TABLE tb_TWTrainTickFee (ID INTEGER PRIMARY KEY AUTOINCREMENT, BatchNumber TEXT, StartStation TEXT, EndStation TEXT, QryDate TEXT,
  TickeType TEXT, TrainType TEXT, OldPrice TEXT, NewPrice TEXT, OldData TEXT, NewDate TEXT, CreateDateTime TEXT);
CREATE TABLE tb_TWTrainNoTimeTable (ID INTEGER PRIMARY KEY AUTOINCREMENT, BatchNumber TEXT, StationName TEXT, OnStationTime TEXT, StartTime TEXT,
  TrainNo TEXT, TrainParmURL TEXT, CreateDateTime TEXT);
CREATE TABLE tb_TWTrainParmTimeTable (ID INTEGER PRIMARY KEY AUTOINCREMENT, BatchNumber TEXT, BeginStaion TEXT, EndStaion TEXT, TrainType TEXT,
  TrainDate TEXT, TrainTime TEXT, CreateDateTime TEXT);
CREATE TABLE tb_TWTrainTimeTable (ID INTEGER PRIMARY KEY AUTOINCREMENT, TrainParmID INTEGER, BatchNumber TEXT, TypeName TEXT, Number TEXT,
  ParmURL TEXT, Type TEXT, StartTime TEXT, EndTime TEXT, StartStation TEXT, EndStation TEXT, TrainTime TEXT, Memo TEXT, SEStation TEXT, CreatDateTime TEXT);
CREATE TABLE tb_TWTrainICONTimeTable (ID INTEGER PRIMARY KEY AUTOINCREMENT, TrainTimeTableID INTEGER, BatchNumber TEXT, ImageName TEXT,
  Description TEXT, ICON TEXT, CreateDateTime TEXT);
CREATE TABLE tb_twnotedb2temp (BatchNumber TEXT, TrainNumber TEXT, Memo TEXT, RunDay TEXT, CreateDateTime TEXT);
CREATE TABLE tb_twtraindb2temp (BatchNumber TEXT, TrainNumber TEXT, TypeName TEXT, TrainType TEXT, TimeTableType TEXT, StationValue TEXT,
  CreateDateTime TEXT, StartStationName TEXT, StartStationCode TEXT, EndStationName TEXT, EndStationCode TEXT);
CREATE TABLE tb_TWStationDB2temp (BatchNumber TEXT, StationName TEXT, TrainNumber TEXT, StationCode TEXT, CreateDateTime TEXT);
-- production tables are filled by INSERT ... SELECT without a column list: keep these columns in this order.
CREATE TABLE tb_prdtwnotedb2 (TrainNumber TEXT, Memo TEXT, RunDay TEXT, CreateDateTime TEXT);
CREATE TABLE tb_prdtwtraindb2 (TrainNumber TEXT, TypeName TEXT, TrainType TEXT, TimeTableType TEXT, StationValue TEXT, CreateDateTime TEXT,
  StartStationName TEXT, StartStationCode TEXT, EndStationName TEXT, EndStationCode TEXT);
CREATE TABLE tb_prdtwstationdb2 (StationCode TEXT, StationName TEXT, TrainNumber TEXT, CreateDateTime TEXT);
