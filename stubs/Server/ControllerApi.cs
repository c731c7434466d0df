// Stand-in for the SmartComfort controller's local API (on the controller's own Wi-Fi, no authentication): the
// Wi-Fi networks the controller sees, and the network it is told to join.
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace LormeBex.StandIn.Server
{
    internal static class ControllerApi
    {
        private const string Route = "/api/v1/system/wifi/configuration";

        public static void Map(IEndpointRouteBuilder app, ServerState state)
        {
            // [{"ssid"}], the saved network first.
            app.MapGet(Route, () =>
            {
                lock (state.Gate)
                {
                    var networks = state.ControllerNetworks.Where(a => a != state.SavedSsid);
                    if (state.SavedSsid != null)
                    {
                        networks = networks.Prepend(state.SavedSsid);
                    }
                    return CloudApi.Json(new JsonArray(networks.Select(a => (JsonNode)new JsonObject { ["ssid"] = a }).ToArray()));
                }
            });

            // {"ssid","password"}: the controller keeps it and joins that network.
            app.MapPost(Route, async (HttpContext http) =>
            {
                JsonObject body;
                try
                {
                    body = await JsonNode.ParseAsync(http.Request.Body, new JsonNodeOptions { PropertyNameCaseInsensitive = true }) as JsonObject;
                }
                catch (JsonException)
                {
                    body = null;
                }
                var ssid = ServerState.TextOf(body?["ssid"]);
                if (string.IsNullOrEmpty(ssid))
                {
                    return Results.BadRequest("body must be {ssid, password}");
                }
                lock (state.Gate)
                {
                    state.SavedSsid = ssid;
                    state.SavedPassword = ServerState.TextOf(body["password"]);
                    return Results.Ok();
                }
            });
        }
    }
}
