// Stand-in for the backend cloud API (a server that commands heating devices): the /siteapi, /api/dradedor and
// /userapi routes the app calls, each behind a bearer token whose "oid" claim names the user.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace LormeBex.StandIn.Server
{
    internal static class CloudApi
    {
        private const string UserKey = "standin.user";

        public static void Map(IEndpointRouteBuilder app, ServerState state)
        {
            var api = app.MapGroup("").AddEndpointFilter(async (context, next) =>
            {
                UserRecord user;
                lock (state.Gate)
                {
                    user = Authenticate(context.HttpContext.Request, state);
                }
                if (user == null)
                {
                    return Results.Unauthorized();
                }
                context.HttpContext.Items[UserKey] = user;
                return await next(context);
            });

            MapSites(api, state);
            MapDevices(api, state);
            MapUsers(api, state);
        }

        private static void MapSites(RouteGroupBuilder api, ServerState state)
        {
            api.MapGet("/siteapi/dradedor/sites-buildings", (HttpContext http) =>
            {
                var me = Me(http);
                lock (state.Gate)
                {
                    return Json(new JsonArray(state.BuildingsOf(me).OrderBy(a => a.Id).Select(a => (JsonNode)BuildingJson(state, a, me)).ToArray()));
                }
            });

            api.MapGet("/siteapi/buildings/{buildingId:long}/log", (HttpContext http, long buildingId, int? page, int? pageSize, string type, string from, string to) =>
            {
                var me = Me(http);
                DateTimeOffset? fromDate = ParseDate(from), toDate = ParseDate(to);
                if ((from != null && fromDate == null) || (to != null && toDate == null))
                {
                    return Results.BadRequest("from and to must be dates");
                }
                int pageNumber = Math.Max(page ?? 1, 1), size = Math.Max(pageSize ?? 50, 1);
                lock (state.Gate)
                {
                    var building = state.VisibleBuilding(me, buildingId);
                    if (building == null)
                    {
                        return Results.NotFound();
                    }
                    var logs = building.Logs
                        .Where(a => string.IsNullOrEmpty(type) || type == "All" || a.RecordType == type)
                        .Where(a => (fromDate == null || a.DateTime >= fromDate.Value.UtcDateTime) && (toDate == null || a.DateTime <= toDate.Value.UtcDateTime))
                        .OrderByDescending(a => a.DateTime)
                        .ToList();
                    return Json(new JsonObject
                    {
                        ["data"] = new JsonArray(logs.Skip((pageNumber - 1) * size).Take(size).Select(a => (JsonNode)LogJson(building, a)).ToArray()),
                        ["total"] = logs.Count
                    });
                }
            });

            api.MapPost("/siteapi/dradedor/datapoints", async (HttpContext http) =>
            {
                var me = Me(http);
                if (await ReadJson(http) is not JsonObject request || request["parameters"] is not JsonObject parameters)
                {
                    return Results.BadRequest("body must be {from, to, interval, parameters}");
                }
                var from = ParseDate(ServerState.TextOf(request["from"]));
                var to = ParseDate(ServerState.TextOf(request["to"]));
                var step = ParseDuration(ServerState.TextOf(request["interval"]));
                if (from == null || to == null || step == null || to < from)
                {
                    return Results.BadRequest("from, to and interval (ISO 8601 duration) are needed");
                }
                var buckets = EnergySeries.Buckets(from.Value, to.Value, step.Value);
                if (buckets == null)
                {
                    return Results.BadRequest("too many intervals");
                }

                var result = new JsonArray();
                lock (state.Gate)
                {
                    foreach (var (uniqueId, ids) in parameters)
                    {
                        var device = state.VisibleDevice(me, uniqueId);
                        if (device == null)
                        {
                            return Results.NotFound($"no device {uniqueId}");
                        }
                        var data = new JsonObject();
                        foreach (var parameterId in (ids as JsonArray ?? new JsonArray()).Select(ServerState.TextOf))
                        {
                            if (parameterId != null && state.Series.TryGetValue(parameterId, out var profile))
                            {
                                data[$"{uniqueId}-{parameterId}"] = EnergySeries.Values(profile, uniqueId, buckets, step.Value);
                            }
                        }
                        result.Add(data);
                    }
                }
                return Json(result);
            });

            api.MapGet("/siteapi/buildings/{buildingId:long}", (HttpContext http, long buildingId) =>
            {
                var me = Me(http);
                lock (state.Gate)
                {
                    var building = state.VisibleBuilding(me, buildingId);
                    if (building != null)
                    {
                        return Json(new JsonObject
                        {
                            ["id"] = building.Id,
                            ["name"] = building.Name,
                            ["displayName"] = building.DisplayName,
                            ["description"] = building.Description,
                            ["isFloor"] = false,
                            ["isRoom"] = false,
                            ["children"] = new JsonArray(building.Site.Select(a => (JsonNode)SiteJson(a)).ToArray())
                        });
                    }
                    var node = state.BuildingsOf(me).Select(a => state.FindSiteNode(a, buildingId)).FirstOrDefault(a => a != null);
                    return node == null ? Results.NotFound() : Json(SiteJson(node));
                }
            });

            // Renames (friendlyName) or describes (description) a building or a node of its site tree.
            api.MapPatch("/siteapi/buildings/{buildingId:long}", async (HttpContext http, long buildingId) =>
            {
                var me = Me(http);
                if (await ReadJson(http) is not JsonObject body || (!body.ContainsKey("friendlyName") && !body.ContainsKey("description")))
                {
                    return Results.BadRequest("body must be {friendlyName} or {description}");
                }
                lock (state.Gate)
                {
                    var building = state.VisibleBuilding(me, buildingId);
                    if (building != null)
                    {
                        if (body.ContainsKey("friendlyName"))
                        {
                            building.FriendlyName = ServerState.TextOf(body["friendlyName"]);
                        }
                        if (body.ContainsKey("description"))
                        {
                            building.Description = ServerState.TextOf(body["description"]);
                        }
                        return Results.Ok();
                    }
                    var node = state.BuildingsOf(me).Select(a => state.FindSiteNode(a, buildingId)).FirstOrDefault(a => a != null);
                    if (node == null)
                    {
                        return Results.NotFound();
                    }
                    if (body.ContainsKey("friendlyName"))
                    {
                        node.Name = ServerState.TextOf(body["friendlyName"]);
                    }
                    if (body.ContainsKey("description"))
                    {
                        node.Description = ServerState.TextOf(body["description"]);
                    }
                    return Results.Ok();
                }
            });

            api.MapGet("/siteapi/dradedor/buildings/{buildingId:long}/assigned-users-groups", (HttpContext http, long buildingId) =>
            {
                var me = Me(http);
                lock (state.Gate)
                {
                    var building = state.VisibleBuilding(me, buildingId);
                    if (building == null)
                    {
                        return Results.NotFound();
                    }
                    var users = building.Users
                        .Select(a => (Assignment: a, User: state.FindUser(a.UserId)))
                        .Where(a => a.User != null)
                        .Select(a => (JsonNode)new JsonObject
                        {
                            ["buildingId"] = building.Id,
                            ["isOwner"] = a.Assignment.IsOwner,
                            ["id"] = a.User.Id,
                            ["displayName"] = a.User.DisplayName,
                            ["type"] = "User",
                            ["email"] = a.User.Email,
                            ["givenName"] = a.User.GivenName,
                            ["surName"] = a.User.Surname,
                            ["isStaff"] = false
                        });
                    return Json(new JsonArray(users.ToArray()));
                }
            });

            api.MapGet("/siteapi/dradedor/buildings/{buildingId:long}/invited-users", (HttpContext http, long buildingId) =>
            {
                var me = Me(http);
                lock (state.Gate)
                {
                    var building = state.VisibleBuilding(me, buildingId);
                    if (building == null)
                    {
                        return Results.NotFound();
                    }
                    return Json(new JsonArray(building.Invitations.Select(a => (JsonNode)new JsonObject
                    {
                        ["email"] = a.Email,
                        ["invitationDate"] = Utc(a.Date)
                    }).ToArray()));
                }
            });

            // Owners invite by e-mail; an address already invited or assigned is a conflict and nothing is added.
            api.MapPost("/siteapi/dradedor/buildings/{buildingId:long}/invite-users", async (HttpContext http, long buildingId) =>
            {
                var me = Me(http);
                if (await ReadJson(http) is not JsonArray body)
                {
                    return Results.BadRequest("body must be [{email, permissions}]");
                }
                var emails = body.Select(a => ServerState.TextOf(a?["email"])?.Trim()).ToList();
                if (emails.Count == 0 || emails.Any(string.IsNullOrEmpty))
                {
                    return Results.BadRequest("every invitation needs an email");
                }
                lock (state.Gate)
                {
                    var building = state.VisibleBuilding(me, buildingId);
                    if (building == null)
                    {
                        return Results.NotFound();
                    }
                    if (!IsOwner(building, me))
                    {
                        return Results.StatusCode(StatusCodes.Status403Forbidden);
                    }
                    var taken = building.Invitations.Select(a => a.Email)
                        .Concat(building.Users.Select(a => state.FindUser(a.UserId)?.Email).Where(a => a != null));
                    var conflict = emails.FirstOrDefault(e => taken.Any(t => string.Equals(t, e, StringComparison.OrdinalIgnoreCase)));
                    if (conflict != null || emails.Distinct(StringComparer.OrdinalIgnoreCase).Count() != emails.Count)
                    {
                        return Results.Conflict($"{conflict ?? "an address"} is already invited or assigned");
                    }
                    building.Invitations.AddRange(emails.Select(e => new Invitation { Email = e, Date = DateTime.UtcNow }));
                    return Results.Ok();
                }
            });

            api.MapPut("/siteapi/dradedor/buildings/{buildingId:long}/users-groups/unassign", async (HttpContext http, long buildingId) =>
            {
                var me = Me(http);
                if (await ReadJson(http) is not JsonObject body)
                {
                    return Results.BadRequest("body must be {groupIds, userIds}");
                }
                var userIds = (body["userIds"] as JsonArray ?? new JsonArray()).Select(ServerState.TextOf).ToList();
                lock (state.Gate)
                {
                    var building = state.VisibleBuilding(me, buildingId);
                    if (building == null)
                    {
                        return Results.NotFound();
                    }
                    if (!IsOwner(building, me))
                    {
                        return Results.StatusCode(StatusCodes.Status403Forbidden);
                    }
                    return building.Users.RemoveAll(a => userIds.Contains(a.UserId)) == 0 ? Results.NotFound("no such user in the building") : Results.Ok();
                }
            });

            api.MapPut("/siteapi/dradedor/buildings/{buildingId:long}/users/me/unassign", (HttpContext http, long buildingId) =>
            {
                var me = Me(http);
                lock (state.Gate)
                {
                    var building = state.VisibleBuilding(me, buildingId);
                    if (building == null)
                    {
                        return Results.NotFound();
                    }
                    building.Users.RemoveAll(a => a.UserId == me.Id);
                    return Results.Text($"User {me.Id} unassigned from building {building.Id}");
                }
            });

            // Claims the building whose device has this gdi (the device's unique id) for the caller, as owner.
            api.MapPut("/siteapi/dradedor/buildings/setowner/{gdi}", (HttpContext http, string gdi) =>
            {
                var me = Me(http);
                lock (state.Gate)
                {
                    var building = state.Buildings.FirstOrDefault(a => a.Devices.Any(d => d.UniqueId == gdi));
                    if (building == null)
                    {
                        return Results.NotFound($"no device {gdi}");
                    }
                    if (building.Users.Any(a => a.UserId == me.Id))
                    {
                        return Results.Conflict($"building {building.Id} is already assigned");
                    }
                    building.Users.Add(new Assignment { UserId = me.Id, IsOwner = true });
                    building.Invitations.RemoveAll(a => string.Equals(a.Email, me.Email, StringComparison.OrdinalIgnoreCase));
                    return Results.Ok();
                }
            });
        }

        private static void MapDevices(RouteGroupBuilder api, ServerState state)
        {
            // wholeHierarchy=true comes with the call; the answer is the instance itself.
            api.MapGet("/api/dradedor/sensor-instances/{uniqueId}", (HttpContext http, string uniqueId) =>
            {
                var me = Me(http);
                lock (state.Gate)
                {
                    var device = state.VisibleDevice(me, uniqueId);
                    return device == null ? Results.NotFound() : Json(SensorInstanceJson(device));
                }
            });

            api.MapGet("/api/dradedor/sensor-instances/{buildingId:long}/assigned", (HttpContext http, long buildingId) =>
            {
                var me = Me(http);
                lock (state.Gate)
                {
                    var building = state.VisibleBuilding(me, buildingId);
                    return building == null
                        ? Results.NotFound()
                        : Json(new JsonArray(building.Devices.Select(a => (JsonNode)SensorInstanceJson(a)).ToArray()));
                }
            });

            api.MapPut("/api/dradedor/sensor-instances/{id:long}", async (HttpContext http, long id) =>
            {
                var me = Me(http);
                var body = await ReadJson(http) as JsonObject;
                var name = ServerState.TextOf(body?["instanceName"]) ?? ServerState.TextOf(body?["appName"]);
                if (string.IsNullOrWhiteSpace(name))
                {
                    return Results.BadRequest("body must be {instanceName, appName}");
                }
                lock (state.Gate)
                {
                    var device = state.BuildingsOf(me).SelectMany(a => a.Devices).FirstOrDefault(a => a.Id == id);
                    if (device == null)
                    {
                        return Results.NotFound();
                    }
                    device.InstanceName = name;
                    return Results.Ok();
                }
            });

            api.MapGet("/api/dradedor/sensor-instances/{uniqueId}/latest-datapoint-values-grouped", (HttpContext http, string uniqueId) =>
            {
                var me = Me(http);
                lock (state.Gate)
                {
                    var device = state.VisibleDevice(me, uniqueId);
                    return device == null ? Results.NotFound() : Json(LatestJson(device.Latest));
                }
            });

            // datapoints is one path segment holding comma-separated ids.
            api.MapGet("/api/dradedor/sensor-instances/{uniqueId}/datapoints/v1/{datapoints}", (HttpContext http, string uniqueId, string datapoints) =>
            {
                var me = Me(http);
                var ids = datapoints.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                lock (state.Gate)
                {
                    var device = state.VisibleDevice(me, uniqueId);
                    return device == null ? Results.NotFound() : Json(LatestJson(device.Latest.Where(a => ids.Contains(a.DataPointId))));
                }
            });

            api.MapGet("/api/dradedor/sensor-instances/{uniqueId}/actions", (HttpContext http, string uniqueId) =>
            {
                var me = Me(http);
                lock (state.Gate)
                {
                    var device = state.VisibleDevice(me, uniqueId);
                    return device == null
                        ? Results.NotFound()
                        : Json(new JsonArray(state.ActionsOf(device).Select(a => (JsonNode)new JsonObject
                        {
                            ["id"] = a.Id,
                            ["name"] = a.Name,
                            ["dataPointId"] = a.DataPointId
                        }).ToArray()));
                }
            });

            api.MapPost("/api/dradedor/invoke-action", async (HttpContext http) =>
            {
                var me = Me(http);
                if (await ReadJson(http) is not JsonObject request)
                {
                    return Results.BadRequest("body must be {uniqueId, actionId, variables}");
                }
                lock (state.Gate)
                {
                    var (device, action, error) = FindAction(state, me, request);
                    if (error != null)
                    {
                        return error;
                    }
                    state.Apply(device, action, request["variables"] as JsonArray);
                    return Results.Ok();
                }
            });

            // Every item is checked before any is scheduled; a time without offset is the server's local time.
            api.MapPost("/api/dradedor/action-scheduling", async (HttpContext http) =>
            {
                var me = Me(http);
                if (await ReadJson(http) is not JsonArray requests || requests.Count == 0)
                {
                    return Results.BadRequest("body must be [{uniqueId, actionId, variables, executionDateTime}]");
                }
                lock (state.Gate)
                {
                    var checkedItems = new List<(DeviceRecord Device, ActionDefinition Action, JsonArray Variables, DateTimeOffset Time)>();
                    foreach (var request in requests.OfType<JsonObject>())
                    {
                        var (device, action, error) = FindAction(state, me, request);
                        if (error != null)
                        {
                            return error;
                        }
                        var time = ParseDate(ServerState.TextOf(request["executionDateTime"]), DateTimeStyles.AssumeLocal);
                        if (time == null)
                        {
                            return Results.BadRequest("executionDateTime must be a date");
                        }
                        checkedItems.Add((device, action, (request["variables"] as JsonArray)?.DeepClone() as JsonArray, time.Value));
                    }
                    var responses = checkedItems.Select(item =>
                    {
                        var record = state.Schedule(me, item.Device, item.Action, item.Variables, item.Time);
                        return (JsonNode)new JsonObject
                        {
                            ["type"] = "ScheduledAction",
                            ["taskId"] = $"{record.Device.UniqueId}|{record.Action.Id}|{record.ExecutionTime.ToUnixTimeSeconds()}",
                            ["status"] = "Scheduled",
                            ["message"] = $"{record.Action.Name} scheduled for {Local(record.ExecutionTime)}"
                        };
                    }).ToArray();
                    return Json(new JsonArray(responses));
                }
            });

            api.MapGet("/api/dradedor/my-scheduled-actions", (HttpContext http) =>
            {
                var me = Me(http);
                lock (state.Gate)
                {
                    return Json(new JsonArray(state.Scheduled.Where(a => a.Owner == me.Id).OrderBy(a => a.Id).Select(a => (JsonNode)new JsonObject
                    {
                        ["id"] = a.Id,
                        ["deviceId"] = a.Device.UniqueId,
                        ["deviceName"] = a.Device.InstanceName,
                        ["executionDateTime"] = Local(a.ExecutionTime),
                        ["actionId"] = a.Action.Id,
                        ["actionName"] = a.Action.Name,
                        ["additionalInformation"] = a.Variables?.DeepClone(),
                        ["logicAppWorkflowName"] = "scheduled-action",
                        ["owner"] = a.Owner,
                        ["dataPointId"] = a.Action.DataPointId.ToString(),
                        ["tenant"] = "lormebex"
                    }).ToArray()));
                }
            });

            api.MapDelete("/api/dradedor/my-scheduled-actions/{id:int}", (HttpContext http, int id) =>
            {
                var me = Me(http);
                lock (state.Gate)
                {
                    return state.Scheduled.RemoveAll(a => a.Id == id && a.Owner == me.Id) == 0 ? Results.NotFound() : Results.Ok();
                }
            });
        }

        private static void MapUsers(RouteGroupBuilder api, ServerState state)
        {
            api.MapGet("/userapi/users/me", (HttpContext http) =>
            {
                var me = Me(http);
                lock (state.Gate)
                {
                    return Json(new JsonObject
                    {
                        ["id"] = me.Id,
                        ["email"] = me.Email,
                        ["displayName"] = me.DisplayName,
                        ["givenName"] = me.GivenName,
                        ["jobTitle"] = null,
                        ["department"] = null,
                        ["companyName"] = null,
                        ["surname"] = me.Surname,
                        ["mobilePhone"] = null,
                        ["number"] = null,
                        ["state"] = null,
                        ["tenant"] = "lormebex",
                        ["signature"] = null,
                        ["claims"] = null,
                        ["language"] = me.Language,
                        ["activate"] = true,
                        ["identities"] = new JsonArray(new JsonObject
                        {
                            ["signInType"] = "emailAddress",
                            ["issuer"] = "lormebex.onmicrosoft.com",
                            ["issuerAssignedId"] = me.Email,
                            ["@odata.type"] = "microsoft.graph.objectIdentity"
                        }),
                        ["creationType"] = "LocalAccount",
                        ["createDate"] = Utc(me.CreateDate),
                        ["modifyBy"] = null,
                        ["isAdmin"] = false
                    });
                }
            });

            // Removes the caller's own account: its building assignments, scheduled actions and push tokens go too.
            api.MapDelete("/userapi/dradedor/users/remove/{userId}", (HttpContext http, string userId) =>
            {
                var me = Me(http);
                if (userId != me.Id)
                {
                    return Results.StatusCode(StatusCodes.Status403Forbidden);
                }
                lock (state.Gate)
                {
                    foreach (var building in state.Buildings)
                    {
                        building.Users.RemoveAll(a => a.UserId == me.Id);
                    }
                    state.Scheduled.RemoveAll(a => a.Owner == me.Id);
                    state.Users.Remove(me);
                    return Results.Ok();
                }
            });

            // ATTACH keeps the token for the phone's device identifier, DETACH drops it.
            api.MapPost("/userapi/notifications", async (HttpContext http) =>
            {
                var me = Me(http);
                var body = await ReadJson(http) as JsonObject;
                var token = ServerState.TextOf(body?["token"]);
                var device = ServerState.TextOf(body?["deviceIdentifier"]) ?? token;
                var operation = ServerState.TextOf(body?["operation"]);
                if (string.IsNullOrEmpty(device) || (operation != "ATTACH" && operation != "DETACH" && operation != "0" && operation != "1"))
                {
                    return Results.BadRequest("body must be {token, deviceIdentifier, operation: ATTACH|DETACH}");
                }
                lock (state.Gate)
                {
                    if (operation == "ATTACH" || operation == "0")
                    {
                        me.PushTokens[device] = token;
                    }
                    else
                    {
                        me.PushTokens.Remove(device);
                    }
                    return Results.Ok();
                }
            });
        }

        #region Authentication

        /// <summary>
        /// The user is the "oid" claim of the bearer token, an unsigned JWT whose signature is not checked.
        /// </summary>
        private static UserRecord Authenticate(HttpRequest request, ServerState state)
        {
            string header = request.Headers.Authorization;
            if (header == null || !header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            var parts = header.Substring("Bearer ".Length).Trim().Split('.');
            if (parts.Length < 2)
            {
                return null;
            }
            try
            {
                var payload = parts[1].Replace('-', '+').Replace('_', '/');
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                var claims = JsonNode.Parse(Convert.FromBase64String(payload)) as JsonObject;
                var oid = ServerState.TextOf(claims?["oid"]);
                return oid == null ? null : state.FindUser(oid);
            }
            catch (Exception e) when (e is FormatException || e is JsonException || e is InvalidOperationException)
            {
                return null;
            }
        }

        private static UserRecord Me(HttpContext http) => (UserRecord)http.Items[UserKey];

        private static bool IsOwner(BuildingRecord building, UserRecord user) =>
            building.Users.Any(a => a.UserId == user.Id && a.IsOwner);

        #endregion

        #region JSON shapes

        private static JsonObject BuildingJson(ServerState state, BuildingRecord building, UserRecord me) => new JsonObject
        {
            ["isOwner"] = IsOwner(building, me),
            ["devices"] = new JsonArray(building.Devices.Select(a => (JsonNode)DeviceJson(state, a)).ToArray()),
            ["id"] = building.Id,
            ["displayName"] = building.DisplayName,
            ["description"] = building.Description,
            ["hasError"] = false,
            ["friendlyName"] = building.FriendlyName
        };

        private static JsonObject DeviceJson(ServerState state, DeviceRecord device) => new JsonObject
        {
            ["id"] = device.Id,
            ["sensorTypeId"] = device.SensorTypeId,
            ["uniqueId"] = device.UniqueId,
            ["instanceName"] = device.InstanceName,
            ["latestDataPoints"] = LatestJson(device.Latest),
            ["scheduledActions"] = new JsonArray(state.Scheduled.Where(a => a.Device == device).Select(a => (JsonNode)new JsonObject
            {
                ["id"] = a.Id,
                ["executionDateTime"] = Local(a.ExecutionTime),
                ["actionName"] = a.Action.Name,
                ["dataPointId"] = a.Action.DataPointId.ToString()
            }).ToArray()),
            ["configKey"] = device.ConfigKey,
            ["contract"] = device.Contract,
            ["parentInstanceId"] = device.ParentInstanceId
        };

        private static JsonArray LatestJson(IEnumerable<LatestValue> values) =>
            new JsonArray(values.Select(a => (JsonNode)new JsonObject
            {
                ["dataPointId"] = a.DataPointId,
                ["value"] = a.Value,
                ["requestedValue"] = a.RequestedValue
            }).ToArray());

        private static JsonObject SensorInstanceJson(DeviceRecord device) => new JsonObject
        {
            ["id"] = device.Id,
            ["sensorTypeId"] = device.SensorTypeId,
            ["uniqueId"] = device.UniqueId,
            ["connectivityStatus"] = device.ConnectivityStatus,
            ["exceptionStatus"] = device.ExceptionStatus,
            ["buildingId"] = device.RoomId ?? device.Building.Id
        };

        private static JsonObject SiteJson(SiteNode node) => new JsonObject
        {
            ["id"] = node.Id,
            ["name"] = node.Name,
            ["displayName"] = node.DisplayName,
            ["description"] = node.Description,
            ["isFloor"] = node.IsFloor,
            ["isRoom"] = node.IsRoom,
            ["children"] = node.Children == null ? null : new JsonArray(node.Children.Select(a => (JsonNode)SiteJson(a)).ToArray())
        };

        private static JsonObject LogJson(BuildingRecord building, LogRecord log) => new JsonObject
        {
            ["ack"] = log.Ack,
            ["autoHeal"] = log.AutoHeal,
            ["ackedReason"] = log.Ack ? "Acknowledged by service" : null,
            ["data"] = new JsonObject(),
            ["dataPoint"] = log.DataPoint,
            ["dateTime"] = Utc(log.DateTime),
            ["deviceUniqueId"] = log.DeviceUniqueId,
            ["information"] = log.Texts != null && log.Texts.TryGetValue("en", out var text) ? text : null,
            ["isStaff"] = false,
            ["mappedException"] = null,
            ["recordType"] = log.RecordType,
            ["userName"] = log.UserName,
            ["buildingId"] = building.Id,
            ["texts"] = log.Texts == null ? null : new JsonObject(log.Texts.Select(a => KeyValuePair.Create(a.Key, (JsonNode)a.Value)))
        };

        #endregion

        #region Helpers

        private static (DeviceRecord Device, ActionDefinition Action, IResult Error) FindAction(ServerState state, UserRecord me, JsonObject request)
        {
            var uniqueId = ServerState.TextOf(request["uniqueId"]);
            var actionId = ServerState.TextOf(request["actionId"]);
            var device = uniqueId == null ? null : state.VisibleDevice(me, uniqueId);
            if (device == null)
            {
                return (null, null, Results.NotFound($"no device {uniqueId}"));
            }
            var action = state.ActionsOf(device).FirstOrDefault(a => a.Id == actionId);
            if (action == null)
            {
                return (null, null, Results.NotFound($"device {uniqueId} has no action {actionId}"));
            }
            return (device, action, null);
        }

        private static async Task<JsonNode> ReadJson(HttpContext http)
        {
            try
            {
                return await JsonNode.ParseAsync(http.Request.Body, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static readonly JsonSerializerOptions Output = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(Output), "application/json; charset=utf-8");

        private static DateTimeOffset? ParseDate(string text, DateTimeStyles styles = DateTimeStyles.AssumeUniversal) =>
            DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, styles, out var date) ? date : null;

        private static readonly Regex DurationPattern = new Regex(@"^P(?:(\d+)D)?(?:T(?:(\d+)H)?(?:(\d+)M)?(?:(\d+)S)?)?$", RegexOptions.IgnoreCase);

        /// <summary>
        /// An ISO 8601 duration in days, hours, minutes and seconds, e.g. "PT24h" or "P1d".
        /// </summary>
        private static TimeSpan? ParseDuration(string text)
        {
            var match = text == null ? Match.Empty : DurationPattern.Match(text);
            if (!match.Success)
            {
                return null;
            }
            double Part(int group) => match.Groups[group].Success ? double.Parse(match.Groups[group].Value, CultureInfo.InvariantCulture) : 0;
            var duration = TimeSpan.FromDays(Part(1)) + TimeSpan.FromHours(Part(2)) + TimeSpan.FromMinutes(Part(3)) + TimeSpan.FromSeconds(Part(4));
            return duration > TimeSpan.Zero ? duration : null;
        }

        private static string Utc(DateTime date) => DateTime.SpecifyKind(date, DateTimeKind.Utc).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);

        private static string Local(DateTimeOffset date) => date.ToLocalTime().ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture);

        #endregion
    }
}
