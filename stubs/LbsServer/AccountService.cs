// Stand-in for the app's feedback (/feedbacks/client), updater (/products/api/updater/{appKey}/{version})
// and boot log (/log/mobile/client) service, for this project's LbsServer: the raw replies
// FeedbackGetProtocol, FeedbackSendProtocol, VersionProtocol and LoginInProtocol read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace LbsServer
{
    /// <summary>
    /// Feedback kept per app key and device, the map data version, the boot report.
    /// </summary>
    public sealed class AccountService
    {
        private readonly CityData m_data;

        /// <summary>
        /// Posted messages: "key/uuid", text, time (seconds since 1970).
        /// </summary>
        private readonly List<Tuple<string, string, double>> m_feedbacks = new List<Tuple<string, string, double>>();

        public AccountService(CityData data)
        {
            m_data = data;
        }

        #region /feedbacks/client

        /// <summary>
        /// POST key, uuid, context, version: keeps the message, answers "true". GET key, uuid,
        /// start_time: the messages kept after start_time, newest first, as a UTF-8 JSON array.
        /// </summary>
        public Reply Feedback(Request request)
        {
            string device = request["key"] + "/" + request["uuid"];
            lock (m_feedbacks)
            {
                if (request.Method == "POST")
                {
                    bool kept = !string.IsNullOrEmpty(request["context"]);
                    if (kept)
                    {
                        m_feedbacks.Add(Tuple.Create(device, request["context"], DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0));
                    }
                    return Reply.Raw("{\"result\":" + (kept ? "true}" : "false}"), Server.GBK);
                }
                double after;
                double.TryParse(request["start_time"], NumberStyles.Float, CultureInfo.InvariantCulture, out after);
                var items = m_feedbacks.Where(f => f.Item1 == device && f.Item3 > after).OrderByDescending(f => f.Item3)
                    .Select(f => new Dictionary<string, object> { { "context", f.Item2 }, { "self", true }, { "time", f.Item3 } });
                return Reply.Raw(JsonSerializer.Serialize(items), Encoding.UTF8);
            }
        }

        #endregion

        #region /products/api/updater/{appKey}/{version}

        /// <summary>
        /// The map data version served (component "view"); the data's release of the app as the
        /// target when the version asked about is another, else no updater or target, so no upgrade
        /// is offered.
        /// </summary>
        public Reply Version(Request request)
        {
            var reply = new Dictionary<string, object>();
            Release app = m_data.App;
            if (app != null && app.Version != request.Path.Substring(request.Path.LastIndexOf('/') + 1))
            {
                reply.Add("updater", new Dictionary<string, object> { { "description", app.Description }, { "level", app.Level }, { "tip_frequency", app.TipFrequency }, { "title", app.Title } });
                reply.Add("target", new Dictionary<string, object> { { "url", app.Url }, { "code", app.Code }, { "name", app.Name } });
            }
            reply.Add("components", new[] { new Dictionary<string, object> { { "code", m_data.Version }, { "name", "view" } } });
            return Reply.Raw(JsonSerializer.Serialize(reply), Encoding.UTF8);
        }

        #endregion

        #region /log/mobile/client

        /// <summary>
        /// Accepts a boot report (a JSON object of type "boot").
        /// </summary>
        public Reply Login(Request request)
        {
            using (JsonDocument report = JsonDocument.Parse(request.Body))
            {
                JsonElement type;
                bool boot = report.RootElement.TryGetProperty("type", out type) && type.GetString() == "boot";
                return Reply.Raw(boot ? "{\"result\":\"success\"}" : "{\"result\":\"failed\"}", Server.GBK);
            }
        }

        #endregion
    }
}
