/*
 * Wraps the app's REST back end in typed async calls that return FluentResults values instead of
 * throwing. The constructor builds one HttpClient, hands GetToken to the handler that wraps each
 * request, and creates four Refit endpoint clients that all share that client. Most public methods
 * pass a request lambda to ApiResponseCall, which checks connectivity, runs the request under one
 * shared Polly retry policy and turns the outcome into Ok or Fail. Sign-in, sign-up and sign-out
 * go straight to the B2C service. The push-token methods skip the wrapper and catch exceptions
 * themselves.
 */
using FluentResults;
using LormeBex.Core.Common;
using LormeBex.Core.IOC;
using LormeBex.Core.Logging;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api.Endpoints;
using LormeBex.Core.Service.Api.HttpHandlers;
using LormeBex.Core.Service.Api.JsonConverters;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.Service.Api.Response.JsonConverters;
using Polly;
using Polly.Retry;
using Refit;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace LormeBex.Core.Service.Api
{
    [Preserve(AllMembers = true)]
    public class ApiService : IApiService
    {
        private readonly ILogger Logger = Serilog.Log.Logger.ForSource<ApiService>();
        private readonly IUserApiEndpoint _userApi;
        private readonly ISitesAndBuildingsApiEndpoint _buildingsApi;
        private readonly IDeviceApiEndpoint _deviceApi;
        private readonly IInstallationAppEndpoint _installationAppEndpoint;
        /// <summary>
        /// Used by GetToken on each outgoing request and by the public sign-in, sign-up and
        /// sign-out methods.
        /// </summary>
        private readonly B2CAuthenticationService _authService;
        /// <summary>
        /// The one client behind all four endpoints, so CancelPendingRequests in SignOutAsync stops
        /// in-flight requests of every endpoint at once.
        /// </summary>
        private readonly HttpClient _client;
        /// <summary>
        /// Built once and shared by every ApiResponseCall; it handles any exception type and allows
        /// 3 retries, so a request can be attempted up to 4 times.
        /// </summary>
        private readonly AsyncRetryPolicy _asyncRetryPolicy;

        public ApiService(B2CAuthenticationService authenticationService)
        {
            _authService = authenticationService;
            // The 120-second timeout applies to each attempt separately, so with retries one call
            // can take close to 4 × 120 seconds before it reports failure.
            _client = new HttpClient(new AuthHeaderHandler(GetToken))
            {
                BaseAddress = new Uri(Settings.Instance.ApiUrl),
                Timeout = TimeSpan.FromSeconds(120),
            };
            // The endpoints must be created after _client is set, because Create passes _client to
            // RestService.For.
            _userApi = Create<IUserApiEndpoint>();
            _buildingsApi = Create<ISitesAndBuildingsApiEndpoint>();
            _deviceApi = Create<IDeviceApiEndpoint>();
            _installationAppEndpoint= Create<IInstallationAppEndpoint>();

            _asyncRetryPolicy = Policy.Handle<Exception>().RetryAsync(3, (ex, i) =>
            {
                // Refit's ApiException carries the request Uri, so only the Uri and message are
                // logged. Any other exception is logged in full with the retry number, which Polly
                // starts at 1.
                if (ex is ApiException apiEx)
                {
                    Logger.Error("Retrying {Uri}. Reason: {Message}", apiEx.Uri, apiEx.Message);
                }
                else
                {
                    Logger.Error(ex, $"Retry count #{i}");
                }
            });
        }

        /// <summary>
        /// Token source for the request handler. When signed out it returns an empty string without
        /// touching storage. Otherwise it first awaits SignInAsync, then reads the token stored
        /// under "auth_token". The sign-in Result is discarded, so a failed sign-in still falls
        /// through to whatever token is stored.
        /// </summary>
        private async Task<string> GetToken()
        {
            if (_authService.IsSignedOut)
            {
                return string.Empty;
            }
            await _authService.SignInAsync().ConfigureAwait(false);
            return await SecureStorage.GetAsync("auth_token").ConfigureAwait(false);
        }

        /// <summary>
        /// Each endpoint gets its own options object, but all four have the same content.
        /// System.Text.Json uses the first converter in the list that can handle a type. The four
        /// custom converters therefore win over JsonStringEnumConverter, which only takes enums
        /// they do not handle.
        /// </summary>
        private TApiEndpoint Create<TApiEndpoint>()
        {
            var options = new JsonSerializerOptions()
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                WriteIndented = true,
            };
            options.Converters.Add(new SensorAvailabilityConverter());
            options.Converters.Add(new ParameterRequestConverter());
            options.Converters.Add(new ParameterDataConverter());
            options.Converters.Add(new SchedulingActionResponseConverter());
            options.Converters.Add(new JsonStringEnumConverter());

            var settings = new RefitSettings
            {
                ContentSerializer = new SystemTextJsonContentSerializer(options)
            };
            return RestService.For<TApiEndpoint>(
                _client,
                settings);
        }


        /// <summary>
        /// Only NetworkAccess.Internet counts as connected; any other state fails at once with a
        /// ConnectionError and no request is sent.
        /// </summary>
        Result CheckInternetConnection()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return Result.Fail(new ConnectionError());
            }
            return Result.Ok();
        }

        /// <summary>
        /// ExecuteAndCaptureAsync does not throw. After the last failed attempt its FinalException
        /// is wrapped in an ApiError. When offline, the failed non-generic Result is returned as
        /// Result&lt;T&gt; and carries the ConnectionError.
        /// </summary>
        async Task<Result<T>> ApiResponseCall<T>(Func<Task<T>> requestTask)
        {
            var connectionCheck = CheckInternetConnection();
            if (connectionCheck.IsSuccess)
            {
                var response = await _asyncRetryPolicy
                .ExecuteAndCaptureAsync(requestTask)
                .ConfigureAwait(false);

                return response.Outcome == OutcomeType.Successful ? Result.Ok(response.Result) : Result.Fail(new ApiError(response.FinalException));
            }
            return connectionCheck;
        }

        /// <summary>
        /// Same body as the overload above. C# prefers a candidate that needs no default arguments,
        /// so calls that pass only a lambda bind to the one-parameter overload.
        /// </summary>
        async Task<Result<T>> ApiResponseCall<T>(Func<Task<T>> requestTask,
            int retryCount = 3)
        {
            var connectionCheck = CheckInternetConnection();
            if (connectionCheck.IsSuccess)
            {
                var response = await _asyncRetryPolicy
                .ExecuteAndCaptureAsync(requestTask)
                .ConfigureAwait(false);

                return response.Outcome == OutcomeType.Successful ? Result.Ok(response.Result) : Result.Fail(new ApiError(response.FinalException));
            }
            return connectionCheck;
        }

        /// <summary>
        /// For requests with no response value; success becomes a value-less Ok.
        /// </summary>
        async Task<Result> ApiResponseCall(Func<Task> requestTask)
        {
            var connectionCheck = CheckInternetConnection();
            if (connectionCheck.IsSuccess)
            {
                var response = await _asyncRetryPolicy
                .ExecuteAndCaptureAsync(requestTask)
                .ConfigureAwait(false);
                return response.Outcome == OutcomeType.Successful ? Result.Ok() : Result.Fail(new ApiError(response.FinalException));
            }
            return connectionCheck;
        }

        public async Task<Result<Model.UserContext>> SignInAsync()
        {
            // Not routed through ApiResponseCall, so there is no connectivity check and no retry.
            return await _authService.SignInAsync().ConfigureAwait(false);
        }

        public async Task<Result<Model.UserContext>> SignOutAsync()
        {
            // Runs before sign-out so that requests started under the old session are cancelled.
            // They end in cancellation exceptions, which the retry policy handles like any other.
            _client.CancelPendingRequests();
            return await _authService.SignOutAsync().ConfigureAwait(false);
        }

        public async Task<Result<Model.UserContext>> SignUpAsync()
        {
            return await _authService.SignUpAsync().ConfigureAwait(false);
        }

        public async Task<Result<List<ActionResponse>>> GetSensorActionsAsync(string sensorId)
        {
            return await ApiResponseCall(() => _deviceApi.GetActions(sensorId)).ConfigureAwait(false);
        }

        public async Task<Result<List<ParameterGroup>>> GetParametersAsync(string uniqueId)
        {
            return await ApiResponseCall(() => _buildingsApi.GetParameters(uniqueId))
                .ConfigureAwait(false);
        }
        /// <summary>
        /// The endpoint returns a list of groups, each with its own Datapoints. They are flattened
        /// in order, so groups with 3 and 2 datapoints give one list of 5.
        /// </summary>
        public async Task<Result<List<Datapoint>>> GetParametersDataAsync(ParametersRequest parameters)
        {
            var response = await ApiResponseCall(() => _buildingsApi.GetDatapoints(parameters))
                .ConfigureAwait(false);
            Result<List<Datapoint>> result = null;
            if (response.IsSuccess)
            {
                List<Datapoint> datapoints = new List<Datapoint>();
                response.Value.ForEach(item => datapoints.AddRange(item.Datapoints));
                result = Result.Ok(datapoints);
            }
            else
            {
                // The errors are copied into a Result<List<Datapoint>> with no value.
                result = response.ToResult();
            }
            return result;
        }

        async Task<Result<List<SensorAdditionalFields>>> GetAdditionalFieldsForSensorAsync(string sensorId)
        {
            return await ApiResponseCall(() => _deviceApi.GetAdditionalFields(sensorId))
            .ConfigureAwait(false);
        }

        /// <summary>
        /// All lookups run at once. Task.WhenAll keeps results in input order, so results[i]
        /// belongs to sensorIds[i], and a repeated id sends its own request. Failed sensors are
        /// logged and left out. The final ToResult always gives Ok, even when every lookup failed
        /// or no ids were passed; in that case the dictionary is empty.
        /// </summary>
        public async Task<Result<Dictionary<string, List<SensorAdditionalFields>>>> GetAdditionalFields(params string[] sensorIds)
        {
            var result = new Dictionary<string, List<SensorAdditionalFields>>();

            var results = await Task.WhenAll(sensorIds.Select(GetAdditionalFieldsForSensorAsync));

            for (var i = 0; i < sensorIds.Length; i++)
            {
                var sensorId = sensorIds[i];
                var sensorResult = results[i];

                if (sensorResult.IsSuccess)
                {
                    // For a duplicate id only the first successful response is kept. Later
                    // responses are only compared with it, logged if they differ, never merged.
                    if(result.TryGetValue(sensorId, out List<SensorAdditionalFields> current))
                    {
                        var additionalFields = sensorResult.Value;
                        // The lists hold the same distinct items exactly when their intersection
                        // is as large as their union, using the element type's own equality. For
                        // example, {A,B} and {B,A} give 2 and 2, so nothing is logged. {A,B} and
                        // {A,C} give 1 and 3, so the mismatch is logged.
                        var intresect = current.Intersect(additionalFields);
                        if (intresect.Count() != current.Union(additionalFields).Count())
                        {
                            Logger.Error("Different additional fields for the same sensor id: {SensorId}", sensorId);
                        }
                    }
                    else
                    {
                        result.Add(sensorId, sensorResult.Value);
                    }
                }
                else
                {
                    // The second argument is the dictionary collected so far, not the failed
                    // result's errors.
                    Logger.Error("Sensor additional fields with id: {SensorId} is not loaded. Additional fields returned: {SensorAdditionalFields}", sensorId, result);
                }
            }

            return result.ToResult();
        }

        /// <summary>
        /// The scheduled time is sent as one "$value$" variable, and executionDate becomes
        /// ExecutionDateTime. The action is wrapped in a one-item list because the scheduling
        /// endpoint takes a list.
        /// </summary>
        public async Task<Result<List<SchedulingActionResponse>>> InvokeScheduledActionWithDateAsync(string actionId, string deviceId, string executionDate, string scheduledTime)
        {
            var variable = new VariableRequest
            {
                Value = scheduledTime,
                VarName = "$value$"
            };

            var action = new ActionRequest
            {
                ActionId = actionId,
                UniqueId = deviceId,
                ExecutionDateTime = executionDate,
                Variables = new List<VariableRequest> { variable }
            };
            // Uses default JsonSerializer options, so the logged text has PascalCase names and
            // none of the custom converters. It can differ from the camelCase body that Refit
            // sends.
            Logger.Debug(JsonSerializer.Serialize(action));
            return await ApiResponseCall(() => _deviceApi.InvokeScheduledAction(new List<ActionRequest> { action }))
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Sends a one-item variable list under "$value$" with the caller's value. No
        /// ExecutionDateTime is set, so the action goes through the plain invoke endpoint.
        /// </summary>
        public async Task<Result> InvokeActionWithValue(string actionId, string deviceId, object value)
        {
            var variable = new VariableRequest
            {
                Value = value,
                VarName = "$value$"
            };

            var action = new ActionRequest
            {
                ActionId = actionId,
                UniqueId = deviceId,
                Variables = new List<VariableRequest> { variable },
            };

            Logger.Debug(JsonSerializer.Serialize(action));
            return await ApiResponseCall(() => _deviceApi.InvokeAction(action))
                .ConfigureAwait(false);
        }

        public async Task<Result<SensorInstance>> GetSensorAsync(string sensorId)
        {
            return await ApiResponseCall(() => _deviceApi.GetSensor(sensorId))
                .ConfigureAwait(false);
        }

        /// <summary>
        /// The variable name and value are derived from the sensor type and mode by
        /// GetVariableRequests.
        /// </summary>
        public async Task<Result> InvokeActionAsync(string actionId, string deviceId, int sensorTypeId, OperatingMode mode)
        {
            var action = new ActionRequest
            {
                ActionId = actionId,
                UniqueId = deviceId,
                Variables = GetVariableRequests(mode, sensorTypeId),
            };

            return await ApiResponseCall(() => _deviceApi.InvokeAction(action))
           .ConfigureAwait(false);
        }

        public async Task<Result> DeleteScheduledPlanAsync(int id)
        {
            return await ApiResponseCall(() => _deviceApi.DeleteScheduledPlan(id))
           .ConfigureAwait(false);
        }
        /// <summary>
        /// Same variables as InvokeActionAsync, plus an ExecutionDateTime, posted as a one-item
        /// list to the scheduling endpoint.
        /// </summary>
        public async Task<Result<List<SchedulingActionResponse>>> InvokeScheduledActionAsync(string actionId, string deviceId, int sensorTypeId, OperatingMode mode, string scheduledTime)
        {
            var action = new ActionRequest
            {
                ActionId = actionId,
                UniqueId = deviceId,
                Variables = GetVariableRequests(mode, sensorTypeId),
                ExecutionDateTime = scheduledTime
            };

            return await ApiResponseCall(() => _deviceApi.InvokeScheduledAction(new List<ActionRequest>() { action }))
           .ConfigureAwait(false);
        }

        /// <summary>
        /// The name and value are chosen independently. The name is "$mode$" unless the type is in
        /// LegacySmartGuardDevices, in which case it is "$value$". The value depends only on the
        /// type. For example, type 1003 gives "19" in NORMAL mode and "15" otherwise. Types 1002
        /// and 1004 give "2" or "0". Any other type, such as 5, gives "1" or "0".
        /// </summary>
        private List<VariableRequest> GetVariableRequests(OperatingMode mode, int sensorTypeId)
        {
            String variableName = "$mode$";
            if (Constants.LegacySmartGuardDevices.Contains(sensorTypeId))
            {
                variableName = "$value$";
            }
            String value;
            if (sensorTypeId == 1002
                || sensorTypeId == 1004)
            {
                value = mode == OperatingMode.NORMAL ? "2" : "0";

            }
            else if(sensorTypeId == 1003)
            {
                value = mode == OperatingMode.NORMAL ? "19" : "15";               
            }
            else
            {
                value = mode == OperatingMode.NORMAL ? "1" : "0"; 
            }

            return new List<VariableRequest>()
            {
                new VariableRequest()
            {
                Value = value,
                VarName = variableName
            }
            };
        }

        public async Task<Result<List<ScheduledActionResponse>>> GetScheduledActions()
        {
            return await ApiResponseCall(() => _deviceApi.GetScheduledActions()).ConfigureAwait(false);
        }

        public async Task<Result<List<SensorInstance>>> GetAssignedDevicesForBuilding(int buildingId)
        {
            return await ApiResponseCall(() => _deviceApi.GetAssignedDevicesForBuilding(buildingId))
                .ConfigureAwait(false);
        }

        public async Task<Result<LatestDatapointList>> GetLatestDataPointValues(string uniqueId)
        {
            return await ApiResponseCall(() => _deviceApi.GetLatestDataPointValues(uniqueId))
                .ConfigureAwait(false);
        }

        /// <summary>
        /// An explicit interface implementation, like the other IApiService.* methods below, so it
        /// can only be called through an IApiService reference.
        /// </summary>
        async Task<Result> IApiService.RenameSensorInstance(long id, RenameSensorInstanceRequest request)
        {
            return await ApiResponseCall(() => _deviceApi.RenameInstance(id, request))
               .ConfigureAwait(false);
        }

        public async Task<Result<BuildingSite>> GetBuildingSite(long buildingId)
        {
            return await ApiResponseCall(() => _buildingsApi.GetBuildingSite(buildingId))
               .ConfigureAwait(false);
        }

        /// <summary>
        /// Each chart range asks for a finer bucket size: DAY → "hourly", WEEK → "daily", MONTH →
        /// "weekly", YEAR → "monthly".
        /// </summary>
        public async Task<Result<List<BuildingEnergyResponse>>> GetEnergy(long buildingId, ChartInterval interval)
        {
            switch (interval)
            {
                case ChartInterval.DAY:
                    return await ApiResponseCall(() => _buildingsApi.GetEnergy(buildingId, "hourly"))
               .ConfigureAwait(false);
                case ChartInterval.WEEK:
                    return await ApiResponseCall(() => _buildingsApi.GetEnergy(buildingId, "daily"))
               .ConfigureAwait(false);
                case ChartInterval.MONTH:
                    return await ApiResponseCall(() => _buildingsApi.GetEnergy(buildingId, "weekly"))
               .ConfigureAwait(false);
                case ChartInterval.YEAR:
                    return await ApiResponseCall(() => _buildingsApi.GetEnergy(buildingId, "monthly"))
               .ConfigureAwait(false);
                default:
                    // In an async method this exception is stored in the returned task. Awaiting
                    // callers get it as an exception, not as a failed Result.
                    throw new NotImplementedException();
            }
        }

        public async Task<Result<List<SitesAndBuildings>>> GetSitesAndBuildingsAsync()
        {
            var response = await ApiResponseCall(() => _buildingsApi.GetSitesAndBuildings())
               .ConfigureAwait(false);
            if (response.IsSuccess)
            {
                // Entries without a ParentDevice are dropped and the rest are sorted by ascending
                // Id; a failed response is returned unchanged after logging.
                return response.Value.Where(a => a.ParentDevice != null).OrderBy(a => a.Id).ToList().ToResult();
            }
            Logger.Error("Failed to load buildings", response.Errors);
            return response;
        }

        /// <summary>
        /// The enum is sent by its member name through ToString. Paging defaults to page 1 with 50
        /// entries.
        /// </summary>
        public async Task<Result<List<LogData>>> GetBuildingLog(int buildingId, LogType type, string from, string to, int pageNumber = 1, int pageSize = 50)
        {
            var response = await ApiResponseCall(() => _buildingsApi.GetLogData(buildingId, type.ToString(), from, to, pageNumber, pageSize))
               .ConfigureAwait(false);
            Result<List<LogData>> result = null;
            if (response.IsSuccess)
            {
                // Each entry is stamped with the requested building id. When Data is null, the
                // stamping is skipped and ToResult gives a success holding null.
                response.Value.Data?.ForEach(item => item.BuildingId = buildingId);
                result = response.Value.Data.ToResult();
            }
            else
            {
                result = response.ToResult();
            }

            return result;
        }

        public async Task<Result<List<AssignedUser>>> GetAssignedUsersAsync(long buildingId)
        {
            return await ApiResponseCall(() => _buildingsApi.GetAssignedUsers(buildingId))
               .ConfigureAwait(false);
        }

        public async Task<Result<List<InvitedUser>>> GetInvitedUsersAsync(long buildingId)
        {
            return await ApiResponseCall(() => _buildingsApi.GetInvitedUsers(buildingId))
               .ConfigureAwait(false);
        }

        async Task<Result> IApiService.InviteUserAsync(long buildingId, List<InviteUsersRequest> requestBody)
        {
            return await ApiResponseCall(() => _buildingsApi.InviteUsers(buildingId, requestBody))
               .ConfigureAwait(false);
        }

        async Task<Result> IApiService.RenameBuildingAsync(long buildingId, RenameBuildingRequest requestBody)
        {
            return await ApiResponseCall(() => _buildingsApi.RenameBuilding(buildingId, requestBody))
               .ConfigureAwait(false);
        }

        async Task<Result> IApiService.ChangeBuildingDescriptionAsync(long buildingId, ChangeBuildingDescriptionRequest requestBody)
        {
            return await ApiResponseCall(() => _buildingsApi.ChangeBuildingDescription(buildingId, requestBody))
               .ConfigureAwait(false);
        }

        async Task<Result> IApiService.UnassignUserAsync(long buildingId, UnassignUserOrGroupRequest requestBody)
        {
            return await ApiResponseCall(() => _buildingsApi.UnassignUsers(buildingId, requestBody))
               .ConfigureAwait(false);
        }

        async Task<Result<string>> IApiService.UnassignMeFromBuildingAsync(long buildingId)
        {
            return await ApiResponseCall(() => _buildingsApi.UnassignMeFromBuilding(buildingId))
               .ConfigureAwait(false);
        }

        async Task<Result> IApiService.AssignMeToBuildingAsync(string gdi)
        {
            return await ApiResponseCall(() => _buildingsApi.AssignMeToBuilding(gdi))
               .ConfigureAwait(false);
        }

        public async Task<Result<object>> GetSensorHierarchyAsync()
        {
            return await ApiResponseCall(() => _installationAppEndpoint.GetSensorHierarchyAsync())
               .ConfigureAwait(false);
        }
        public async Task<Result<object>> GetSensorConfigurationsAsync(string sensorId)
        {
            return await ApiResponseCall(() => _installationAppEndpoint.GetSensorConfigurationsAsync(sensorId))
               .ConfigureAwait(false);
        }

        public async Task<Result<object>> GetSensorTypesAsync(string sensorId)
        {
            return await ApiResponseCall(() => _installationAppEndpoint.GetSensorTypesAsync(sensorId))
               .ConfigureAwait(false);
        }

        public async Task<Result<ConfigurationsResponse>> GetConfigurationsAsync(string eqNumber)
        {
            return await ApiResponseCall(() => _installationAppEndpoint.GetConfigurationsAsync(eqNumber))
               .ConfigureAwait(false);
        }

        /// <summary>
        /// Wraps the gdi in a LocalTokenRequest body.
        /// </summary>
        public async Task<Result<LocalTokenResponse>> GetLocalTokenAsync(string gdi)
        {
            return await ApiResponseCall(() => _installationAppEndpoint.GetLocalTokenAsync(new LocalTokenRequest { GDI = gdi }))
               .ConfigureAwait(false);
        }

        /// <summary>
        /// Bypasses ApiResponseCall, so there is no connectivity check and no retry. Any exception
        /// becomes a failure with a fixed message, and the exception itself is dropped.
        /// </summary>
        public async Task<Result> CreatePushToken(string token, string deviceId)
        {
            var body = new TokenRequest()
            {
                Token = token,
                DeviceId = deviceId,
                Operation = TokenRequestType.ATTACH
            };

            try
            {
                await _userApi.CreatePushToken(body)
                    .ConfigureAwait(false);
                return Result.Ok();
            }
            catch (Exception)
            {
                return Result.Fail("Creating push token failed!");
            }
        }

        /// <summary>
        /// Sends the same ATTACH request through the same endpoint as CreatePushToken. Only the
        /// failure message differs.
        /// </summary>
        public async Task<Result> UpdatePushToken(string token, string deviceId)
        {
            var body = new TokenRequest()
            {
                Token = token,
                DeviceId = deviceId,
                Operation = TokenRequestType.ATTACH
            };

            try
            {
                await _userApi.CreatePushToken(body)
                    .ConfigureAwait(false);
                return Result.Ok();
            }
            catch (Exception)
            {
                return Result.Fail("Updating push token failed!");
            }
        }

        public async Task<Result<LatestDatapointList>> GetDeviceDatapoints(string deviceid, params string[] datapoints)
        {
            // Names are sent as one comma-separated parameter. For example, ("a", "b") gives
            // "a,b", and no names give an empty string.
            var datapointsParam = String.Join(",", datapoints);
            return await ApiResponseCall(() => _deviceApi.GetDeviceDatapoints(deviceid, datapointsParam))
                .ConfigureAwait(false);
        }

        public async Task<Result> DeleteAccount(string userId)
        {
            return await ApiResponseCall(() => _userApi.DeleteAccount(userId))
               .ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches the signed-in user's record through the usual connectivity check and retry
        /// wrapper.
        /// </summary>
        public async Task<Result<User>> MeAsync()
        {
            return await ApiResponseCall(() => _userApi.User())
               .ConfigureAwait(false);
        }
    }
}
