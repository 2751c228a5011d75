/*
 * Keeps a local SQLite cache of railway data fetched from an .asmx web service: fares between two
 * stations, per-train stop lists, route timetables with their icons, area station groups and a
 * short list of recently used stations. The *WebCall methods get a byte array from the shared
 * service proxy, decode it into an XML string and map each "Cotent" element to value objects. The
 * matching insert* methods store those lists under a time-based batch key, skip the write when the
 * current batch already holds rows, and then delete every row from older batches. The query*ByDB
 * methods read only the current batch, so a cached list stops matching when the month or hour
 * changes. All database methods share one lazily created connection, which each method opens on
 * demand and leaves open until CloseConn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.Web.Services;
using TravelLiteLib;
using TravelLiteLib.WFTravel;
using MobileUtility;

namespace TravelLiteLib.DAO
{
    public class TravelDAO
    {
        /// <summary>
        /// One proxy shared by every TravelDAO instance, because the field is static; it stays null
        /// until the TWRailwayService property first runs.
        /// </summary>
        private static TWRailwayService _wsService;
        /// <summary>
        /// Backing field for the conn property. Once opened by any data method it stays open across
        /// calls, and later calls reuse it until CloseConn closes it.
        /// </summary>
        private System.Data.IDbConnection sqlConn;

        /// <summary>
        /// Builds the proxy on first access and then returns that same object. Its Url is
        /// Config.WSURL with the .asmx path appended and no separator added, so the configured base
        /// is expected to end with '/' for the path to join correctly.
        /// </summary>
        static TWRailwayService TWRailwayService
        {
            get
            {
                if (_wsService == null)
                {
                    _wsService = new TWRailwayService();
                    _wsService.Url = Config.WSURL + "PostManWSResource/TWRailwayService.asmx";
                }
                return _wsService;
            }

        }

        /// <summary>
        /// Closes the connection only when it is Open, and runs the forced collection only in that
        /// case. On a closed connection it does nothing; on one never used, the conn getter only
        /// creates the object. The connection object is kept, so the next data method can reopen
        /// it.
        /// </summary>
        public void CloseConn()
        {
            if (this.conn != null)
            {
                if (this.conn.State == ConnectionState.Open)
                {
                    this.conn.Close();
                    // The collection runs only after an actual close, never on a no-op call.
                    webServiceCallGC();
                }
            }
        }

        /// <summary>
        /// Creates the SQLiteConnection from Config.SqlitConn on first access and returns the same
        /// object afterwards. It does not open it; every data method checks State and opens it
        /// itself.
        /// </summary>
        public System.Data.IDbConnection conn
        {
            get
            {
                if (this.sqlConn == null)
                {
                    this.sqlConn = new System.Data.SQLite.SQLiteConnection(Config.SqlitConn);
                }
                return this.sqlConn;
            }
        }

        /// <summary>
        /// Forces a full garbage collection and blocks until pending finalizers have run. Besides
        /// CloseConn, it runs in the finally block of each of the four methods that parse XML from
        /// the service, so each such call pays this cost whether it succeeded or threw.
        /// </summary>
        void webServiceCallGC()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        string addParameter(System.Data.IDbCommand cmd, object value)
        {
            System.Data.IDbDataParameter parm = cmd.CreateParameter();
            parm.ParameterName = "@p" + cmd.Parameters.Count;
            // A null value becomes an empty string. Nothing passed through this helper is written
            // as SQL NULL, and a null search value matches only rows that hold an empty string.
            parm.Value = value ?? string.Empty;
            cmd.Parameters.Add(parm);
            return parm.ParameterName;
        }

        /// <summary>
        /// Sends this device's query statistics to the service's CreatePhoneLog. Every exception is
        /// caught and discarded, including a failure to reach the service, so the caller never
        /// learns whether the log was sent.
        /// </summary>
        public void CreatePhoneQueryStateWebCall(string sGUID,
                                                     DateTime startDateTime,
                                                     DateTime endDateTime,
                                                     int qryTableTimeCount,
                                                     int qryTickCount)
        {
            try
            {
                TWRailwayService.CreatePhoneLog(sGUID, startDateTime, endDateTime, qryTableTimeCount, qryTickCount);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        ///  回傳手機唯一辨識碼
        /// </summary>
        /// <returns></returns>
        public string getPhoneGUID()
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;
            object storedGUID;
            string sGUID, dtNow, ret;

            try
            {
                // Opens on demand. The connection is left open when the method returns and is
                // reused by later calls.
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                cmdText.Remove(0, cmdText.Length);
                cmdText.Append(" Select ");
                cmdText.Append(" GUID ");
                cmdText.Append("  from tb_System ");

                cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();

                // ExecuteScalar returns the first column of the first row, or null when tb_System
                // has no rows. Only that empty case creates a new identifier, so the first call on
                // a fresh database writes the row and later calls read it back.
                storedGUID = cmd.ExecuteScalar();
                if (storedGUID == null)
                {
                    // The identifier joins PubMarket, SoftVer and a new GUID with hyphens.
                    // Example: market M and version V give "M-V-" followed by the 36-character
                    // GUID text.
                    sGUID = Config.PubMarket + "-" + Config.SoftVer + "-" + Guid.NewGuid().ToString();
                    // The "s" format gives the sortable pattern yyyy-MM-ddTHH:mm:ss. Every
                    // CreateDateTime value written by this class uses the same pattern.
                    dtNow = (System.DateTime.Now).ToString("s");

                    cmdText.Remove(0, cmdText.Length);
                    cmdText.Append(" Insert into tb_System (GUID,CreateDateTime) ");
                    cmdText.Append(" Values ");
                    cmdText.Append(" ('" + sGUID + "','" + dtNow + "') ");

                    cmd = new System.Data.SQLite.SQLiteCommand();
                    cmd.Connection = this.conn;
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = cmdText.ToString();
                    cmd.ExecuteNonQuery();

                    ret = sGUID;
                }
                else
                {
                    // A stored identifier is returned as text. Every web call in this class sends
                    // this value, so each of them also touches the database.
                    ret = storedGUID.ToString();
                }

                return ret;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                cmdText = null;
            }
        }

        /// <summary>
        /// Reads the cached fares for one origin, destination and query date from the current
        /// month's batch. Columns 1 to 6 are mapped and the OldData column feeds OldDate, while ID
        /// and CreateDateTime are selected but not used. An empty list means nothing was cached
        /// this month for that key, not that no fares exist.
        /// </summary>
        public IList<ValueObject.TrainPriceExcel> queryTWRailwayTrainTicketFeeByDB(string startStationName, string endStationName, string dtDate)
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;
            System.Data.IDataReader reader = null;
            IList<ValueObject.TrainPriceExcel> items = new List<ValueObject.TrainPriceExcel>();
            ValueObject.TrainPriceExcel item = null;

            // Monthly batch key in yyyyMM form. insertTWRailwayTrainTicketFee writes the same
            // format, so rows written in an earlier month no longer match once the month changes.
            string thisBatchNumber = (System.DateTime.Now).ToString("yyyyMM");

            try
            {
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                cmd = new System.Data.SQLite.SQLiteCommand();
                cmdText.Remove(0, cmdText.Length);
                cmdText.Append(" Select ");
                cmdText.Append(" ID,TickeType,TrainType,OldPrice,NewPrice,OldData,NewDate,CreateDateTime ");
                cmdText.Append("  from tb_TWTrainTickFee ");
                cmdText.Append(" Where BatchNumber = '" + thisBatchNumber + "' ");
                // Parameters are added before the command has a connection, because addParameter
                // needs only the command. The three calls produce @p0, @p1 and @p2 in the same
                // order as their placeholders.
                cmdText.Append(" and StartStation = " + addParameter(cmd, startStationName) + " ");
                cmdText.Append(" and EndStation = " + addParameter(cmd, endStationName) + " ");
                cmdText.Append(" and QryDate = " + addParameter(cmd, dtDate) + "; ");

                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                reader = cmd.ExecuteReader();

                // Each row becomes one TrainPriceExcel. The query has no ORDER BY, so the list
                // follows whatever order SQLite returns.
                while (reader.Read())
                {
                    item = new ValueObject.TrainPriceExcel();
                    item.TicketType = reader.GetString(1);
                    item.TrainType = reader.GetString(2);
                    item.OldPrice = reader.GetString(3);
                    item.NewPrice = reader.GetString(4);
                    item.OldDate = reader.GetString(5);
                    item.NewDate = reader.GetString(6);

                    items.Add(item);
                }
                // The reader is closed here on success. The finally block closes it only if it is
                // still open, which happens when an exception interrupts reading.
                reader.Close();

                return items;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                    {
                        reader.Close();
                        reader.Dispose();
                        reader = null;
                    }
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                item = null;
                cmdText = null;
            }
        }

        /// <summary>
        /// Counts cached fare rows for the key in the current month's batch. Any exception returns
        /// 1, including a count above 32767 that Convert.ToInt16 cannot hold.
        /// insertTWRailwayTrainTicketFee reads that 1 as "already cached" and writes nothing.
        /// </summary>
        public int queryTWRailwayTrainTicketFeeCount(string startStationName, string endStationName, string dtDate)
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;
            string thisBatchNumber = (System.DateTime.Now).ToString("yyyyMM");
            int amount;
            try
            {
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                cmd = new System.Data.SQLite.SQLiteCommand();
                cmdText.Remove(0, cmdText.Length);
                cmdText.Append(" Select Count(*) from tb_TWTrainTickFee ");
                cmdText.Append(" Where BatchNumber = '" + thisBatchNumber + "' ");
                cmdText.Append(" and StartStation = " + addParameter(cmd, startStationName) + " ");
                cmdText.Append(" and EndStation = " + addParameter(cmd, endStationName) + " ");
                cmdText.Append(" and QryDate = " + addParameter(cmd, dtDate) + " ");

                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                amount = Convert.ToInt16(cmd.ExecuteScalar());

                return amount;
            }
            catch (Exception)
            {
                return 1;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                cmdText = null;
            }
        }

        /// <summary>
        /// Caches one fare list under the current month's batch, at most once per key per month. If
        /// the count is above zero, or the count query failed and returned 1, the method returns
        /// without touching the table. Otherwise all rows are inserted in one multi-statement
        /// command, and then every row from any other month is deleted, so the table holds only the
        /// current month.
        /// </summary>
        public void insertTWRailwayTrainTicketFee(string startStationName, string endStationName, string dtDate, IList<ValueObject.TrainPriceExcel> listSource)
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;
            string thisBatchNumber;

            thisBatchNumber = (System.DateTime.Now).ToString("yyyyMM");

            try
            {
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                // This check runs on the connection opened just above. Its own command is separate
                // from the one built below.
                int qryAmount = queryTWRailwayTrainTicketFeeCount(startStationName, endStationName, dtDate);

                if (qryAmount > 0)
                {
                    return;
                }

                // One timestamp is taken for the whole batch, so all rows written together share
                // the same CreateDateTime.
                string dtNow = (System.DateTime.Now).ToString("s");

                // A single command holds every INSERT statement. Each row adds nine parameters, so
                // row n (counting from 0) uses @p(9n) to @p(9n+8); for example, the third row uses
                // @p18 to @p26.
                cmd = new System.Data.SQLite.SQLiteCommand();
                cmdText.Remove(0, cmdText.Length);
                foreach (ValueObject.TrainPriceExcel item in listSource)
                {
                    cmdText.Append(" INSERT INTO tb_TWTrainTickFee ");
                    cmdText.Append(" (BatchNumber,StartStation,EndStation,QryDate,TickeType,TrainType,OldPrice,NewPrice,OldData,NewDate,CreateDateTime) ");
                    cmdText.Append(" VALUES ( ");
                    // The batch key is embedded as a literal and holds only the digits produced by
                    // the yyyyMM format. Values supplied by the caller go through parameters
                    // instead.
                    cmdText.Append(" '" + thisBatchNumber + "' ");
                    cmdText.Append(" ," + addParameter(cmd, startStationName) + " ");
                    cmdText.Append(" ," + addParameter(cmd, endStationName) + " ");
                    cmdText.Append(" ," + addParameter(cmd, dtDate) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.TicketType) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.TrainType) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.OldPrice) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.NewPrice) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.OldDate) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.NewDate) + " ");
                    cmdText.Append(" ,'" + dtNow + "' ");
                    cmdText.Append(" ); ");
                }
                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                // The semicolon-separated INSERT statements run in sequence within this one
                // ExecuteNonQuery call.
                cmd.ExecuteNonQuery();

                cmdText.Remove(0, cmdText.Length);
                // This delete runs after the insert, so the fresh rows survive. Filtering on
                // BatchNumber <> current removes previous months' rows for every station pair, not
                // only the pair just written.
                cmdText.Append(" Delete from  tb_TWTrainTickFee Where BatchNumber <> '" + thisBatchNumber + "'; ");
                // A new command with no parameters is used, because the delete text needs none.
                cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                cmdText = null;
            }
        }

        /// <summary>
        /// Fetches fares for a station pair and date from the service, then turns the reply into a
        /// list of TrainPriceExcel. The reply is a byte array that
        /// ObjectBinaryFormate.ChangeBytesToObject decodes into an XML string. All six fields are
        /// read through getXMLNodeValue, so an empty element yields an empty string, but a missing
        /// element throws. The element names OldData and TickeType must match the service's XML
        /// exactly.
        /// </summary>
        public IList<ValueObject.TrainPriceExcel> queryTWRailwayTrainTicketFeeWebCall(string startStationName, string endStationName, string dtDate)
        {
            XmlDocument doc = null;
            XmlNodeList records = null;

            IList<ValueObject.TrainPriceExcel> items = null;

            ValueObject.TrainPriceExcel item = null;

            try
            {
                items = new List<ValueObject.TrainPriceExcel>();

                // getPhoneGUID runs first. It may open the database connection and, on a fresh
                // database, write the identifier row.
                byte[] beforedecode = TWRailwayService.GetTrainTicketFeeBinaryV2(getPhoneGUID(), startStationName, endStationName, dtDate);
                // The cast requires the decoded object to be a string; any other type throws
                // InvalidCastException, which is rethrown to the caller.
                string xmlstr = (string)ObjectBinaryFormate.ChangeBytesToObject(beforedecode);

                doc = new XmlDocument();
                doc.LoadXml(xmlstr);

                // SelectNodes with a bare name matches only direct children of the root element
                // that are named Cotent. With no matches the loop does not run and an empty list
                // is returned.
                records = doc.DocumentElement.SelectNodes("Cotent");

                for (int i = 0; i < records.Count; i++)
                {
                    item = new ValueObject.TrainPriceExcel();
                    item.NewDate = getXMLNodeValue(records[i]["NewDate"]);
                    item.NewPrice = getXMLNodeValue(records[i]["NewPrice"]);
                    item.OldDate = getXMLNodeValue(records[i]["OldData"]);
                    item.OldPrice = getXMLNodeValue(records[i]["OldPrice"]);
                    item.TicketType = getXMLNodeValue(records[i]["TickeType"]);
                    item.TrainType = getXMLNodeValue(records[i]["TrainType"]);

                    items.Add(item);
                }

                return items;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Nulling items here does not affect the caller, because the return value was
                // already evaluated before finally ran.
                doc = null;
                records = null;
                items = null;
                item = null;

                webServiceCallGC();
            }
        }

        /// <summary>
        /// Returns the most recent stations, newest ID first, up to Config.HistoryItemCount, and
        /// then deletes every other row, so this read also changes the table. Example: with a limit
        /// of 5 and IDs 1 to 8, it returns IDs 8, 7, 6, 5 and 4 and deletes 1, 2 and 3. A
        /// StationValue with no matching group row gets an empty name through the left join.
        /// </summary>
        public IList<ValueObject.StationItem> queryTWRailwayCommuseStation()
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;
            System.Data.IDataReader reader = null;

            IList<ValueObject.StationItem> items = new List<ValueObject.StationItem>();
            ValueObject.StationItem item = null;

            // This value is spliced into "limit 0,n", which skips zero rows and takes n.
            string pmaxCount = Config.HistoryItemCount.ToString();
            string p_InString = string.Empty;

            try
            {
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                cmdText.Remove(0, cmdText.Length);
                // distinct applies to the whole (ID, StationValue, StationName) triple. If the
                // group table lists one StationValue under several names, one history row can
                // appear more than once.
                cmdText.Append(" Select distinct tbCommuse.ID,tbCommuse.StationValue,tbGroup.StationName ");
                cmdText.Append(" FROM tb_TWCommuseStation tbCommuse  ");
                cmdText.Append(" left join tb_TWStationGroup tbGroup on tbCommuse.StationValue = tbGroup.StationValue ");
                cmdText.Append(" Order by tbCommuse.ID Desc  ");
                cmdText.Append(" limit 0," + pmaxCount + " ");

                cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    item = new ValueObject.StationItem();
                    item.Value = reader.GetString(1);
                    item.Name = reader.IsDBNull(2) ? string.Empty : reader.GetString(2);

                    items.Add(item);

                    // Collects the IDs to keep, for example " '8', '7'," after two rows; the
                    // trailing comma is removed below.
                    p_InString += " '" + reader.GetInt32(0) + "',";
                }
                reader.Close();

                // No delete runs when the read returned nothing, so a limit of zero leaves the
                // table untouched.
                if (items.Count != 0)
                {
                    // Drops the final comma, so " '8', '7'," becomes " '8', '7'".
                    p_InString = p_InString.Substring(0, p_InString.Length - 1);
                    cmdText.Remove(0, cmdText.Length);
                    cmdText.Append(" Delete from tb_TWCommuseStation  ");
                    cmdText.Append(" Where ID not in ( ");
                    cmdText.Append(" " + p_InString + " ");
                    cmdText.Append(" ); ");

                    cmd = new System.Data.SQLite.SQLiteCommand();
                    cmd.Connection = this.conn;
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = cmdText.ToString();
                    cmd.ExecuteNonQuery();
                }

                return items;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                    {
                        reader.Close();
                        reader.Dispose();
                        reader = null;
                    }
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                cmdText = null;
            }

        }

        public void insertTWRailwayCommuseStation(string startStationValue, string endStationValue)
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;

            try
            {
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                string dtNow = System.DateTime.Now.ToString("s");

                cmd = new System.Data.SQLite.SQLiteCommand();
                cmdText.Remove(0, cmdText.Length);
                cmdText.Append(" Delete from tb_TWCommuseStation ");
                cmdText.Append(" Where StationValue = " + addParameter(cmd, startStationValue) + " ;");

                cmdText.Append(" INSERT INTO tb_TWCommuseStation ");
                cmdText.Append(" (StationValue,CreateDateTime) ");
                cmdText.Append(" VALUES ( ");
                cmdText.Append(" " + addParameter(cmd, startStationValue) + " ");
                cmdText.Append(" ,'" + dtNow + "' ");
                cmdText.Append(" ); ");

                cmdText.Append(" Delete from tb_TWCommuseStation ");
                cmdText.Append(" Where StationValue = " + addParameter(cmd, endStationValue) + " ;");

                cmdText.Append(" INSERT INTO tb_TWCommuseStation ");
                cmdText.Append(" (StationValue,CreateDateTime) ");
                cmdText.Append(" VALUES ( ");
                cmdText.Append(" " + addParameter(cmd, endStationValue) + " ");
                cmdText.Append(" ,'" + dtNow + "' ");
                cmdText.Append(" ); ");

                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                cmdText = null;
            }
        }

        /// <summary>
        /// Counts cached stop rows for one train in the current hour's batch, matching both TrainNo
        /// and TrainParmURL. Unlike the fare and station-group counts, any exception here returns
        /// 0, so insertTWRailwayTrainNoTimeTable goes on to attempt the write.
        /// </summary>
        public int queryTWRailwayTrainNoTimeTableCount(string trainParmURL, string trainNo)
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;
            // Hourly key in yyyyMMddHH form. Every call within one clock hour gets the same value,
            // and the next hour gets a new one.
            string thisBatchNumber = (System.DateTime.Now).ToString("yyyyMMddHH");
            int amount;
            try
            {
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                cmd = new System.Data.SQLite.SQLiteCommand();
                cmdText.Remove(0, cmdText.Length);
                cmdText.Append(" Select Count(*) from tb_TWTrainNoTimeTable ");
                cmdText.Append(" Where BatchNumber = '" + thisBatchNumber + "' ");
                cmdText.Append(" and TrainNo = " + addParameter(cmd, trainNo) + " ");
                cmdText.Append(" and TrainParmURL = " + addParameter(cmd, trainParmURL) + " ");

                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                amount = Convert.ToInt16(cmd.ExecuteScalar());

                return amount;
            }
            catch (Exception)
            {
                return 0;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                cmdText = null;
            }
        }

        public void insertTWRailwayTrainNoTimeTable(IList<ValueObject.TrainNo> listSource, string trainParmURL, string trainNo)
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;
            string thisBatchNumber;
            // The clock is read once here, so the batch key stays fixed for the rest of the
            // method. The count call computes its own key from a separate clock read.
            DateTime dtBatch = System.DateTime.Now;

            thisBatchNumber = dtBatch.ToString("yyyyMMddHH");

            try
            {
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                string dtNow = System.DateTime.Now.ToString("s");

                if (queryTWRailwayTrainNoTimeTableCount(trainParmURL, trainNo) > 0)
                {
                    return;
                }

                cmd = new System.Data.SQLite.SQLiteCommand();
                cmdText.Remove(0, cmdText.Length);

                foreach (ValueObject.TrainNo item in listSource)
                {
                    cmdText.Append(" INSERT INTO tb_TWTrainNoTimeTable ");
                    cmdText.Append(" (BatchNumber,StationName,OnStationTime,StartTime,TrainNo,TrainParmURL,CreateDateTime) ");
                    cmdText.Append(" VALUES ( ");
                    cmdText.Append(" '" + thisBatchNumber + "' ");
                    cmdText.Append(" ," + addParameter(cmd, item.Station) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.OnStationTime) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.StartTime) + " ");
                    cmdText.Append(" ," + addParameter(cmd, trainNo) + " ");
                    cmdText.Append(" ," + addParameter(cmd, trainParmURL) + " ");
                    cmdText.Append(" ,'" + dtNow + "' ");
                    cmdText.Append(" ); ");
                }
                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                cmd.ExecuteNonQuery();

                cmdText.Remove(0, cmdText.Length);
                // Keeps only the current hour. Stop lists of every other train cached in earlier
                // hours are removed as well.
                cmdText.Append(" Delete from  tb_TWTrainNoTimeTable Where BatchNumber <> '" + thisBatchNumber + "'; ");
                cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                cmdText = null;
            }
        }

        /// <summary>
        /// Returns the current hour's cached stops for the given TrainParmURL. trainNo is not part
        /// of the filter, so rows are matched by URL alone. Only columns 2 to 4 are mapped, and
        /// with no ORDER BY the stops come back in whatever order SQLite returns.
        /// </summary>
        public IList<ValueObject.TrainNo> queryTWRailwayTrainNoTimeTableByDB(string trainParmURL, string trainNo)
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;
            System.Data.IDataReader reader = null;

            IList<ValueObject.TrainNo> items = new List<ValueObject.TrainNo>();

            ValueObject.TrainNo item = null;

            string thisBatchNumber = (System.DateTime.Now).ToString("yyyyMMddHH");

            try
            {
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                cmd = new System.Data.SQLite.SQLiteCommand();
                cmdText.Remove(0, cmdText.Length);
                cmdText.Append(" Select ");
                cmdText.Append(" ID,BatchNumber,StationName,OnStationTime,StartTime,TrainNo,TrainParmURL,CreateDateTime ");
                cmdText.Append("  from tb_TWTrainNoTimeTable ");
                cmdText.Append(" Where BatchNumber = '" + thisBatchNumber + "' ");
                cmdText.Append(" and TrainParmURL = " + addParameter(cmd, trainParmURL) + " ");

                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    item = new ValueObject.TrainNo();
                    item.Station = reader.GetString(2);
                    item.OnStationTime = reader.GetString(3);

                    item.StartTime = reader.GetString(4);

                    items.Add(item);
                }
                reader.Close();

                return items;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                    {
                        reader.Close();
                        reader.Dispose();
                        reader = null;
                    }
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                item = null;
                cmdText = null;
            }
        }

        /// <summary>
        /// Rebuilds area groups from the flat tb_TWStationGroup rows of the current month. A
        /// StationGroup is created the first time an AreaName appears, and each row's station is
        /// added to the most recently created group. The rows of one area are therefore expected to
        /// arrive together. Example: rows North/A, North/B, South/C give North with A and B, then
        /// South with C.
        /// </summary>
        public IList<ValueObject.StationGroup> queryStationGroupByDB()
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;
            System.Data.IDataReader reader = null;

            IList<ValueObject.StationGroup> items = new List<ValueObject.StationGroup>();

            ValueObject.StationGroup item = null;
            ValueObject.StationItem childItem = null;


            string thisBatchNumber = (System.DateTime.Now).ToString("yyyyMM");
            // Holds the area names that already have a group. ArrayList.Contains compares with
            // Equals, so area matching is case-sensitive.
            ArrayList list_AreaName = new ArrayList();

            string p_AreaName, p_Memo;

            try
            {
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                cmdText.Remove(0, cmdText.Length);
                cmdText.Append(" Select ");
                cmdText.Append(" BatchNumber,AreaName,Memo,StationName,StationValue,CreateDateTime ");
                cmdText.Append("  from tb_TWStationGroup ");
                cmdText.Append(" Where BatchNumber = '" + thisBatchNumber + "' ");

                cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    p_AreaName = reader.GetString(1);
                    // Memo is taken from the first row of each area; later rows of the same area
                    // do not change it.
                    p_Memo = reader.GetString(2);

                    if (!list_AreaName.Contains(p_AreaName))
                    {
                        item = new ValueObject.StationGroup();
                        item.AreaName = p_AreaName;
                        item.Memo = p_Memo;
                        item.StationList = new List<ValueObject.StationItem>();

                        list_AreaName.Add(p_AreaName);

                        items.Add(item);
                    }

                    childItem = new ValueObject.StationItem();
                    childItem.Name = reader.GetString(3);
                    childItem.Value = reader.GetString(4);

                    // item is set whenever a new area appears. The first row always creates a
                    // group, so item is never null here.
                    item.StationList.Add(childItem);
                }
                reader.Close();

                return items;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                    {
                        reader.Close();
                        reader.Dispose();
                        reader = null;
                    }
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                cmdText = null;
            }
        }

        /// <summary>
        /// Counts the current month's station-group rows across all areas. Any exception returns 1,
        /// so insertStationGroup treats the cache as present and writes nothing.
        /// </summary>
        public int queryStationGroupCount()
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;
            string thisBatchNumber = (System.DateTime.Now).ToString("yyyyMM");
            int amount;

            try
            {
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                cmdText.Remove(0, cmdText.Length);
                cmdText.Append(" Select Count(*) from tb_TWStationGroup ");
                cmdText.Append(" Where BatchNumber = '" + thisBatchNumber + "' ");

                cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                amount = Convert.ToInt16(cmd.ExecuteScalar());

                return amount;
            }
            catch (Exception)
            {
                return 1;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                cmdText = null;
            }
        }

        public void insertStationGroup(IList<ValueObject.StationGroup> oGroupList)
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;

            try
            {
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                string p_AreaName, p_Memo, dtNow, thisBatchNumber;
                p_AreaName = p_Memo = string.Empty;

                dtNow = (System.DateTime.Now).ToString("s");
                thisBatchNumber = (System.DateTime.Now).ToString("yyyyMM");
                // This check guards the whole write: one successful insert per month fills the
                // table, and later calls return here.
                if (queryStationGroupCount() > 0)
                {
                    return;
                }

                cmd = new System.Data.SQLite.SQLiteCommand();
                cmdText.Remove(0, cmdText.Length);


                // Rows are written area by area, which gives the consecutive-area order that
                // queryStationGroupByDB needs when rows are read back in insertion order.
                foreach (ValueObject.StationGroup item in oGroupList)
                {
                    p_AreaName = item.AreaName;
                    p_Memo = item.Memo;

                    // A group with an empty StationList writes no rows, so that area will not
                    // appear when the groups are read back from the database.
                    foreach (ValueObject.StationItem childItem in item.StationList)
                    {
                        cmdText.Append(" INSERT INTO tb_TWStationGroup ");
                        cmdText.Append(" (BatchNumber,AreaName,Memo,StationName,StationValue,CreateDateTime) ");
                        cmdText.Append(" VALUES ( ");
                        cmdText.Append(" '" + thisBatchNumber + "' ");
                        cmdText.Append(" ," + addParameter(cmd, p_AreaName) + " ");
                        cmdText.Append(" ," + addParameter(cmd, p_Memo) + " ");
                        cmdText.Append(" ," + addParameter(cmd, childItem.Name) + " ");
                        cmdText.Append(" ," + addParameter(cmd, childItem.Value) + " ");
                        cmdText.Append(" ,'" + dtNow + "' ");
                        cmdText.Append(" ); ");
                    }
                }
                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                cmd.ExecuteNonQuery();

                cmdText.Remove(0, cmdText.Length);
                // Runs after the insert, so the current month's rows stay and rows of earlier
                // months are removed.
                cmdText.Append(" Delete from  tb_TWStationGroup Where BatchNumber <> '" + thisBatchNumber + "'; ");
                cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                cmdText = null;
            }
        }

        /// <summary>
        /// Fetches the stop list for one train from the service using sURL and maps each "Cotent"
        /// element to a TrainNo. OnStationTime, StartTime and Station are read directly through
        /// FirstChild.Value, so each must be present and non-empty. An empty or missing element
        /// throws NullReferenceException, which is rethrown.
        /// </summary>
        public IList<ValueObject.TrainNo> queryTrainNoTimeTableWebCall(string sURL)
        {
            XmlDocument doc = null;
            XmlNodeList records = null;

            IList<ValueObject.TrainNo> items = null;

            ValueObject.TrainNo item = null;

            try
            {
                items = new List<ValueObject.TrainNo>();

                byte[] beforedecode = TWRailwayService.GetTrainNoTimeTableBinaryV2(getPhoneGUID(), sURL);
                string xmlstr = (string)ObjectBinaryFormate.ChangeBytesToObject(beforedecode);

                doc = new XmlDocument();
                doc.LoadXml(xmlstr);

                records = doc.DocumentElement.SelectNodes("Cotent");

                for (int i = 0; i < records.Count; i++)
                {
                    item = new ValueObject.TrainNo();
                    item.OnStationTime = records[i]["OnStationTime"].FirstChild.Value;
                    item.StartTime = records[i]["StartTime"].FirstChild.Value;
                    item.Station = records[i]["Station"].FirstChild.Value;

                    items.Add(item);
                }

                return items;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                doc = null;
                records = null;
                items = null;
                item = null;
                webServiceCallGC();
            }
        }

        /// <summary>
        /// Returns the text of an element's first child, or an empty string when the element has no
        /// children. Example: &lt;Memo/&gt; gives "" and &lt;Memo&gt;x&lt;/Memo&gt; gives "x". The
        /// element itself must exist; indexing a missing name yields null, and dereferencing it
        /// here throws.
        /// </summary>
        string getXMLNodeValue(XmlNode oItem)
        {
            if (oItem.FirstChild == null) { return string.Empty; }

            return oItem.FirstChild.Value;
        }

        /// <summary>
        /// Counts the parent search rows in tb_TWTrainParmTimeTable for the current hour that match
        /// all five search values. trainDate is stored and compared as trainDate.ToString(), whose
        /// format follows the current culture, so the count, insert and read methods match only
        /// while they run under the same culture. Any exception returns 1, which stops
        /// insertTWRailwayTimeTable from writing.
        /// </summary>
        public int queryTWRailwayTimeTableCount(string beginStation, string endStation, string trainType, DateTime trainDate, string trainTime)
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;
            string thisBatchNumber = (System.DateTime.Now).ToString("yyyyMMddHH");
            int amount;
            try
            {
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                cmd = new System.Data.SQLite.SQLiteCommand();
                cmdText.Remove(0, cmdText.Length);
                cmdText.Append(" Select Count(*) from tb_TWTrainParmTimeTable ");
                cmdText.Append(" Where BatchNumber = '" + thisBatchNumber + "' ");
                // BeginStaion and EndStaion are the column names as spelled in the insert and read
                // queries, and all three must use the same spelling.
                cmdText.Append(" and BeginStaion = " + addParameter(cmd, beginStation) + " ");
                cmdText.Append(" and EndStaion = " + addParameter(cmd, endStation) + " ");
                cmdText.Append(" and TrainType = " + addParameter(cmd, trainType) + " ");
                cmdText.Append(" and TrainDate = " + addParameter(cmd, trainDate.ToString()) + " ");
                cmdText.Append(" and TrainTime = " + addParameter(cmd, trainTime) + " ");

                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                amount = Convert.ToInt16(cmd.ExecuteScalar());

                return amount;
            }
            catch (Exception)
            {
                return 1;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                cmdText = null;
            }
        }

        /// <summary>
        /// Writes a three-level cache for one search: a parent row holding the search values, one
        /// tb_TWTrainTimeTable row per train tied to it by TrainParmID, and one
        /// tb_TWTrainICONTimeTable row per icon tied to its train by TrainTimeTableID. Each insert
        /// is its own command, because a child row needs the ID of the row just inserted above it.
        /// Once all levels are written, rows from other hours are deleted from all three tables.
        /// </summary>
        public void insertTWRailwayTimeTable(IList<ValueObject.Train> listSource, string beginStation, string endStation, string trainType, DateTime trainDate, string trainTime)
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;
            string thisBatchNumber;
            DateTime dtBatch = System.DateTime.Now;
            string dtNow;

            int trainParmID, trainTimeTableID;

            thisBatchNumber = dtBatch.ToString("yyyyMMddHH");

            try
            {
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                dtNow = System.DateTime.Now.ToString("s");

                // Without this check a second parent row would be written for the same search and
                // hour, and queryTWRailwayTimeTableByDB reads only the first ID its lookup
                // returns.
                if (queryTWRailwayTimeTableCount(beginStation, endStation, trainType, trainDate, trainTime) > 0)
                {
                    return;
                }

                cmd = new System.Data.SQLite.SQLiteCommand();
                cmdText.Remove(0, cmdText.Length);
                cmdText.Append(" INSERT INTO tb_TWTrainParmTimeTable ");
                cmdText.Append(" (BatchNumber,BeginStaion,EndStaion,TrainType,TrainDate,TrainTime,CreateDateTime) ");
                cmdText.Append(" VALUES ( ");
                cmdText.Append(" '" + thisBatchNumber + "' ");
                cmdText.Append(" ," + addParameter(cmd, beginStation) + " ");
                cmdText.Append(" ," + addParameter(cmd, endStation) + " ");
                cmdText.Append(" ," + addParameter(cmd, trainType) + " ");
                cmdText.Append(" ," + addParameter(cmd, trainDate.ToString()) + " ");
                cmdText.Append(" ," + addParameter(cmd, trainTime) + " ");
                cmdText.Append(" ,'" + dtNow + "' ");
                cmdText.Append(" ); ");
                cmdText.Append(" select last_insert_rowid(); "); //取出最後insert 的ID
                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                // The INSERT returns no rows, so ExecuteScalar yields the value of the following
                // SELECT, which is the new parent ID.
                trainParmID = Convert.ToInt32(cmd.ExecuteScalar().ToString());

                foreach (ValueObject.Train item in listSource)
                {
                    // The previous command is disposed and replaced for each statement, so
                    // parameter names restart at @p0 and no earlier text or parameters carry over.
                    cmd.Dispose();
                    cmd = new System.Data.SQLite.SQLiteCommand();
                    cmdText.Remove(0, cmdText.Length);
                    cmdText.Append(" INSERT INTO tb_TWTrainTimeTable ");
                    cmdText.Append(" (TrainParmID,BatchNumber,TypeName,Number,ParmURL,Type,StartTime,EndTime,StartStation,EndStation,TrainTime,Memo,SEStation,CreatDateTime) ");
                    cmdText.Append(" VALUES ( ");
                    cmdText.Append(" '" + trainParmID + "' ");
                    cmdText.Append(" ,'" + thisBatchNumber + "' ");
                    cmdText.Append(" ," + addParameter(cmd, item.TypeName) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.Number) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.ParmURL) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.Type) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.StartTime) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.EndTime) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.StartStation) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.EndStation) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.TrainTime) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.Memo) + " ");
                    cmdText.Append(" ," + addParameter(cmd, item.SEStation) + " ");
                    cmdText.Append(" ,'" + dtNow + "' ");
                    cmdText.Append(" ); ");
                    cmdText.Append(" select last_insert_rowid(); "); //取出最後insert 的ID
                    cmd.Connection = this.conn;
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = cmdText.ToString();
                    // The new train row's ID is captured so that its icon rows can point to it.
                    trainTimeTableID = Convert.ToInt32(cmd.ExecuteScalar().ToString());

                    // A train with an empty IconList writes no icon rows; the read side then gives
                    // that train an empty list.
                    foreach (ValueObject.TrainIconType childItem in item.IconList)
                    {
                        cmd.Dispose();
                        cmd = new System.Data.SQLite.SQLiteCommand();
                        cmdText.Remove(0, cmdText.Length);
                        cmdText.Append(" INSERT INTO tb_TWTrainICONTimeTable ");
                        cmdText.Append(" (TrainTimeTableID,BatchNumber,ImageName,Description,ICON,CreateDateTime) ");
                        cmdText.Append(" VALUES ( ");
                        cmdText.Append(" '" + trainTimeTableID + "' ");
                        cmdText.Append(" ,'" + thisBatchNumber + "' ");
                        cmdText.Append(" ," + addParameter(cmd, childItem.ImageName) + " ");
                        cmdText.Append(" ," + addParameter(cmd, childItem.Description) + " ");
                        cmdText.Append(" ," + addParameter(cmd, childItem.ICON) + " ");
                        cmdText.Append(" ,'" + dtNow + "' ");
                        cmdText.Append(" ); ");

                        cmd.Connection = this.conn;
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = cmdText.ToString();
                        cmd.ExecuteNonQuery();
                    }
                }

                // All three deletes share one command and run after the inserts, so only the
                // current hour's rows remain in each table.
                cmdText.Remove(0, cmdText.Length);
                cmdText.Append(" Delete from  tb_TWTrainParmTimeTable Where BatchNumber <> '" + thisBatchNumber + "'; ");
                cmdText.Append(" Delete from  tb_TWTrainTimeTable Where BatchNumber <> '" + thisBatchNumber + "'; ");
                cmdText.Append(" Delete from  tb_TWTrainICONTimeTable Where BatchNumber <> '" + thisBatchNumber + "'; ");
                cmd.Dispose();
                cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                cmdText = null;
            }
        }

        /// <summary>
        /// Rebuilds the trains for one search from the current hour's cache. It looks up the parent
        /// ID with the same five values the insert used, reads the trains under that ID, and runs a
        /// second command for each train's icons while the first reader is still open. If no parent
        /// row exists for this hour, ExecuteScalar returns null and the ToString call throws, so
        /// queryTWRailwayTimeTableCount is expected to find a row before this is called.
        /// </summary>
        public IList<ValueObject.Train> queryTWRailwayTimeTableByDB(string beginStation, string endStation, string trainType, DateTime trainDate, string trainTime)
        {
            StringBuilder cmdText = new StringBuilder();
            System.Data.IDbCommand cmd = null;
            System.Data.IDbCommand cmd2 = null;
            System.Data.IDataReader reader = null;
            System.Data.IDataReader reader2 = null;

            IList<ValueObject.Train> items = new List<ValueObject.Train>();

            ValueObject.Train item = null;
            ValueObject.TrainIconType iconItem = null;

            string thisBatchNumber = (System.DateTime.Now).ToString("yyyyMMddHH");

            int TrainParmID, TrainTimeTableID;

            try
            {
                if (this.conn.State != ConnectionState.Open)
                {
                    this.conn.Open();
                }

                cmd = new System.Data.SQLite.SQLiteCommand();
                cmdText.Remove(0, cmdText.Length);
                cmdText.Append(" Select ");
                cmdText.Append(" ID");
                cmdText.Append("  from tb_TWTrainParmTimeTable ");
                cmdText.Append(" Where BatchNumber = '" + thisBatchNumber + "' ");
                cmdText.Append(" and BeginStaion = " + addParameter(cmd, beginStation) + " ");
                cmdText.Append(" and EndStaion = " + addParameter(cmd, endStation) + " ");
                cmdText.Append(" and TrainType = " + addParameter(cmd, trainType) + " ");
                cmdText.Append(" and TrainDate = " + addParameter(cmd, trainDate.ToString()) + " ");
                cmdText.Append(" and TrainTime = " + addParameter(cmd, trainTime) + " ");

                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                TrainParmID = Convert.ToInt32(cmd.ExecuteScalar().ToString());

                //==================取出tb_TWTrainTimeTable==============================
                cmdText.Remove(0, cmdText.Length);
                cmdText.Append(" Select ");
                cmdText.Append(" ID,BatchNumber,TypeName,Number,ParmURL,Type,StartTime,EndTime,StartStation,EndStation,TrainTime,Memo,SEStation,CreatDateTime");
                cmdText.Append("  from tb_TWTrainTimeTable ");
                cmdText.Append(" Where BatchNumber = '" + thisBatchNumber + "' ");
                // The parent ID is embedded in the text. A new command is created below, so the
                // search parameters added to the lookup command are not carried into this query.
                cmdText.Append(" and TrainParmID = '" + TrainParmID + "' ");

                cmd.Dispose();
                cmd = new System.Data.SQLite.SQLiteCommand();
                cmd.Connection = this.conn;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = cmdText.ToString();
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    // The train row's own ID links it to its icons through TrainTimeTableID.
                    TrainTimeTableID = reader.GetInt32(0);

                    item = new ValueObject.Train();
                    item.TypeName = reader.GetString(2);
                    item.Number = reader.GetString(3);
                    item.ParmURL = reader.GetString(4);
                    item.Type = reader.GetString(5);
                    item.StartTime = reader.GetString(6);
                    item.EndTime = reader.GetString(7);
                    item.StartStation = reader.GetString(8);
                    item.EndStation = reader.GetString(9);
                    item.TrainTime = reader.GetString(10);
                    // Memo is read with GetString. The insert stores a null Memo as an empty
                    // string through addParameter, so cached rows hold text in this column.
                    item.Memo = reader.GetString(11);
                    item.SEStation = reader.GetString(12);

                    item.IconList = new List<ValueObject.TrainIconType>();

                    cmdText.Remove(0, cmdText.Length);
                    cmdText.Append(" Select ");
                    cmdText.Append(" TrainTimeTableID,BatchNumber,ImageName,Description,ICON,CreateDateTime");
                    cmdText.Append("  from tb_TWTrainICONTimeTable ");
                    cmdText.Append(" Where BatchNumber = '" + thisBatchNumber + "' ");
                    cmdText.Append(" and TrainTimeTableID = '" + TrainTimeTableID + "' ");


                    // A second command is used because cmd and its reader are still in use. Each
                    // icon command is disposed once its icons are read, so at most one is alive at
                    // a time.
                    cmd2 = new System.Data.SQLite.SQLiteCommand();
                    cmd2.Connection = this.conn;
                    cmd2.CommandType = CommandType.Text;
                    cmd2.CommandText = cmdText.ToString();
                    reader2 = cmd2.ExecuteReader();

                    while (reader2.Read())
                    {
                        iconItem = new ValueObject.TrainIconType();
                        iconItem.ImageName = reader2.GetString(2);
                        iconItem.Description = reader2.GetString(3);
                        iconItem.ICON = reader2.GetString(4);

                        item.IconList.Add(iconItem);
                    }
                    reader2.Close();
                    cmd2.Dispose();
                    cmd2 = null;

                    items.Add(item);
                }
                reader.Close();

                return items;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed)
                    {
                        reader.Close();
                        reader.Dispose();
                        reader = null;
                    }
                }

                if (reader2 != null)
                {
                    if (!reader2.IsClosed)
                    {
                        reader2.Close();
                        reader2.Dispose();
                        reader2 = null;
                    }
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }

                if (cmd2 != null)
                {
                    cmd2.Dispose();
                    cmd2 = null;
                }
                item = null;
                iconItem = null;
                cmdText = null;
            }
        }

        /// <summary>
        /// Returns the service's SyncDataSourceFileDownload result for this device's identifier
        /// unchanged. No XML parsing and no forced collection happen here.
        /// </summary>
        public object[] getSyncDataSourceFileWebCall()
        {
            try
            {
                string reqGUID = getPhoneGUID();
                return TWRailwayService.SyncDataSourceFileDownload(reqGUID);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Fetches the trains for a search from the service and maps each "Cotent" element to a
        /// Train. Only Memo may be empty; the other ten fields use FirstChild.Value and throw if
        /// their element is empty or missing. Icons come from every IconItem under every IconList
        /// child of the record, so several IconList elements are merged into one list in document
        /// order.
        /// </summary>
        public IList<ValueObject.Train> queryTWRailwayTimeTableWebCall(string beginStation, string endStation, string trainType, DateTime trainDate, string trainTime)
        {
            XmlDocument doc = null;
            XmlNodeList records = null;
            XmlNodeList iconLists = null;
            IList<ValueObject.Train> items = null;

            ValueObject.Train item = null;
            ValueObject.TrainIconType iconItem = null;

            try
            {
                items = new List<ValueObject.Train>();

                byte[] beforedecode = TWRailwayService.GetTWTimeTableBinaryV2(getPhoneGUID(), beginStation, endStation, trainType, trainDate, trainTime);

                string xmlstr = (string)ObjectBinaryFormate.ChangeBytesToObject(beforedecode);

                doc = new XmlDocument();
                doc.LoadXml(xmlstr);

                records = doc.DocumentElement.SelectNodes("Cotent");

                for (int j = 0; j < records.Count; j++)
                {
                    item = new ValueObject.Train();
                    item.EndStation = records[j]["EndStation"].FirstChild.Value;
                    item.EndTime = records[j]["EndTime"].FirstChild.Value;
                    // Memo goes through getXMLNodeValue, so <Memo/> becomes an empty string; the
                    // element itself must still be present.
                    item.Memo = getXMLNodeValue(records[j]["Memo"]);
                    item.Number = records[j]["Number"].FirstChild.Value;
                    item.ParmURL = records[j]["ParmURL"].FirstChild.Value;
                    item.SEStation = records[j]["SEStation"].FirstChild.Value;
                    item.StartStation = records[j]["StartStation"].FirstChild.Value;
                    item.StartTime = records[j]["StartTime"].FirstChild.Value;
                    item.TrainTime = records[j]["TrainTime"].FirstChild.Value;
                    item.Type = records[j]["Type"].FirstChild.Value;
                    item.TypeName = records[j]["TypeName"].FirstChild.Value;

                    item.IconList = new List<ValueObject.TrainIconType>();


                    // SelectNodes returns an empty list when a record has no IconList, which
                    // leaves the train with an empty IconList rather than null.
                    iconLists = records[j].SelectNodes("IconList");
                    for (int k = 0; k < iconLists.Count; k++)
                    {
                        XmlNodeList nodeList = iconLists[k].SelectNodes("IconItem");
                        for (int u = 0; u < nodeList.Count; u++)
                        {
                            iconItem = new ValueObject.TrainIconType();
                            iconItem.Description = getXMLNodeValue(nodeList[u]["Description"]);
                            iconItem.ICON = getXMLNodeValue(nodeList[u]["ICON"]);
                            iconItem.ImageName = getXMLNodeValue(nodeList[u]["ImageName"]);

                            item.IconList.Add(iconItem);
                        }
                    }

                    items.Add(item);
                }

                return items;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                doc = null;
                records = null;
                iconLists = null;
                items = null;
                item = null;
                iconItem = null;

                webServiceCallGC();
            }
        }

        /// <summary>
        /// Fetches the area station groups from the service. Each "Cotent" element becomes a
        /// StationGroup whose StationList gathers every StationItem under every StationList child,
        /// in document order. AreaName, Name and Value must contain text, while Memo may be empty.
        /// The result has the shape insertStationGroup takes for caching.
        /// </summary>
        public IList<ValueObject.StationGroup> getTWRailwayGroupStationWebCall()
        {
            IList<ValueObject.StationGroup> lt_DataSource = null;

            XmlDocument doc = null;
            XmlNodeList nodeList = null;
            XmlNodeList stationLists = null;

            ValueObject.StationGroup item = null;
            ValueObject.StationItem childItem = null;

            try
            {
                lt_DataSource = new List<ValueObject.StationGroup>();

                byte[] beforedecode = TWRailwayService.GetAreaStationGroupBinaryV2(getPhoneGUID());
                string xmlstr = (string)ObjectBinaryFormate.ChangeBytesToObject(beforedecode);

                doc = new XmlDocument();
                doc.LoadXml(xmlstr);

                nodeList = doc.DocumentElement.SelectNodes("Cotent");

                for (int i = 0; i < nodeList.Count; i++)
                {
                    item = new ValueObject.StationGroup();
                    item.Memo = getXMLNodeValue(nodeList[i]["Memo"]);
                    item.AreaName = nodeList[i]["AreaName"].FirstChild.Value;
                    item.StationList = new List<ValueObject.StationItem>();

                    stationLists = nodeList[i].SelectNodes("StationList");
                    for (int j = 0; j < stationLists.Count; j++)
                    {
                        XmlNodeList stationItems = stationLists[j].SelectNodes("StationItem");
                        for (int k = 0; k < stationItems.Count; k++)
                        {
                            childItem = new ValueObject.StationItem();
                            childItem.Name = stationItems[k]["Name"].FirstChild.Value;
                            childItem.Value = stationItems[k]["Value"].FirstChild.Value;

                            item.StationList.Add(childItem);
                        }
                    }

                    lt_DataSource.Add(item);
                }

                return lt_DataSource;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                doc = null;
                nodeList = null;
                stationLists = null;
                item = null;
                // Clearing the local does not change the list already returned to the caller.
                lt_DataSource = null;
                childItem = null;

                webServiceCallGC();
            }
        }

    }
}
