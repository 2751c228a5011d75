// Replaces the "WFTravel" web reference of TravelLiteLib (the generated SOAP proxy) together with the
// gone TWRailwayService.asmx server behind it: the six operations run in-process on the railway data
// shipped in TWRailwayData.txt (embedded), and every answer is computed from the request.
// Byte answers are GZip-compressed UTF-8 text, as MobileUtility.ObjectBinaryFormate.ChangeBytesToObject reads them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;

namespace TravelLiteLib.WFTravel
{
    public class TWRailwayService
    {
        class Station
        {
            public string Area, Name, Code, Line;
            public int Km;
        }

        class Train
        {
            public string Number, TypeName, Type, RunDay, Memo;
            public string[] Icons;
            public string[] Stops;   // station, arrival, departure, ...
        }

        static readonly string[] IconNames = { "addtrain", "bike", "food", "mood", "people", "everyday" };
        static readonly string[] IconDescriptions = { "加班車", "自行車", "餐車", "跨日車", "殘障座位", "每天行駛" };

        static List<string[]> areas;
        static List<Station> stations;
        static List<Train> trains;
        static List<string[]> fares;
        static string newFareDate, oldFareDate;

        private string url;

        /// <summary>Address of the service; kept as given (the service runs in this process).</summary>
        public string Url
        {
            // The address is only stored and never read; in a generated SOAP proxy each call is
            // sent to this URL, while here every operation is answered in-process from the
            // embedded data.
            get { return url; }
            set { url = value; }
        }

        public TWRailwayService()
        {
            // The proxy's constructor opens no connection; this one instead loads the embedded
            // railway data into the static lists shared by all instances.
            Load();
        }

        static void Load()
        {
            if (trains != null)
            {
                return;
            }
            List<string[]> loadedAreas = new List<string[]>();
            List<Station> loadedStations = new List<Station>();
            List<Train> loadedTrains = new List<Train>();
            List<string[]> loadedFares = new List<string[]>();
            using (Stream stream = typeof(TWRailwayService).Assembly.GetManifestResourceStream("TWRailwayData.txt"))
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    string[] fields = line.Split('|');
                    switch (fields[0])
                    {
                        case "FAREDATE":
                            newFareDate = fields[1];
                            oldFareDate = fields[2];
                            break;
                        case "FARE":
                            loadedFares.Add(new string[] { fields[1], fields[2], fields[3] });
                            break;
                        case "AREA":
                            loadedAreas.Add(new string[] { fields[1], fields[2] });
                            break;
                        case "STATION":
                            loadedStations.Add(new Station { Area = loadedAreas[loadedAreas.Count - 1][0], Name = fields[1], Code = fields[2], Line = fields[3], Km = int.Parse(fields[4]) });
                            break;
                        case "TRAIN":
                            loadedTrains.Add(new Train { Number = fields[1], TypeName = fields[2], Type = fields[3], RunDay = fields[4], Memo = fields[5],
                                              Icons = fields[6].Length == 0 ? new string[0] : fields[6].Split(','), Stops = fields[7].Split(',') });
                            break;
                    }
                }
            }
            areas = loadedAreas;
            stations = loadedStations;
            fares = loadedFares;
            trains = loadedTrains;
        }

        static Station FindStation(string name, string code)
        {
            foreach (Station s in stations)
            {
                if ((name != null && s.Name == name) || (code != null && s.Code == code))
                {
                    return s;
                }
            }
            return null;
        }

        static int IndexOfStop(Train t, string name)
        {
            for (int i = 0; i + 2 < t.Stops.Length; i += 3)
            {
                if (t.Stops[i] == name)
                {
                    return i;
                }
            }
            return -1;
        }

        static int Minutes(string hhmm)
        {
            hhmm = hhmm.Replace(":", "");
            return int.Parse(hhmm.Substring(0, 2)) * 60 + int.Parse(hhmm.Substring(2, 2));
        }

        static byte[] Encode(string text)
        {
            MemoryStream ms = new MemoryStream();
            using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress))
            {
                byte[] b = Encoding.UTF8.GetBytes(text);
                zip.Write(b, 0, b.Length);
            }
            return ms.ToArray();
        }

        static XmlElement AddCotent(XmlDocument doc, params string[] nameValues)
        {
            XmlElement c = doc.CreateElement("Cotent");
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                XmlElement e = doc.CreateElement(nameValues[i]);
                e.InnerText = nameValues[i + 1];
                c.AppendChild(e);
            }
            doc.DocumentElement.AppendChild(c);
            return c;
        }

        static XmlDocument NewRoot()
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("root"));
            return doc;
        }

        /// <summary>The four areas with their stations.</summary>
        public byte[] GetAreaStationGroupBinaryV2(string guid)
        {
            XmlDocument doc = NewRoot();
            foreach (string[] area in areas)
            {
                XmlElement c = AddCotent(doc, "AreaName", area[0], "Memo", area[1]);
                XmlElement list = doc.CreateElement("StationList");
                foreach (Station s in stations)
                {
                    if (s.Area == area[0])
                    {
                        XmlElement item = doc.CreateElement("StationItem");
                        item.AppendChild(doc.CreateElement("Name")).InnerText = s.Name;
                        item.AppendChild(doc.CreateElement("Value")).InnerText = s.Code;
                        list.AppendChild(item);
                    }
                }
                c.AppendChild(list);
            }
            return Encode(doc.OuterXml);
        }

        /// <summary>
        /// Trains that leave the begin station inside the "HHmm|HHmm" window and later stop at the end station,
        /// run on the date's weekday and are of the type asked for ("0" 對號, "1" 非對號, "2" all), in the
        /// order they leave the begin station.
        /// </summary>
        public byte[] GetTWTimeTableBinaryV2(string guid, string beginStationCode, string endStationCode, string trainType, DateTime date, string time)
        {
            XmlDocument doc = NewRoot();
            Station begin = FindStation(null, beginStationCode);
            Station end = FindStation(null, endStationCode);
            string[] window = time.Split('|');
            int from = Minutes(window[0]), to = Minutes(window[1]);
            int weekday = ((int)date.DayOfWeek + 6) % 7;   // Monday first, as in the run-day mask

            Func<Train, string> leavesBegin = x => { int k = begin == null ? -1 : IndexOfStop(x, begin.Name); return k < 0 ? "" : x.Stops[k + 2]; };
            foreach (Train t in trains.OrderBy(leavesBegin))
            {
                if (begin == null || end == null || t.RunDay[weekday] != '1')
                {
                    continue;
                }
                bool reserved = t.TypeName != "區間車" && t.TypeName != "區間快";
                if ((trainType == "0" && !reserved) || (trainType == "1" && reserved))
                {
                    continue;
                }
                int i = IndexOfStop(t, begin.Name), j = IndexOfStop(t, end.Name);
                if (i < 0 || j <= i || t.Stops[i + 2] == "-" || t.Stops[j + 1] == "-")
                {
                    continue;
                }
                int leave = Minutes(t.Stops[i + 2]), arrive = Minutes(t.Stops[j + 1]);
                if (leave < from || leave > to)
                {
                    continue;
                }
                int travel = (arrive - leave + 24 * 60) % (24 * 60);
                string first = t.Stops[0], last = t.Stops[t.Stops.Length - 3];
                XmlElement c = AddCotent(doc,
                    "EndStation", last,
                    "EndTime", t.Stops[j + 1],
                    "Memo", t.Memo,
                    "Number", t.Number,
                    "ParmURL", "TrainNo=" + t.Number + "&Date=" + date.ToString("yyyyMMdd", CultureInfo.InvariantCulture),
                    "SEStation", first + "至" + last,
                    "StartStation", first,
                    "StartTime", t.Stops[i + 2],
                    "TrainTime", (travel < 60 ? "" : (travel / 60) + "時") + (travel % 60).ToString("00") + "分",
                    "Type", t.Type,
                    "TypeName", t.TypeName);
                XmlElement icons = doc.CreateElement("IconList");
                for (int k = 0; k < IconNames.Length; k++)
                {
                    if (Array.IndexOf(t.Icons, IconNames[k]) >= 0 || (IconNames[k] == "everyday" && t.RunDay == "1111111"))
                    {
                        XmlElement item = doc.CreateElement("IconItem");
                        item.AppendChild(doc.CreateElement("Description")).InnerText = IconDescriptions[k];
                        item.AppendChild(doc.CreateElement("ICON")).InnerText = IconNames[k];
                        item.AppendChild(doc.CreateElement("ImageName")).InnerText = IconNames[k] + ".gif";
                        icons.AppendChild(item);
                    }
                }
                c.AppendChild(icons);
            }
            return Encode(doc.OuterXml);
        }

        /// <summary>The stops of the train named by the "TrainNo=" part of a timetable answer's ParmURL.</summary>
        public byte[] GetTrainNoTimeTableBinaryV2(string guid, string parmURL)
        {
            XmlDocument doc = NewRoot();
            string number = null;
            foreach (string part in parmURL.Split('&'))
            {
                if (part.StartsWith("TrainNo="))
                {
                    number = part.Substring(8);
                }
            }
            foreach (Train t in trains)
            {
                if (t.Number == number)
                {
                    for (int i = 0; i + 2 < t.Stops.Length; i += 3)
                    {
                        AddCotent(doc, "OnStationTime", t.Stops[i + 1], "StartTime", t.Stops[i + 2], "Station", t.Stops[i]);
                    }
                }
            }
            return Encode(doc.OuterXml);
        }

        /// <summary>
        /// Fares between two stations by train type, one way ("Go") and return ("Back"), from the distance
        /// along the line (through 台北 between the west and east lines).
        /// </summary>
        public byte[] GetTrainTicketFeeBinaryV2(string guid, string startStationName, string endStationName, string date)
        {
            XmlDocument doc = NewRoot();
            Station start = FindStation(startStationName, null);
            Station end = FindStation(endStationName, null);
            if (start != null && end != null && start != end)
            {
                int km = start.Line == end.Line ? Math.Abs(start.Km - end.Km) : Math.Abs(start.Km) + Math.Abs(end.Km);
                foreach (string[] fare in fares)
                {
                    int price = (int)Math.Round(km * double.Parse(fare[1], CultureInfo.InvariantCulture));
                    int oldPrice = (int)Math.Round(km * double.Parse(fare[2], CultureInfo.InvariantCulture));
                    AddCotent(doc, "NewDate", newFareDate, "NewPrice", price.ToString(), "OldData", oldFareDate,
                              "OldPrice", oldPrice.ToString(), "TickeType", "Go", "TrainType", fare[0]);
                    AddCotent(doc, "NewDate", newFareDate, "NewPrice", (price * 2).ToString(), "OldData", oldFareDate,
                              "OldPrice", (oldPrice * 2).ToString(), "TickeType", "Back", "TrainType", fare[0]);
                }
            }
            return Encode(doc.OuterXml);
        }

        /// <summary>
        /// The offline timetable as three files: notes "TrainNumber;Memo;RunDay", trains
        /// "TrainNumber,TypeName,TrainType,TimeTableType,Stn,Arr,Dep,..." and stations "StationName,TrainNo,...".
        /// </summary>
        public object[] SyncDataSourceFileDownload(string guid)
        {
            StringBuilder notes = new StringBuilder(), trainLines = new StringBuilder(), stationLines = new StringBuilder();
            foreach (Train t in trains)
            {
                notes.Append(t.Number + ";" + t.Memo + ";" + t.RunDay + "\r\n");
                trainLines.Append(t.Number + "," + t.TypeName + "," + t.Type + ",0," + string.Join(",", t.Stops) + "\r\n");
            }
            foreach (Station s in stations)
            {
                stationLines.Append(s.Name);
                foreach (Train t in trains)
                {
                    if (IndexOfStop(t, s.Name) >= 0)
                    {
                        stationLines.Append("," + t.Number);
                    }
                }
                stationLines.Append("\r\n");
            }
            return new object[] { Encode(notes.ToString()), Encode(trainLines.ToString()), Encode(stationLines.ToString()) };
        }

        /// <summary>Takes a phone's usage log; the log goes to standard output.</summary>
        public void CreatePhoneLog(string guid, DateTime start, DateTime end, int timetableQueryCount, int feeQueryCount)
        {
            // The usage log is only written to standard output, whereas a generated proxy would
            // send it to the web service as a SOAP request.
            Console.WriteLine("TWRailwayService: phone " + guid + " used " + start.ToString("s") + " - " + end.ToString("s")
                              + ", " + timetableQueryCount + " timetable and " + feeQueryCount + " fare queries");
        }
    }
}
