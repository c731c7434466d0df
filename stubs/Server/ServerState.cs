// Stand-in for the backend cloud API's data (users, buildings, devices with their datapoints and actions, logs,
// invitations, scheduled actions, push tokens) and for the SmartComfort controller's Wi-Fi settings: in memory,
// loaded afresh from seed.json for every started server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace LormeBex.StandIn.Server
{
    internal sealed class ServerState
    {
        /// <summary>
        /// Every read and write of the state holds this lock.
        /// </summary>
        public readonly object Gate = new object();

        public List<UserRecord> Users { get; private set; }
        public List<BuildingRecord> Buildings { get; private set; }
        public Dictionary<string, SeriesProfile> Series { get; private set; }
        public List<ScheduledRecord> Scheduled { get; } = new List<ScheduledRecord>();
        public List<string> ControllerNetworks { get; private set; }
        public string SavedSsid { get; set; }
        public string SavedPassword { get; set; }

        private Dictionary<string, List<ActionDefinition>> _actions;
        private int _nextScheduledId = 1;

        public static ServerState Load(string seedPath, DateTimeOffset now)
        {
            var node = JsonNode.Parse(File.ReadAllText(seedPath));
            RemoveNotes(node);
            var seed = node.Deserialize<Seed>(new JsonSerializerOptions(JsonSerializerDefaults.Web));

            var state = new ServerState
            {
                Users = seed.Users,
                Buildings = seed.Buildings,
                Series = seed.Series,
                ControllerNetworks = seed.ControllerNetworks,
                _actions = seed.Actions
            };

            foreach (var (kind, days) in seed.TimeProgramDatapointIds)
            {
                foreach (var (day, ids) in days)
                {
                    for (int half = 0; half < 2; half++)
                    {
                        state.ActionsOf(kind).Add(new ActionDefinition
                        {
                            Id = "5eed0000-0000-4000-8000-" + ids[half].PadLeft(12, '0'),
                            Name = $"Set time program {day} {(half == 0 ? "00-12" : "12-24")}",
                            DataPointId = int.Parse(ids[half])
                        });
                    }
                }
            }

            foreach (var building in state.Buildings)
            {
                building.Site ??= new List<SiteNode>();
                foreach (var invitation in building.Invitations)
                {
                    invitation.Date = now.UtcDateTime.AddDays(-invitation.DaysAgo);
                }
                foreach (var log in building.Logs)
                {
                    log.DateTime = now.UtcDateTime.AddHours(-log.HoursAgo);
                }
                foreach (var device in building.Devices)
                {
                    device.Building = building;
                    device.Latest = new List<LatestValue>();
                    if (seed.DatapointDefaults.TryGetValue(device.Kind, out var defaults))
                    {
                        device.SetValues(defaults);
                    }
                    if (seed.TimeProgramDatapointIds.TryGetValue(device.Kind, out var timeProgram))
                    {
                        foreach (var (day, ids) in timeProgram)
                        {
                            var values = seed.TimeProgramValues[day == "Saturday" || day == "Sunday" ? "weekend" : "weekday"];
                            device.SetValue(ids[0], values[0]);
                            device.SetValue(ids[1], values[1]);
                        }
                    }
                    if (device.Datapoints != null)
                    {
                        device.SetValues(device.Datapoints);
                    }
                }
            }

            return state;
        }

        /// <summary>
        /// Drops the "_about" notes of the seed file, which the seed's types don't have.
        /// </summary>
        private static void RemoveNotes(JsonNode node)
        {
            if (node is JsonObject obj)
            {
                obj.Remove("_about");
                foreach (var child in obj.Select(a => a.Value).ToList())
                {
                    RemoveNotes(child);
                }
            }
            else if (node is JsonArray array)
            {
                foreach (var child in array)
                {
                    RemoveNotes(child);
                }
            }
        }

        public UserRecord FindUser(string id) => Users.FirstOrDefault(a => a.Id == id);

        public IEnumerable<BuildingRecord> BuildingsOf(UserRecord user) =>
            Buildings.Where(a => a.Users.Any(u => u.UserId == user.Id));

        public BuildingRecord VisibleBuilding(UserRecord user, long buildingId) =>
            BuildingsOf(user).FirstOrDefault(a => a.Id == buildingId);

        public DeviceRecord VisibleDevice(UserRecord user, string uniqueId) =>
            BuildingsOf(user).SelectMany(a => a.Devices).FirstOrDefault(a => a.UniqueId == uniqueId);

        public List<ActionDefinition> ActionsOf(string kind)
        {
            if (!_actions.TryGetValue(kind, out var actions))
            {
                _actions[kind] = actions = new List<ActionDefinition>();
            }
            return actions;
        }

        public List<ActionDefinition> ActionsOf(DeviceRecord device) => ActionsOf(device.Kind);

        /// <summary>
        /// Runs an action on a device: the datapoint the action names takes the "$value$" variable, or
        /// "$mode$" when there is no "$value$". The device takes the value at once, so nothing stays requested.
        /// </summary>
        public void Apply(DeviceRecord device, ActionDefinition action, JsonArray variables)
        {
            var variable = FindVariable(variables, "$value$") ?? FindVariable(variables, "$mode$") ?? variables?.OfType<JsonObject>().FirstOrDefault();
            device.SetValue(action.DataPointId.ToString(), TextOf(variable?["value"]));
        }

        private static JsonObject FindVariable(JsonArray variables, string name) =>
            variables?.OfType<JsonObject>().FirstOrDefault(a => TextOf(a["varName"]) == name);

        /// <summary>
        /// Datapoint values are text: a JSON string as it is, a number or boolean as written.
        /// </summary>
        public static string TextOf(JsonNode node)
        {
            if (node == null)
            {
                return null;
            }
            return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        }

        public ScheduledRecord Schedule(UserRecord owner, DeviceRecord device, ActionDefinition action, JsonArray variables, DateTimeOffset executionTime)
        {
            var record = new ScheduledRecord
            {
                Id = _nextScheduledId++,
                Owner = owner.Id,
                Device = device,
                Action = action,
                Variables = variables,
                ExecutionTime = executionTime
            };
            Scheduled.Add(record);
            return record;
        }

        /// <summary>
        /// Scheduled actions whose time has come are run and leave the list.
        /// </summary>
        public void RunDueActions(DateTimeOffset now)
        {
            foreach (var due in Scheduled.Where(a => a.ExecutionTime <= now).ToList())
            {
                Apply(due.Device, due.Action, due.Variables);
                Scheduled.Remove(due);
            }
        }

        public SiteNode FindSiteNode(BuildingRecord building, long id)
        {
            SiteNode Find(IEnumerable<SiteNode> nodes)
            {
                foreach (var node in nodes ?? Enumerable.Empty<SiteNode>())
                {
                    var found = node.Id == id ? node : Find(node.Children);
                    if (found != null)
                    {
                        return found;
                    }
                }
                return null;
            }
            return Find(building.Site);
        }
    }

    internal sealed class Seed
    {
        public Dictionary<string, Dictionary<string, string[]>> TimeProgramDatapointIds { get; set; }
        public Dictionary<string, string[]> TimeProgramValues { get; set; }
        public Dictionary<string, List<ActionDefinition>> Actions { get; set; }
        public Dictionary<string, Dictionary<string, string>> DatapointDefaults { get; set; }
        public Dictionary<string, SeriesProfile> Series { get; set; }
        public List<string> ControllerNetworks { get; set; }
        public List<UserRecord> Users { get; set; }
        public List<BuildingRecord> Buildings { get; set; }
    }

    internal sealed class ActionDefinition
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int DataPointId { get; set; }
    }

    internal sealed class SeriesProfile
    {
        public double Mean { get; set; }
        public double Seasonal { get; set; }
        public double Daily { get; set; }
    }

    internal sealed class UserRecord
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string GivenName { get; set; }
        public string Surname { get; set; }
        public string DisplayName { get; set; }
        public string Language { get; set; }
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Push tokens by the phone's device identifier.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, string> PushTokens { get; } = new Dictionary<string, string>();
    }

    internal sealed class Assignment
    {
        public string UserId { get; set; }
        public bool IsOwner { get; set; }
    }

    internal sealed class Invitation
    {
        public string Email { get; set; }
        public double DaysAgo { get; set; }
        [JsonIgnore]
        public DateTime Date { get; set; }
    }

    internal sealed class SiteNode
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public bool IsFloor { get; set; }
        public bool IsRoom { get; set; }
        public List<SiteNode> Children { get; set; }
    }

    internal sealed class LogRecord
    {
        public string RecordType { get; set; }
        public double HoursAgo { get; set; }
        public bool Ack { get; set; }
        public bool AutoHeal { get; set; }
        public string DeviceUniqueId { get; set; }
        public string DataPoint { get; set; }
        public string UserName { get; set; }
        public Dictionary<string, string> Texts { get; set; }
        [JsonIgnore]
        public DateTime DateTime { get; set; }
    }

    internal sealed class BuildingRecord
    {
        public long Id { get; set; }
        public string DisplayName { get; set; }
        public string FriendlyName { get; set; }
        public string Description { get; set; }
        public List<Assignment> Users { get; set; } = new List<Assignment>();
        public List<Invitation> Invitations { get; set; } = new List<Invitation>();
        /// <summary>
        /// The floors of the building's site tree (SmartComfort buildings), with their rooms.
        /// </summary>
        public List<SiteNode> Site { get; set; }
        public List<DeviceRecord> Devices { get; set; } = new List<DeviceRecord>();
        public List<LogRecord> Logs { get; set; } = new List<LogRecord>();

        public string Name => string.IsNullOrEmpty(FriendlyName) ? DisplayName : FriendlyName;
    }

    internal sealed class DeviceRecord
    {
        public long Id { get; set; }
        public string UniqueId { get; set; }
        /// <summary>
        /// smartGuard, legacySmartGuard, heatingLoop, smartComfort or room: picks the device's default
        /// datapoints, time program and actions.
        /// </summary>
        public string Kind { get; set; }
        public int SensorTypeId { get; set; }
        public string InstanceName { get; set; }
        public string ConfigKey { get; set; }
        public bool Contract { get; set; }
        public string ParentInstanceId { get; set; }
        /// <summary>
        /// The site node a room sensor is assigned to; other devices belong to the building itself.
        /// </summary>
        public long? RoomId { get; set; }
        public string ConnectivityStatus { get; set; } = "Online";
        public string ExceptionStatus { get; set; } = "None";
        public Dictionary<string, string> Datapoints { get; set; }

        [JsonIgnore]
        public List<LatestValue> Latest { get; set; }
        [JsonIgnore]
        public BuildingRecord Building { get; set; }

        public void SetValues(Dictionary<string, string> values)
        {
            foreach (var (id, value) in values)
            {
                SetValue(id, value);
            }
        }

        public void SetValue(string datapointId, string value)
        {
            var latest = Latest.Find(a => a.DataPointId == datapointId);
            if (latest == null)
            {
                Latest.Add(latest = new LatestValue { DataPointId = datapointId });
            }
            latest.Value = value;
            latest.RequestedValue = null;
        }
    }

    internal sealed class LatestValue
    {
        public string DataPointId { get; set; }
        public string Value { get; set; }
        public string RequestedValue { get; set; }
    }

    internal sealed class ScheduledRecord
    {
        public int Id { get; set; }
        public string Owner { get; set; }
        public DeviceRecord Device { get; set; }
        public ActionDefinition Action { get; set; }
        public JsonArray Variables { get; set; }
        public DateTimeOffset ExecutionTime { get; set; }
    }
}
