// STAND-IN, not part of the product: a small working replacement for the company's two SOAP web services
// (activation service and log service) that the programs call through QUADETOR.UI.Controller's CFClientBase clients.
// HttpListener on 127.0.0.1; reference data from data/ beside the program, submitted records kept as XML files
// in a state folder. Start: mono QUADETORServiceStub.exe [port] [stateDir]
// (or env QUADETOR_STUB_PORT / QUADETOR_STUB_STATE; defaults 8731 and state/ beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using QUADETOR.Shared.ProxyData;

namespace QUADETOR.Stubs.Services
{
    /// <summary>A driver account as kept in data/drivers.xml.</summary>
    [XmlType(Namespace = ServiceStub.D)]
    public class Driver
    {
        public string CompanyName;
        public string Username;
        public string Password;
        public string EmployeeId;
        public string EmployeeCode;
        public string FullName;
        public bool RequiredToChangePassword;
        public EmployeeRule EmployeeRule;
    }

    /// <summary>A released application version as kept in data/updates.xml.</summary>
    [XmlType(Namespace = ServiceStub.D)]
    public class Update
    {
        public string ApplicationName;
        public string Platform;
        public string Version;
        public string FileName;
        public bool IncludesFirmwareUpdate;
    }

    /// <summary>A SOAP fault for the caller: the message becomes the fault string.</summary>
    public class FaultException : Exception
    {
        public FaultException(string message) : base(message) { }
    }

    public class ServiceStub
    {
        public const string D = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData";
        const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        const string HeaderNs = "http://www.fleetservices.example/Mobile/Services";
        static readonly Type[] ExtraTypes = { typeof(ProxyBase) };
        static readonly Dictionary<string, XmlSerializer> Serializers = new Dictionary<string, XmlSerializer>();

        readonly string _dataDir, _stateDir, _baseUrl;
        Dictionary<string, string> _header;
        CompanyConfigSettings _company;

        public static int Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("QUADETOR_STUB_PORT") ?? "8731";
            string home = AppDomain.CurrentDomain.BaseDirectory;
            string state = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("QUADETOR_STUB_STATE") ?? Path.Combine(home, "state");
            string prefix = "http://127.0.0.1:" + port + "/QUADETORServices/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("QUADETOR service stand-in listening on " + prefix + " (state: " + Path.GetFullPath(state) + ")");
            ServiceStub stub = new ServiceStub(Path.Combine(home, "data"), state, prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try { stub.Handle(context); }
                catch (Exception e) { Console.WriteLine("request failed: " + e); }
                finally { context.Response.Close(); }
            }
        }

        public ServiceStub(string dataDir, string stateDir, string baseUrl)
        {
            _dataDir = dataDir;
            _stateDir = Path.GetFullPath(stateDir);
            _baseUrl = baseUrl;
            Directory.CreateDirectory(stateDir);
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod == "GET")
            {
                string update = path.Contains("/updates/") ? Path.Combine(_dataDir, "updates", Path.GetFileName(path)) : null;
                if (update != null && !File.Exists(update))
                {
                    Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                    return;
                }
                // The client's connectivity probe needs a 2xx answer with a body and a Content-Length.
                Send(context, 200, update != null ? "application/octet-stream" : "text/html", update != null ? File.ReadAllBytes(update)
                    : Encoding.UTF8.GetBytes("<html><body>QUADETOR service stand-in</body></html>"));
                return;
            }
            XmlDocument envelope = new XmlDocument();
            envelope.Load(request.InputStream);
            XmlNamespaceManager ns = new XmlNamespaceManager(envelope.NameTable);
            ns.AddNamespace("s", SoapNs);
            ns.AddNamespace("h", HeaderNs);
            XmlElement body = (XmlElement)envelope.SelectSingleNode("/s:Envelope/s:Body/*[1]", ns);
            _header = new Dictionary<string, string>();
            foreach (XmlNode node in envelope.SelectNodes("/s:Envelope/s:Header/h:QuadetorUserInfo/*", ns))
            {
                _header[node.LocalName] = node.InnerText;
            }
            string operation = body.LocalName;
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + operation + " " + GetHeader("DmoEmployeeId"));
            try
            {
                Type requestType = typeof(GetCompanyConfigRequest).Assembly.GetType(operation + "Request", true);
                object input = Serializer(requestType, null).Deserialize(new XmlNodeReader(body));
                object output = Perform(operation, input);
                SendXml(context, 200, w => Serializer(output.GetType(), null).Serialize(w, output));
            }
            catch (Exception e)
            {
                bool client = e is FaultException;
                if (!client)
                {
                    Console.WriteLine(e);
                }
                SendXml(context, 500, w =>
                {
                    w.WriteStartElement("s", "Fault", SoapNs);
                    w.WriteElementString("faultcode", client ? "s:Client" : "s:Server");
                    w.WriteElementString("faultstring", e.Message);
                    w.WriteEndElement();
                });
            }
        }

        object Perform(string operation, object input)
        {
            switch (operation)
            {
                case "GetCompanyConfig":
                    string code = ((GetCompanyConfigRequest)input).accessCode;
                    CompanyConfigSettings company = Companies().FirstOrDefault(c => c.ActivationCode == code);
                    if (company == null)
                    {
                        throw new FaultException("Invalid activation code.");
                    }
                    return new GetCompanyConfigResponse(company);
                case "CheckForUpdates":
                    return new CheckForUpdatesResponse(CheckForUpdates((CheckForUpdatesRequest)input));
            }

            // Log service: the company credentials in the header authorise the call.
            _company = Companies().FirstOrDefault(c => c.DmoCompanyName == GetHeader("CompanyName")
                && c.DmoUsername == GetHeader("DmoUsername") && c.DmoPasswordEncrypt == GetHeader("DmoPassword"));
            if (_company == null)
            {
                throw new FaultException("The company credentials are not valid.");
            }
            switch (operation)
            {
                case "IsAuthenticated":
                    return new IsAuthenticatedResponse(Authenticate((IsAuthenticatedRequest)input));
                case "DownloadLogsInDateRange":
                    DownloadLogsInDateRangeRequest range = (DownloadLogsInDateRangeRequest)input;
                    EmployeeLogList logs = new EmployeeLogList();
                    logs.EmployeeLogs = LoadAll<EmployeeLog>(Path.Combine("logs", SafeName(CurrentDriver().EmployeeId)))
                        .Where(l => l.LogDate.Date >= range.startDate.Date && l.LogDate.Date <= range.endDate.Date)
                        .OrderBy(l => l.LogDate).ToArray();
                    foreach (EmployeeLog log in logs.EmployeeLogs)
                    {
                        log.LogEventList = log.LogEventList ?? new LogEventList();
                        log.LogEventList.LogEvents = log.LogEventList.LogEvents ?? new LogEvent[0];
                    }
                    return new DownloadLogsInDateRangeResponse(logs);
                case "DownloadEmployeeRuleSettings":
                    return new DownloadEmployeeRuleSettingsResponse(CurrentDriver().EmployeeRule);
                case "DownloadLocationCodes":
                    return new DownloadLocationCodesResponse(LoadData<LocationCode>("locationcodes.xml", "LocationCodes"));
                case "DownloadEobrConfiguration":
                    return new DownloadEobrConfigurationResponse(Load<EobrConfiguration>(
                        Path.Combine("eobrconfigs", SafeName(((DownloadEobrConfigurationRequest)input).eobrSerialNumber) + ".xml")));
                case "DownloadRecentVehicleInspection":
                    string serial = ((DownloadRecentVehicleInspectionRequest)input).eobrSerialNumber;
                    return new DownloadRecentVehicleInspectionResponse(RecentInspection(i => i.IsPoweredUnit && i.EobrSerialNumber == serial));
                case "DownloadRecentTrailerInspection":
                    string trailer = ((DownloadRecentTrailerInspectionRequest)input).unitCodeForTrailer;
                    return new DownloadRecentTrailerInspectionResponse(RecentInspection(i => !i.IsPoweredUnit && i.TrailerNumber == trailer));
                case "SubmitLogs":
                    // One file per driver and log day: a log sent again replaces the earlier copy.
                    foreach (EmployeeLog log in ((SubmitLogsRequest)input).employeeLogsToSave.EmployeeLogs ?? new EmployeeLog[0])
                    {
                        Store(log, Path.Combine("logs", SafeName(CurrentDriver().EmployeeId), log.LogDate.ToString("yyyy-MM-dd") + ".xml"));
                    }
                    return new SubmitLogsResponse();
                case "SubmitUnassignedDrivingPeriods":
                    Append("unassigneddriving", ((SubmitUnassignedDrivingPeriodsRequest)input).periods);
                    return new SubmitUnassignedDrivingPeriodsResponse();
                case "SubmitUnassignedEobrFailurePeriods":
                    Append("unassignedeobrfailure", ((SubmitUnassignedEobrFailurePeriodsRequest)input).periods);
                    return new SubmitUnassignedEobrFailurePeriodsResponse();
                case "SubmitEobrConfiguration":
                    EobrConfiguration config = ((SubmitEobrConfigurationRequest)input).eobrConfig;
                    Store(config, Path.Combine("eobrconfigs", SafeName(config.SerialNumber) + ".xml"));
                    return new SubmitEobrConfigurationResponse(config);
                case "SubmitRoutePositions":
                    Append("routepositions", ((SubmitRoutePositionsRequest)input).routePositions);
                    return new SubmitRoutePositionsResponse();
                case "SubmitFuelPurchases":
                    Append("fuelpurchases", ((SubmitFuelPurchasesRequest)input).fuelPurchases);
                    return new SubmitFuelPurchasesResponse();
                case "SubmitEngineRecords":
                    // Stored decoded: the packed bytes were unpacked by QUADETOR.Shared.ProxyData while reading the request.
                    Append("enginerecords", ((SubmitEngineRecordsRequest)input).engineRecords.EngineRecords);
                    return new SubmitEngineRecordsResponse();
                case "SubmitDriverHoursAvailableSummaries":
                    Append("hoursavailable", ((SubmitDriverHoursAvailableSummariesRequest)input).hoursAvailableSummaries);
                    return new SubmitDriverHoursAvailableSummariesResponse();
                case "SubmitVehicleInspections":
                    foreach (VehicleInspection inspection in ((SubmitVehicleInspectionsRequest)input).vehicleInspectionList.VehicleInspections ?? new VehicleInspection[0])
                    {
                        Append("inspections", inspection);
                    }
                    return new SubmitVehicleInspectionsResponse();
                case "ReverseGeocode":
                    return new ReverseGeocodeResponse(ReverseGeocode(((ReverseGeocodeRequest)input).gpsLocations ?? new GpsLocation[0]));
                case "ChangePassword":
                    ChangePassword(((ChangePasswordRequest)input).newPassword);
                    return new ChangePasswordResponse();
                case "EmployeeNameForCode":
                    string employeeCode = ((EmployeeNameForCodeRequest)input).employeeCode;
                    Driver named = CompanyDrivers().FirstOrDefault(d => string.Equals(d.EmployeeCode, employeeCode, StringComparison.OrdinalIgnoreCase));
                    if (named == null)
                    {
                        throw new FaultException("No employee has the code '" + employeeCode + "'.");
                    }
                    return new EmployeeNameForCodeResponse(named.FullName);
                case "GetDMOTime":
                    return new GetDMOTimeResponse(DateTime.UtcNow);
                case "DownloadLogCheckerComplianceDates":
                    DateTime latest = ((DownloadLogCheckerComplianceDatesRequest)input).latestDate;
                    return new DownloadLogCheckerComplianceDatesResponse(LoadData<LogCheckerComplianceDates>("compliancedates.xml", "ComplianceDates")
                        .Where(c => c.ComplianceDate > latest).ToArray());
                case "InitiateFileUpload":
                    return new InitiateFileUploadResponse(Guid.NewGuid().ToString());
                case "UploadFile":
                    UploadFileRequest chunk = (UploadFileRequest)input;
                    string dir = Path.Combine(_stateDir, "uploads", SafeName(chunk.uploadToken));
                    Directory.CreateDirectory(dir);
                    using (FileStream file = new FileStream(Path.Combine(dir, SafeName(Path.GetFileName(chunk.clientFilename))), FileMode.Append))
                    {
                        file.Write(chunk.fileChunkToAppend, 0, chunk.fileChunkToAppend.Length);
                    }
                    return new UploadFileResponse();
            }
            throw new FaultException("Unknown operation " + operation + ".");
        }

        ApplicationUpdateInfo CheckForUpdates(CheckForUpdatesRequest request)
        {
            Version current = new Version(request.versionNumber);
            Update newer = LoadData<Update>("updates.xml", "Updates")
                .Where(u => u.ApplicationName == request.applicationName && (string.IsNullOrEmpty(u.Platform) || u.Platform == request.platform))
                .Where(u => new Version(u.Version) > current).OrderByDescending(u => new Version(u.Version)).FirstOrDefault();
            ApplicationUpdateInfo info = new ApplicationUpdateInfo();
            if (newer != null)
            {
                info.IsAvailable = true;
                info.NewVersion = newer.Version;
                info.IncludesFirmwareUpdate = newer.IncludesFirmwareUpdate;
                info.DownloadUrl = _baseUrl + "updates/" + newer.FileName;
            }
            return info;
        }

        AuthenticationInfo Authenticate(IsAuthenticatedRequest request)
        {
            Driver driver = CompanyDrivers().FirstOrDefault(d => string.Equals(d.Username, request.username, StringComparison.OrdinalIgnoreCase));
            AuthenticationInfo info = new AuthenticationInfo();
            info.IsClientAppVersionCurrent = true;
            info.RequiredToChangePassword = false;
            info.ClockSynchronizationTimestampUtc = DateTime.UtcNow;
            if (driver != null && driver.Password == request.password)
            {
                info.IsAuthenticated = true;
                info.EmployeeId = driver.EmployeeId;
                info.EmployeeCode = driver.EmployeeCode;
                info.EmployeeFullName = driver.FullName;
                info.RequiredToChangePassword = driver.RequiredToChangePassword;
                info.EmployeeRule = driver.EmployeeRule;
            }
            return info;
        }

        void ChangePassword(string newPassword)
        {
            if (newPassword == null || newPassword.Trim().Length < 4)
            {
                throw new FaultException("The new password must have at least 4 characters.");
            }
            string employeeId = CurrentDriver().EmployeeId;
            Driver[] drivers = Drivers();
            Driver driver = drivers.First(d => d.EmployeeId == employeeId);
            driver.Password = newPassword;
            driver.RequiredToChangePassword = false;
            Store(drivers, "drivers.xml", "Drivers");
        }

        GpsLocation[] ReverseGeocode(GpsLocation[] locations)
        {
            // Nearest place of the gazetteer (latitude,longitude,city,state,county,country,postal code per line).
            string[][] places = File.ReadAllLines(Path.Combine(_dataDir, "gazetteer.csv"))
                .Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split(',')).ToArray();
            foreach (GpsLocation location in locations)
            {
                double lat = (double)location.LatitudeDegrees, lon = (double)location.LongitudeDegrees;
                double scale = Math.Cos(lat * Math.PI / 180);
                string[] p = places.OrderBy(x => Math.Pow(double.Parse(x[0]) - lat, 2) + Math.Pow((double.Parse(x[1]) - lon) * scale, 2)).First();
                location.DecodedInfo = new DecodedLocation(p[2], p[3], p[6], "", p[4], p[5]);
            }
            return locations;
        }

        VehicleInspection RecentInspection(Func<VehicleInspection, bool> match)
        {
            return LoadAll<VehicleInspection>("inspections").Where(match).OrderByDescending(i => i.InspectionTimestamp).FirstOrDefault();
        }

        Driver CurrentDriver()
        {
            string id = GetHeader("DmoEmployeeId");
            Driver driver = CompanyDrivers().FirstOrDefault(d => d.EmployeeId == id);
            if (driver == null)
            {
                throw new FaultException("Unknown employee '" + id + "'.");
            }
            return driver;
        }

        string GetHeader(string name)
        {
            string value;
            return _header.TryGetValue(name, out value) ? value : null;
        }

        CompanyConfigSettings[] Companies()
        {
            return LoadData<CompanyConfigSettings>("companies.xml", "Companies");
        }

        IEnumerable<Driver> CompanyDrivers()
        {
            return Drivers().Where(d => d.CompanyName == _company.DmoCompanyName);
        }

        Driver[] Drivers()
        {
            // Changed passwords are kept in the state folder; the shipped file stays as it is.
            string changed = Path.Combine(_stateDir, "drivers.xml");
            return Load<Driver[]>(File.Exists(changed) ? changed : Path.Combine(_dataDir, "drivers.xml"), "Drivers");
        }

        T[] LoadData<T>(string file, string root)
        {
            return Load<T[]>(Path.Combine(_dataDir, file), root);
        }

        T[] LoadAll<T>(string dir) where T : class
        {
            string path = Path.Combine(_stateDir, dir);
            return Directory.Exists(path) ? Directory.GetFiles(path, "*.xml").Select(f => Load<T>(f)).ToArray() : new T[0];
        }

        T Load<T>(string file, string root = null) where T : class
        {
            string path = Path.Combine(_stateDir, file);
            if (!File.Exists(path))
            {
                return null;
            }
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)Serializer(typeof(T), root).Deserialize(stream);
            }
        }

        void Append(string dir, object records)
        {
            if (records == null)
            {
                return;
            }
            Store(records, Path.Combine(dir, DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N") + ".xml"));
        }

        void Store(object value, string file, string root = null)
        {
            string path = Path.Combine(_stateDir, file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                Serializer(value.GetType(), root).Serialize(stream, value);
            }
        }

        static string SafeName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "_";
            }
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c, '_');
            }
            return name;
        }

        static XmlSerializer Serializer(Type type, string root)
        {
            lock (Serializers)
            {
                string key = type.FullName + "|" + root;
                XmlSerializer serializer;
                if (!Serializers.TryGetValue(key, out serializer))
                {
                    serializer = root == null ? new XmlSerializer(type, ExtraTypes)
                        : new XmlSerializer(type, null, ExtraTypes, new XmlRootAttribute(root) { Namespace = D }, null);
                    Serializers[key] = serializer;
                }
                return serializer;
            }
        }

        static void SendXml(HttpListenerContext context, int status, Action<XmlWriter> writeBody)
        {
            MemoryStream buffer = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(buffer, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartElement("s", "Envelope", SoapNs);
                writer.WriteStartElement("s", "Body", SoapNs);
                writeBody(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            Send(context, status, "text/xml; charset=utf-8", buffer.ToArray());
        }

        static void Send(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
