/*
 * Stores and queries an offline copy of railway timetables in SQLite, through a connection
 * supplied by the caller. Two lazily built Hashtables come from tb_twstationgroup: station name to
 * code, and code to name. Imports run in two stages: the Insert*DB2 methods refill the temp tables
 * with rows tagged by a batch number, then SyncTrainStationOffline swaps that batch into the
 * production tables and empties the temp tables. getTWTimeTable finds trains stopping at a start
 * station, filters them by weekday and train type, and reads stop times from each train's
 * comma-separated StationValue list. getStationList opens and closes the connection itself; the
 * station-map loaders throw unless it is already open.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TravelLiteLib.ValueObject;
using System.Data;
using System.Data.SQLite;
using System.Collections;

namespace TravelLiteLib.DAO
{
    public class TWRailwayOffLineDAO
    {
        /// <summary>
        /// Shared by every method. It is never disposed here, and only getStationList opens or
        /// closes it.
        /// </summary>
        private IDbConnection sqlConn;
        private IDbCommand sqlComm;

        /// <summary>
        /// 建構式
        /// </summary>
        /// <param name="_conn"></param>
        public TWRailwayOffLineDAO(IDbConnection _conn)
        {
            // Keeps the connection as given, without opening it or checking its state.
            sqlConn = _conn;
        }

        /// <summary>
        /// 資料庫連線工具
        /// </summary>
        private IDbConnection conn
        {
            get { return sqlConn; }
        }

        /// <summary>
        /// 站點對應代碼
        /// </summary>
        private Hashtable _hsStationCode = null;

        /// <summary>
        /// 站點代碼值
        /// </summary>
        public Hashtable TrainStationCode
        {
            get
            {
                //若尚未進行站台清單初始化，則嘗試重新讀取站台清單
                if (_hsStationCode == null)
                {
                    // Builds the name-to-code map on first access. This throws if the connection
                    // is not open at that moment, and leaves the field null so a later access
                    // retries.
                    this.initStationInfo();
                }
                return _hsStationCode;
            }
        }

        /// <summary>
        /// 站點對應名稱
        /// </summary>
        private Hashtable _hsStationName = null;

        /// <summary>
        /// 站點對應名稱
        /// </summary>
        public Hashtable TrainStationName
        {
            get
            {
                //若尚未進行站台清單初始化，則嘗試重新讀取站台清單
                if (_hsStationName == null)
                {
                    // Builds the code-to-name map on first access, with the same open-connection
                    // requirement as TrainStationCode.
                    this.initStationInfoName();
                }
                return _hsStationName;
            }
        }

        /// <summary>
        /// 加入SQL參數
        /// </summary>
        /// <param name="command"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        private void AddParameter(IDbCommand command, string name, object value)
        {
            // Creates the parameter through the command itself, so it matches the provider behind
            // the command.
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            // A null value is bound as an empty string, so a null train number matches rows whose
            // column is '' rather than rows whose column is NULL.
            parameter.Value = value ?? string.Empty;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// 取回台鐵站點列表
        /// </summary>
        /// <returns></returns>
        public string[] getStationList()
        {
            IDbCommand ido_Command = null;
            IDataReader ido_DataReader = null;
            StringBuilder sbSql = new StringBuilder();
            string sResult = string.Empty;

            try
            {
                // This method opens the connection itself and closes it again afterwards, so later
                // calls that need an open connection must reopen it.
                this.conn.Open();

                if (this.conn.State != ConnectionState.Open)
                { throw new Exception("未建立連線"); }

                sbSql.Remove(0, sbSql.Length);
                // One entry per distinct station code in the station group table.
                sbSql.Append(" SELECT distinct StationValue FROM tb_twstationgroup   ");

                ido_Command = new SQLiteCommand();
                ido_Command.CommandText = sbSql.ToString();
                ido_Command.CommandType = CommandType.Text;
                ido_Command.Connection = (SQLiteConnection)this.conn;

                ido_DataReader = ido_Command.ExecuteReader();

                sbSql.Remove(0, sbSql.Length);

                while (ido_DataReader.Read())
                {
                    // Each code is appended with a trailing comma: codes "1001" and "1002" give
                    // "1001,1002,".
                    sbSql.Append(ido_DataReader["StationValue"].ToString() + ",");
                }
                ido_DataReader.Close();
                this.conn.Close();

                // Drops the trailing comma before splitting; with no rows the list is empty.
                if (sbSql.Length == 0)
                    return new string[0];
                // Removes the final comma, so "1001,1002," becomes "1001,1002".
                sResult = sbSql.ToString().Substring(0, sbSql.Length - 1);

                // A code that itself contains a comma would split into several array entries.
                return sResult.Split(',');


            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                // Closes the connection on the failure path too, for example when the reader
                // throws partway through.
                if (this.conn.State == ConnectionState.Open)
                    this.conn.Close();
            }
        }

        /// <summary>
        /// 獲取站台名稱清單
        /// </summary>
        private void initStationInfoName()
        {
            // Fills _hsStationName with a map from StationValue (code) to StationName.
            // getTWTimeTable uses this map to turn a code into the name stored in a train's stop
            // list.
            IDbCommand ido_Command = null;
            IDataReader ido_DataReader = null;
            StringBuilder sbSql = new StringBuilder();
            Hashtable htSource = new Hashtable();
            try
            {
                // Precondition: the caller must already have opened the connection; this method
                // never opens it.
                if (this.conn.State != ConnectionState.Open)
                { throw new Exception("未建立連線"); }

                sbSql.Remove(0, sbSql.Length);
                sbSql.Append(" SELECT distinct StationName,StationValue FROM tb_twstationgroup   ");

                ido_Command = new SQLiteCommand();
                ido_Command.CommandText = sbSql.ToString();
                ido_Command.CommandType = CommandType.Text;
                ido_Command.Connection = (SQLiteConnection)this.conn;

                ido_DataReader = ido_Command.ExecuteReader();


                while (ido_DataReader.Read())
                {
                    // Hashtable.Add throws on a repeated key, so two names sharing one code abort
                    // the load. The query is distinct only on name and code together, so such
                    // pairs can appear.
                    htSource.Add(ido_DataReader["StationValue"].ToString(), ido_DataReader["StationName"].ToString());
                }
                ido_DataReader.Close();

                // The map is assigned only after every row has been read, so a failure leaves the
                // field null and the next access tries again.
                _hsStationName = htSource;


            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// 取得日期的星期序號
        /// </summary>
        /// <param name="dTime"></param>
        /// <returns></returns>
        private string getWeekDayNumber(DateTime dTime)
        {
            // Maps the date to "1" for Monday through "7" for Sunday. This matches the 1-based
            // character position in the seven-character RunDay string, so a Wednesday gives "3"
            // and the query reads substr(RunDay,3,1).
            string sResult = string.Empty;

            // Compares against the DayOfWeek enum names, which do not vary with culture.
            switch (dTime.DayOfWeek.ToString())
            {
                case "Monday":
                    sResult = "1";
                    break;
                case "Tuesday":
                    sResult = "2";
                    break;
                case "Wednesday":
                    sResult = "3";
                    break;
                case "Thursday":
                    sResult = "4";
                    break;
                case "Friday":
                    sResult = "5";
                    break;
                case "Saturday":
                    sResult = "6";
                    break;
                case "Sunday":
                    sResult = "7";
                    break;
            }

            return sResult;
        }

        /// <summary>
        /// 取回台鐵火車的到站時間
        /// </summary>
        /// <param name="sTrainNo"></param>
        /// <returns></returns>
        public IList<TrainNo> getTWTrainNoTimetable(string sTrainNo)
        {

            IDbCommand ido_Command = null;
            StringBuilder sbSql = new StringBuilder();
            IList<TrainNo> lstATrainNo = new List<TrainNo>();
            TrainNo objATrainNo = null;
            IDataReader ido_DataReader = null;
            try
            {
                sbSql.Remove(0, sbSql.Length);
                sbSql.Append(" SELECT a.TrainNumber,a.TypeName,a.TrainType,a.StartStationName,a.EndStationName,a.StationValue  ");
                sbSql.Append("   FROM tb_prdtwtraindb2 a  ");
                // The train number is bound as a parameter, not concatenated into the SQL.
                sbSql.Append(" where a.TrainNumber = @TrainNumber  ");

                ido_Command = new SQLiteCommand();

                ido_Command.CommandText = sbSql.ToString();
                ido_Command.CommandType = CommandType.Text;
                ido_Command.Connection = (SQLiteConnection)this.conn;
                this.AddParameter(ido_Command, "@TrainNumber", sTrainNo);

                ido_DataReader = ido_Command.ExecuteReader();

                string sTrainNumber = string.Empty, sTypeName = string.Empty, sTrainType = string.Empty, sTrainStationName = string.Empty,
                        sTrainEndStation = string.Empty, sTrainStationValue = string.Empty;

                // If several rows match, only the last row's values survive the loop.
                while (ido_DataReader.Read())
                {
                    sTrainNumber = ido_DataReader["TrainNumber"].ToString();
                    sTypeName = ido_DataReader["TypeName"].ToString();
                    sTrainType = ido_DataReader["TrainType"].ToString();
                    sTrainStationName = ido_DataReader["StartStationName"].ToString();
                    sTrainEndStation = ido_DataReader["EndStationName"].ToString();
                    sTrainStationValue = ido_DataReader["StationValue"].ToString();
                }
                ido_DataReader.Close();


                //將所有站的停靠時間全部找出來
                string[] arrStation = sTrainStationValue.Split(',');
                // StationValue is a flat list of triples: station, arrival time, departure time.
                // "A,08:00,08:02,B,08:30,08:31" gives two TrainNo entries. A trailing group with
                // fewer than three fields is skipped by the i + 2 bound. With no matching train
                // the string is empty, splits to one element, and the list comes back empty.
                for (int i = 0; i + 2 < arrStation.Length; i += 3)
                {
                    objATrainNo = new TrainNo();
                    objATrainNo.Station = arrStation[i].ToString();
                    objATrainNo.OnStationTime = arrStation[i + 1].ToString();
                    objATrainNo.StartTime = arrStation[i + 2].ToString();

                    lstATrainNo.Add(objATrainNo);

                }

                return lstATrainNo;


            }
            catch (Exception err)
            {

                throw err;
            }
            finally
            {
                // Only the command is disposed here; on success the reader has already been closed
                // above.
                ido_Command.Dispose();
                ido_Command = null;
            }

        }


        /// <summary>
        /// 轉換列車類型的值
        /// </summary>
        /// <param name="typeCode"></param>
        /// <returns></returns>
        private string getTrainTypeValue(string typeCode)
        {
            //快車
            if (typeCode == "0")
            {
                // Returns a ready-quoted list of type names that getTWTimeTable splices into its
                // "TypeName in (...)" clause. Code "0" selects four names and "1" selects two.
                return "'自強','復興','太魯閣','莒光'";
            }

            //區間車
            if (typeCode == "1")
            {
                return "'區間車','區間快'";
            }

            //全部車種
            if (typeCode == "2")
            {
                return "'區間車','區間快','自強','復興','太魯閣','莒光'";
            }

            // Any code other than "0" or "1", including "2", null or an unknown value, selects all
            // six type names.
            return "'區間車','區間快','自強','復興','太魯閣','莒光'";
        }

        /// <summary>
        /// 同步台鐵的離線資料
        /// </summary>
        /// <param name="sBatchNumber"></param>
        public void SyncTrainStationOffline(string sBatchNumber)
        {
            // Replaces the production timetable tables with the rows of one import batch, then
            // empties all three temp tables. Run it after the three Insert*DB2 methods have loaded
            // that batch.
            IDbCommand ido_Command = null;
            StringBuilder sbSql = new StringBuilder();
            try
            {
                //20090924 開始先把生產區內的所有資料砍除
                sbSql.Remove(0, sbSql.Length);
                // Empties the three production tables before copying. The steps run as separate
                // commands without a transaction, so an exception after this point leaves the
                // production tables empty until the next successful sync.
                sbSql.Append(" DELETE FROM tb_prdtwnotedb2 ; ");
                sbSql.Append(" DELETE FROM tb_prdtwtraindb2 ; ");
                sbSql.Append(" DELETE FROM tb_prdtwstationdb2 ; ");
                ido_Command = new SQLiteCommand();
                ido_Command.CommandText = sbSql.ToString();
                ido_Command.CommandType = CommandType.Text;
                ido_Command.Connection = (SQLiteConnection)this.conn;
                // One ExecuteNonQuery runs all three DELETE statements in the command text.
                ido_Command.ExecuteNonQuery();


                sbSql.Remove(0, sbSql.Length);

                sbSql.Append(" INSERT INTO tb_prdtwnotedb2 ");
                sbSql.Append(" Select TrainNumber, Memo, RunDay, CreateDateTime ");
                sbSql.Append(" FROM tb_twnotedb2temp ");
                // The INSERT statements have no column list, so each SELECT must list its columns
                // in the same order as the production table's columns.
                sbSql.Append(" Where BatchNumber = @BatchNumber ; ");

                sbSql.Append(" INSERT INTO tb_prdtwtraindb2   ");
                sbSql.Append(" Select TrainNumber, TypeName, TrainType, TimeTableType, StationValue, CreateDateTime, StartStationName, StartStationCode, EndStationName, EndStationCode   ");
                sbSql.Append(" FROM tb_twtraindb2Temp   ");
                sbSql.Append(" Where BatchNumber = @BatchNumber ; ");

                sbSql.Append(" INSERT INTO tb_prdtwstationdb2   ");
                sbSql.Append(" Select StationCode, StationName, TrainNumber, CreateDateTime  ");
                sbSql.Append(" FROM tb_twstationdb2Temp   ");
                sbSql.Append(" Where BatchNumber = @BatchNumber ; ");


                ido_Command = new SQLiteCommand();
                ido_Command.CommandText = sbSql.ToString();
                ido_Command.CommandType = CommandType.Text;
                ido_Command.Connection = (SQLiteConnection)this.conn;
                // One @BatchNumber parameter serves all three INSERT statements. Only temp rows
                // tagged with this batch are copied; rows from other batches are then discarded by
                // the deletes below.
                this.AddParameter(ido_Command, "@BatchNumber", sBatchNumber);

                ido_Command.ExecuteNonQuery();
                 

                //20090924 開始再把測試區內的所有資料砍除
                sbSql.Remove(0, sbSql.Length);
                // Clears the temp tables so the next import starts empty.
                sbSql.Append(" DELETE FROM tb_twnotedb2temp ; ");
                sbSql.Append(" DELETE FROM tb_twtraindb2temp ; ");
                sbSql.Append(" DELETE FROM tb_TWStationDB2temp ; ");
                ido_Command = new SQLiteCommand();
                ido_Command.CommandText = sbSql.ToString();
                ido_Command.CommandType = CommandType.Text;
                ido_Command.Connection = (SQLiteConnection)this.conn;
                ido_Command.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// 時間轉換
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        private string ConvertToCHTimeSpanString(string sValue)
        {
            // Expects TimeSpan.ToString output such as "01:05:00"; only the hour and minute fields
            // are used, and seconds are dropped.
            string[] arrSourceValue = sValue.Split(':');
            string sH = arrSourceValue[0].ToString();
            string sI = arrSourceValue[1].ToString();

            // A span under an hour shows minutes only: "00:45:00" becomes "45分".
            if (sH == "00")
                return sI + "分";
            if (sH != "00")
                return Convert.ToInt16(sH).ToString() + "時" + sI + "分";
            return sValue.ToString();
        }

        /// <summary>
        /// 取回台鐵列車時刻表
        /// </summary>
        /// <param name="beginStation"></param>
        /// <param name="endStation"></param>
        /// <param name="trainType"></param>
        /// <param name="trainDate"></param>
        /// <param name="strainTime"></param>
        /// <param name="etrainTime"></param>
        /// <returns></returns>
        public IList<Train> getTWTimeTable(string beginStation, string endStation, string trainType, DateTime trainDate, string strainTime, string etrainTime)
        {
            // Returns trains that stop at beginStation and then endStation on trainDate, depart
            // within the strainTime to etrainTime window, run on that weekday, and match
            // trainType. beginStation and endStation are station codes; they are turned into names
            // through TrainStationName because the stop lists store names. Both station maps are
            // loaded first, which requires an open connection.
            IDbCommand ido_Command = null;
            StringBuilder sbSql = new StringBuilder();
            IDataReader ido_DataReader = null;
            DataSet dsSource = new DataSet();
            StringBuilder sbTrainNumber = new StringBuilder();
            IList<Train> lstATrain = new List<Train>();
            Train objATrain = null;
            // Weekday index "1" to "7", used below as the character position in RunDay.
            string sDay = this.getWeekDayNumber(trainDate);

            try
            {
                // Builds both station maps before querying; either load throws if the connection
                // is closed.
                if (this._hsStationCode == null)
                {
                    this.initStationInfo();
                }

                if (this._hsStationName == null)
                {
                    this.initStationInfoName();
                }

                sbSql.Remove(0, sbSql.Length);
                sbSql.Append(" SELECT StationCode, StationName, TrainNumber, CreateDateTime  ");
                sbSql.Append("   FROM tb_prdtwstationdb2  ");
                // Each station row holds a comma-separated list of train numbers that stop there.
                // If several rows match, the loop keeps only the last.
                sbSql.Append(" where StationCode = @StationCode  ");

                ido_Command = new SQLiteCommand();

                ido_Command.CommandText = sbSql.ToString();
                ido_Command.CommandType = CommandType.Text;
                ido_Command.Connection = (SQLiteConnection)this.conn;
                this.AddParameter(ido_Command, "@StationCode", beginStation);

                ido_DataReader = ido_Command.ExecuteReader();

                string sStationcode = string.Empty, sStationName = string.Empty, sTrainNumber = string.Empty;

                while (ido_DataReader.Read())
                {
                    sStationcode = ido_DataReader["StationCode"].ToString();
                    sStationName = ido_DataReader["StationName"].ToString();
                    sTrainNumber = ido_DataReader["TrainNumber"].ToString();
                }
                ido_DataReader.Close();

                // Example: "101,102" gives two placeholders, "@TrainNumber0, @TrainNumber1". When
                // no station row matched, the empty string yields one placeholder bound to "",
                // which matches no train.
                string[] arrTrainNumber = sTrainNumber.Split(',');
                for (int i = 0; i < arrTrainNumber.Length; i++)
                {
                    sbTrainNumber.Append(" @TrainNumber" + i.ToString() + ",");
                }

                // Removes the trailing comma from the placeholder list before it goes inside IN
                // (...).
                string sTrainNumberParams = sbTrainNumber.ToString().Substring(0, sbTrainNumber.Length - 1);

                sbSql.Remove(0, sbSql.Length);
                sbSql.Append(" SELECT ");
                sbSql.Append(" train.TrainNumber, train.TypeName, train.TrainType, train.TimeTableType,  ");
                sbSql.Append(" train.StationValue,  ");
                sbSql.Append(" train.CreateDateTime,  ");
                sbSql.Append(" train.StartStationName, ");
                sbSql.Append(" train.StartStationCode,  ");
                sbSql.Append(" train.EndStationName,  ");
                sbSql.Append(" train.EndStationCode, ");
                sbSql.Append(" IFNULL(noteTB.Memo,'每日行駛') as Memo, ");
                // Trains with no note row are treated as running daily: RunDay defaults to seven
                // '1' characters with Monday first.
                sbSql.Append(" IFNULL(noteTB.RunDay,'1111111') as RunDay ");
                sbSql.Append(" FROM tb_prdtwtraindb2 train ");
                sbSql.Append(" left join tb_prdtwnotedb2 noteTB on  noteTB.TrainNumber = train.TrainNumber ");
                sbSql.Append(" where ");
                // Keeps a train only when the RunDay character for the requested weekday is '1'.
                // sDay is a single digit, so it can be spliced into the SQL as a literal.
                sbSql.Append(" substr(IFNULL(noteTB.RunDay,'1111111')," + sDay + ",1) = '1' ");
                sbSql.Append(" and train.TrainNumber in (" + sTrainNumberParams + ")  ");
                //過濾車種
                sbSql.Append(" and train.TypeName in (" + this.getTrainTypeValue(trainType) + ") ");


                ido_Command = new SQLiteCommand();

                ido_Command.CommandText = sbSql.ToString();
                ido_Command.CommandType = CommandType.Text;
                ido_Command.Connection = (SQLiteConnection)this.conn;
                // Binds each train number to the placeholder with the same index, matching the
                // order in which the placeholders were built.
                for (int i = 0; i < arrTrainNumber.Length; i++)
                {
                    this.AddParameter(ido_Command, "@TrainNumber" + i.ToString(), arrTrainNumber[i]);
                }

                ido_DataReader = ido_Command.ExecuteReader();

                string sTypeName = string.Empty, sTrainType = string.Empty, sTimeTableType = string.Empty,
                        sStationValue = string.Empty, sTrainCreateDateTime = string.Empty, sTrainStartStationName = string.Empty,
                        sTrainStartStationCode = string.Empty, sTrainEndStationName = string.Empty, sTrainEndStationCode = string.Empty,
                        sMemo = string.Empty, sRunDay = string.Empty;

                while (ido_DataReader.Read())
                {
                    sStationValue = ido_DataReader["StationValue"].ToString();
                    string[] arrStationValue = sStationValue.Split(',');
                    // TrainStationName is keyed by code, so a beginStation or endStation missing
                    // from that map gives a null entry, and the ToString call throws.
                    string[] arrBeginStop = getStationTimeValue(this.TrainStationName[beginStation].ToString(), arrStationValue);
                    string[] arrEndStop = getStationTimeValue(this.TrainStationName[endStation].ToString(), arrStationValue);

                    // A null result means this train's stop list does not contain the station, so
                    // the train is skipped.
                    if (arrBeginStop != null && arrEndStop != null)
                    {
                        // Takes the departure time at the start station (third field of its
                        // triple) and the arrival time at the destination (second field).
                        string sStartTime = arrBeginStop[2].ToString();
                        string sEndTime = arrEndStop[1].ToString();

                        // "-" marks a stop with no time for that field, so such trains are
                        // excluded.
                        if (sStartTime != "-" && sEndTime != "-")
                        {
                            // The search window and the train's times are all anchored to
                            // trainDate, so they can be compared as DateTimes.
                            DateTime bStartTime = Convert.ToDateTime(trainDate.ToString("yyyy/MM/dd") + " " + strainTime);
                            DateTime bEndTime = Convert.ToDateTime(trainDate.ToString("yyyy/MM/dd") + " " + etrainTime);
                            DateTime iBegintime = Convert.ToDateTime(trainDate.ToString("yyyy/MM/dd") + " " + sStartTime);
                            DateTime iEndtime = Convert.ToDateTime(trainDate.ToString("yyyy/MM/dd") + " " + sEndTime);

                            // Handles an arrival after midnight. If the search window does not
                            // start in hour 00 and the arrival is in hour 00, the arrival moves to
                            // the next day: departing 23:40 and arriving 00:20 becomes a 40-minute
                            // trip instead of a negative one.
                            if (strainTime.Substring(0, 2) != "00" && sEndTime.Substring(0, 2) == "00")
                            {
                                iEndtime = iEndtime.AddDays(1);
                            }

                            // Requiring departure before arrival drops trains that reach the
                            // destination before the start station. The upper bound has five
                            // minutes of slack: with a window of 08:00 to 09:00, a 09:04 departure
                            // is kept and a 09:06 departure is dropped.
                            if (iBegintime < iEndtime && iBegintime >= bStartTime && iBegintime <= bEndTime.AddMinutes(5))
                            {
                                TimeSpan ts = iEndtime.Subtract(iBegintime);

                                objATrain = new Train();
                                objATrain.EndStation = ido_DataReader["EndStationName"].ToString();
                                objATrain.EndTime = sEndTime;
                                objATrain.Memo = ido_DataReader["Memo"].ToString();
                                objATrain.Number = ido_DataReader["TrainNumber"].ToString();
                                objATrain.StartStation = ido_DataReader["StartStationName"].ToString();
                                objATrain.StartTime = sStartTime;
                                // The trip length as text: a span of 01:25:00 becomes "1時25分".
                                objATrain.TrainTime = this.ConvertToCHTimeSpanString(ts.ToString());
                                objATrain.Type = ido_DataReader["TrainType"].ToString();

                                if (objATrain.Type == "")//20090915
                                { objATrain.Type = "-"; }

                                objATrain.TypeName = ido_DataReader["TypeName"].ToString();
                                objATrain.SEStation = objATrain.StartStation + "至" + objATrain.EndStation;
                                // Marks the result as coming from the offline database; offline
                                // rows carry no external link and an empty icon list.
                                objATrain.QueryDataType = Train.DataType.Offline;
                                objATrain.ParmURL = string.Empty;
                                objATrain.IconList = new List<TrainIconType>();

                                lstATrain.Add(objATrain);
                            }
                        }
                    }

                }
                ido_DataReader.Close();


                return lstATrain;
            }
            catch (Exception err)
            {

                throw err;
            }
            finally
            {
                // Closes the reader if an exception left it open, and disposes the last command.
                // Earlier commands in this method were replaced without being disposed here.
                dsSource.Dispose();
                dsSource = null;

                if (ido_DataReader != null && !ido_DataReader.IsClosed)
                {
                    ido_DataReader.Close();
                }

                if (ido_Command != null)
                {
                    ido_Command.Dispose();
                    ido_Command = null;
                }
            }

        }


        /// <summary>
        /// 給予站名及時間表回傳允許上車的時間
        /// </summary>
        /// <param name="timeTableSource"></param>
        /// <returns></returns>
        private string[] getStationTimeValue(string stationName, string[] timeTableSource)
        {
            // Searches the flat station, arrival, departure list for an exact match of
            // stationName. On a match it returns that element and the next two as [name, arrival,
            // departure].
            string[] sResult = new string[3];
            for (int i = 0; i < timeTableSource.Length; i++)
            {
                //逐一檢查站名是否正確
                string sSource = timeTableSource[i].ToString();
                if (stationName == sSource)
                {
                    sResult[0] = timeTableSource[i].ToString();
                    sResult[1] = timeTableSource[i + 1].ToString();
                    sResult[2] = timeTableSource[i + 2].ToString();
                    return sResult;
                }

            }

            // Null tells getTWTimeTable that the train does not stop at this station.
            return null;
        }


        /// <summary>
        /// 獲取站台代碼清單
        /// </summary>
        private void initStationInfo()
        {
            // Fills _hsStationCode with a map from StationName to StationValue (code). The import
            // methods use it to attach codes to station names.
            IDbCommand ido_Command = null;
            IDataReader ido_DataReader = null;
            StringBuilder sbSql = new StringBuilder();
            Hashtable htSource = new Hashtable();
            try
            {
                // Like initStationInfoName, this requires a connection the caller has already
                // opened.
                if (this.conn.State != ConnectionState.Open)
                { throw new Exception("未建立連線"); }

                sbSql.Remove(0, sbSql.Length);
                sbSql.Append(" SELECT distinct StationName,StationValue FROM tb_twstationgroup   ");

                ido_Command = new SQLiteCommand();
                ido_Command.CommandText = sbSql.ToString();
                ido_Command.CommandType = CommandType.Text;
                ido_Command.Connection = (SQLiteConnection)this.conn;

                ido_DataReader = ido_Command.ExecuteReader();


                while (ido_DataReader.Read())
                {
                    // A station name that appears with two different codes makes Add throw, which
                    // aborts the whole load.
                    htSource.Add(ido_DataReader["StationName"].ToString(), ido_DataReader["StationValue"].ToString());
                }
                ido_DataReader.Close();

                _hsStationCode = htSource;


            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// 新增台鐵便利箋到離線資料庫中
        /// </summary>
        /// <param name="sBatchNumber"></param>
        /// <param name="listSource"></param>
        public void InsertTrainNoteDB2(string sBatchNumber, IList<string> listSource)
        {
            // Empties the note temp table, then inserts one row per "train;memo;runday" string,
            // each tagged with sBatchNumber.
            IDbCommand idoSource = null;
            StringBuilder sbSql = new StringBuilder();
            try
            {
                // The "s" format is a sortable ISO 8601 timestamp. It is computed once, so every
                // row from one call gets the same CreateDateTime.
                string sCurrTime = DateTime.Now.ToString("s");//yyyy-MM-ddTHH:mm:ss

                sbSql.Remove(0, sbSql.Length);

                sbSql.Remove(0, sbSql.Length);
                // Deletes every row in the temp table, not only this batch's rows, so only the
                // rows from the latest call remain.
                sbSql.Append(" DELETE FROM tb_twnotedb2temp   ");

                idoSource = new SQLiteCommand();
                idoSource.CommandText = sbSql.ToString();
                idoSource.CommandType = CommandType.Text;
                idoSource.Connection = (SQLiteConnection)this.conn;

                idoSource.ExecuteNonQuery();
               
                sbSql.Remove(0, sbSql.Length);

                // One command object is reused for every row; its text is rebuilt and its
                // parameters are cleared for each item.
                idoSource = new SQLiteCommand();
                idoSource.CommandType = CommandType.Text;
                idoSource.Connection = (SQLiteConnection)this.conn;
                try
                {
                    sbSql.Remove(0, sbSql.Length);
                    foreach (string item in listSource)
                    {
                        // An item with fewer than three ';'-separated parts throws
                        // IndexOutOfRangeException. Items already inserted in this call stay in
                        // the temp table.
                        string[] result = item.Split(';');//車次;便利箋備註內容;有效星期(ex:20080801)
                        sbSql.Remove(0, sbSql.Length);
                        sbSql.Append(" INSERT INTO tb_twnotedb2temp   ");
                        sbSql.Append("  ( ");
                        sbSql.Append("  BatchNumber, TrainNumber, Memo, RunDay, CreateDateTime ");
                        sbSql.Append("  ) ");
                        sbSql.Append("  VALUES ");
                        sbSql.Append("  ( ");
                        sbSql.Append("  @BatchNumber ");
                        sbSql.Append("  ,@TrainNumber ");
                        sbSql.Append("  ,@Memo ");
                        sbSql.Append("  ,@RunDay ");
                        sbSql.Append("  ,@CreateDateTime ");
                        sbSql.Append("  ) ;");
                        idoSource.CommandText = sbSql.ToString();
                        idoSource.Parameters.Clear();
                        this.AddParameter(idoSource, "@BatchNumber", sBatchNumber);
                        this.AddParameter(idoSource, "@TrainNumber", result[0]);
                        this.AddParameter(idoSource, "@Memo", result[1]);
                        this.AddParameter(idoSource, "@RunDay", result[2]);
                        this.AddParameter(idoSource, "@CreateDateTime", sCurrTime);
                        idoSource.ExecuteNonQuery();
                    }
                }
                catch (Exception err)
                {
                    throw err;
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// 新增台鐵資料到離線資料庫中
        /// </summary>
        /// <param name="sBatchNumber"></param>
        /// <param name="listSource"></param>
        public void InsertTrainDB2(string sBatchNumber, IList<TrainOffline> listSource)
        {
            // Empties the train temp table, then inserts each TrainOffline with its start and end
            // station codes resolved from the station-name map.
            IDbCommand idoSource = null;
            StringBuilder sbSql = new StringBuilder();
            try
            {
                string sCurrTime = DateTime.Now.ToString("s");//yyyy-MM-ddTHH:mm:ss

                sbSql.Remove(0, sbSql.Length);

                sbSql.Remove(0, sbSql.Length);
                sbSql.Append(" DELETE FROM tb_twtraindb2temp   ");

                idoSource = new SQLiteCommand();
                idoSource.CommandText = sbSql.ToString();
                idoSource.CommandType = CommandType.Text;
                idoSource.Connection = (SQLiteConnection)this.conn;

                idoSource.ExecuteNonQuery();
               
                sbSql.Remove(0, sbSql.Length);

                idoSource = new SQLiteCommand();
                idoSource.CommandType = CommandType.Text;
                idoSource.Connection = (SQLiteConnection)this.conn;
                try
                {
                    sbSql.Remove(0, sbSql.Length);
                    foreach (TrainOffline item in listSource)
                    {
                        // Reading TrainStationCode may load the map here, which requires an open
                        // connection. A name that is not in the map resolves to an empty code.
                        string sStartStationCode = Convert.ToString(this.TrainStationCode[item.StartStationName]);
                        string sEndStationCode = Convert.ToString(this.TrainStationCode[item.EndStationName]);

                        if (sStartStationCode == null)
                        {
                            sStartStationCode = string.Empty;
                        }

                        if (sEndStationCode == null)
                        {
                            sEndStationCode = string.Empty;
                        }

                        sbSql.Remove(0, sbSql.Length);
                        sbSql.Append(" INSERT INTO tb_twtraindb2temp   ");
                        sbSql.Append("  ( ");
                        sbSql.Append("  BatchNumber, TrainNumber, TypeName, TrainType, TimeTableType, StationValue, CreateDateTime ");
                        sbSql.Append("  , StartStationName, StartStationCode, EndStationName, EndStationCode ");
                        sbSql.Append("  ) ");
                        sbSql.Append("  VALUES ");
                        sbSql.Append("  ( ");
                        sbSql.Append("  @BatchNumber ");
                        sbSql.Append("  ,@TrainNumber ");
                        sbSql.Append("  ,@TypeName ");
                        sbSql.Append("  ,@TrainType ");
                        sbSql.Append("  ,@TimeTableType ");
                        sbSql.Append("  ,@StationValue ");
                        sbSql.Append("  ,@CreateDateTime ");
                        sbSql.Append("  ,@StartStationName ");
                        sbSql.Append("  ,@StartStationCode ");
                        sbSql.Append("  ,@EndStationName ");
                        sbSql.Append("  ,@EndStationCode ");
                        sbSql.Append("  ) ;");
                        idoSource.CommandText = sbSql.ToString();
                        idoSource.Parameters.Clear();
                        this.AddParameter(idoSource, "@BatchNumber", sBatchNumber);
                        this.AddParameter(idoSource, "@TrainNumber", Convert.ToString(item.TrainNumber));
                        this.AddParameter(idoSource, "@TypeName", Convert.ToString(item.TypeName));
                        this.AddParameter(idoSource, "@TrainType", Convert.ToString(item.TrainType));
                        this.AddParameter(idoSource, "@TimeTableType", Convert.ToString(item.TimeTableType));
                        // StationList is stored in the StationValue column. This is the
                        // comma-separated station, arrival, departure list that getTWTimeTable and
                        // getTWTrainNoTimetable split later.
                        this.AddParameter(idoSource, "@StationValue", Convert.ToString(item.StationList));
                        this.AddParameter(idoSource, "@CreateDateTime", sCurrTime);
                        this.AddParameter(idoSource, "@StartStationName", Convert.ToString(item.StartStationName));
                        this.AddParameter(idoSource, "@StartStationCode", sStartStationCode);
                        this.AddParameter(idoSource, "@EndStationName", Convert.ToString(item.EndStationName));
                        this.AddParameter(idoSource, "@EndStationCode", sEndStationCode);
                        idoSource.ExecuteNonQuery();
                    }
                }
                catch (Exception err)
                {
                    throw err;
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// 新增台鐵站點資料到離線資料庫中
        /// </summary>
        /// <param name="sBatchNumber"></param>
        /// <param name="listSource"></param>
        public void InsertStationDB2(string sBatchNumber, IList<StationOffline> listSource)
        {
            // Empties the station temp table, then inserts one row per StationOffline, resolving
            // each station name to its code first.
            IDbCommand idoSource = null;
            StringBuilder sbSql = new StringBuilder();
            try
            {
                string sCurrTime = DateTime.Now.ToString("s");//yyyy-MM-ddTHH:mm:ss

                sbSql.Remove(0, sbSql.Length);

                sbSql.Remove(0, sbSql.Length);
                sbSql.Append(" DELETE FROM tb_TWStationDB2temp   ");

                idoSource = new SQLiteCommand();
                idoSource.CommandText = sbSql.ToString();
                idoSource.CommandType = CommandType.Text;
                idoSource.Connection = (SQLiteConnection)this.conn;

                idoSource.ExecuteNonQuery();
                
                sbSql.Remove(0, sbSql.Length);

                idoSource = new SQLiteCommand();
                idoSource.CommandType = CommandType.Text;
                idoSource.Connection = (SQLiteConnection)this.conn;
                try
                {
                    sbSql.Remove(0, sbSql.Length);
                    foreach (StationOffline item in listSource)
                    {

                        // The Hashtable returns null for an unknown name, and the cast to string
                        // lets that null through.
                        string sStationCode = (string)this.TrainStationCode[item.StationName];
                        if (sStationCode != null)
                        {
                            // Writes the looked-up code back into the caller's item. When the name
                            // is unknown, the item keeps whatever StationCode it already had.
                            item.StationCode = sStationCode;
                        }

                        sbSql.Remove(0, sbSql.Length);
                        sbSql.Append(" INSERT INTO tb_TWStationDB2temp   ");
                        sbSql.Append("  ( ");
                        sbSql.Append("   BatchNumber, StationName, TrainNumber, StationCode, CreateDateTime ");
                        sbSql.Append("  ) ");
                        sbSql.Append("  VALUES ");
                        sbSql.Append("  ( ");
                        sbSql.Append("  @BatchNumber ");
                        sbSql.Append("  ,@StationName ");
                        sbSql.Append("  ,@TrainNumber ");
                        sbSql.Append("  ,@StationCode ");
                        sbSql.Append("  ,@CreateDateTime ");
                        sbSql.Append("  ) ;");
                        idoSource.CommandText = sbSql.ToString();
                        idoSource.Parameters.Clear();
                        this.AddParameter(idoSource, "@BatchNumber", sBatchNumber);
                        this.AddParameter(idoSource, "@StationName", Convert.ToString(item.StationName));
                        this.AddParameter(idoSource, "@TrainNumber", Convert.ToString(item.TrainNumber));
                        // Convert.ToString turns a null StationCode into an empty string before
                        // binding.
                        this.AddParameter(idoSource, "@StationCode", Convert.ToString(item.StationCode));
                        this.AddParameter(idoSource, "@CreateDateTime", sCurrTime);
                        idoSource.ExecuteNonQuery();
                    }
                }
                catch (Exception err)
                {
                    throw err;
                }
            }
            catch (Exception err)
            {
                throw err;
            }
        }
    }
}
