/*
 * Defines the application-facing API service over the endpoint interfaces. Its async members
 * return FluentResults Result values, so callers read success or failure from the result. Several
 * members take simpler arguments than their endpoints and leave the implementation to build the
 * request body or the route value.
 */
using FluentResults;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LormeBex.Core.Service.Api;

public interface IApiService
{
    Task<Result<UserContext>> SignInAsync();
    Task<Result<UserContext>> SignOutAsync();
    Task<Result<List<SitesAndBuildings>>> GetSitesAndBuildingsAsync();
    /// <summary>
    /// LogType is an enum here, while the endpoint takes type as a string, so the implementation
    /// has to convert it. The defaults request page 1 of 20 entries.
    /// </summary>
    Task<Result<List<LogData>>> GetBuildingLog(int buildingId, LogType type, string from, string to, int pageNumber = 1, int pageSize = 20);

    Task<Result<UserContext>> SignUpAsync();
    Task<Result<List<AssignedUser>>> GetAssignedUsersAsync(long buildingId);
    Task<Result<List<InvitedUser>>> GetInvitedUsersAsync(long buildingId);
    /// <summary>
    /// Internal members of this public interface can be called only from within this assembly.
    /// </summary>
    internal Task<Result> InviteUserAsync(long buildingId, List<InviteUsersRequest> request);
    internal Task<Result> RenameBuildingAsync(long buildingId, RenameBuildingRequest request);
    internal Task<Result> ChangeBuildingDescriptionAsync(long buildingId, ChangeBuildingDescriptionRequest requestBody);
    internal Task<Result> UnassignUserAsync(long buildingId, UnassignUserOrGroupRequest request);
    Task<Result<string>> UnassignMeFromBuildingAsync(long buildingId);
    Task<Result> AssignMeToBuildingAsync(string gdi);
    Task<Result<BuildingSite>> GetBuildingSite(long buildingId);
    /// <summary>
    /// ChartInterval replaces the endpoint's string interval, so the implementation maps the enum
    /// to the string it sends.
    /// </summary>
    Task<Result<List<BuildingEnergyResponse>>> GetEnergy(long buildingId, ChartInterval interval);
    Task<Result<SensorInstance>> GetSensorAsync(string sensorId);
    Task<Result<List<Datapoint>>> GetParametersDataAsync(ParametersRequest parameters);
    Task<Result<List<ParameterGroup>>> GetParametersAsync(string uniqueId);
    Task<Result<List<ActionResponse>>> GetSensorActionsAsync(string sensorId);
    /// <summary>
    /// Takes ids, a sensor type and a mode rather than an ActionRequest, which leaves building the
    /// body to the implementation.
    /// </summary>
    Task<Result> InvokeActionAsync(string actionId, string deviceId, int sensorTypeId, OperatingMode mode);
    /// <summary>
    /// Adds scheduledTime to the InvokeActionAsync arguments. The matching endpoint takes a list of
    /// ActionRequest bodies and returns a list of scheduling responses.
    /// </summary>
    Task<Result<List<SchedulingActionResponse>>> InvokeScheduledActionAsync(string actionId, string deviceId, int sensorTypeId, OperatingMode mode, string scheduledTime);
    Task<Result> DeleteScheduledPlanAsync(int id);
    Task<Result<List<ScheduledActionResponse>>> GetScheduledActions();
    /// <summary>
    /// The endpoint takes one sensor id per call, while this takes any number through params and
    /// returns a dictionary keyed by string.
    /// </summary>
    Task<Result<Dictionary<string, List<SensorAdditionalFields>>>> GetAdditionalFields(params string[] sensorIds);
    /// <summary>
    /// Takes a params array, while the matching endpoint takes a single datapoints string.
    /// </summary>
    Task<Result<LatestDatapointList>> GetDeviceDatapoints(string deviceid, params string[] datapoints);
    Task<Result> InvokeActionWithValue(string actionId, string deviceId, object value);
    Task<Result<List<SchedulingActionResponse>>> InvokeScheduledActionWithDateAsync(string actionId, string deviceId, string executionDate, string scheduledTime);
    Task<Result<List<SensorInstance>>> GetAssignedDevicesForBuilding(int buildingId);

    Task<Result<LatestDatapointList>> GetLatestDataPointValues(string uniqueId);
    internal Task<Result> RenameSensorInstance(long id, RenameSensorInstanceRequest request);
    Task<Result<object>> GetSensorHierarchyAsync();
    Task<Result<object>> GetSensorConfigurationsAsync(string sensorId);
    Task<Result<object>> GetSensorTypesAsync(string sensorId);
    Task<Result<ConfigurationsResponse>> GetConfigurationsAsync(string eqNumber);
    /// <summary>
    /// Takes only a gdi, while the endpoint needs a LocalTokenRequest body.
    /// </summary>
    Task<Result<LocalTokenResponse>> GetLocalTokenAsync(string gdi);
    /// <summary>
    /// Takes a token and a device id, while the endpoint sends a TokenRequest body; UpdatePushToken
    /// below has the same shape.
    /// </summary>
    Task<Result> CreatePushToken(string token, string deviceId);
    Task<Result> UpdatePushToken(string token, string deviceId);
    Task<Result> DeleteAccount(string userId);
    Task<Result<User>> MeAsync();
}
