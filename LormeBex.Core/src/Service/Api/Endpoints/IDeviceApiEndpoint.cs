/*
 * Describes device-related HTTP calls as a Refit interface. Refit builds the client at runtime,
 * fills each {placeholder} in a route from the parameter of the same name, and serialises any
 * [Body] argument as the request content. Every route sits under /api/dradedor, so the client's
 * base address decides which server answers. Methods that return a bare Task give the caller no
 * response content, only completion or an exception.
 */
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LormeBex.Core.Service.Api.Endpoints;

public interface IDeviceApiEndpoint
{
    [Get("/api/dradedor/users/{userId}/sensor-instances")]
    Task<List<SensorInstance>> GetAssignedDevicesForUser(string userId);

    /// <summary>
    /// The dates go into the query as plain strings, so their format is whatever the caller passes,
    /// and nothing here checks that from precedes to.
    /// </summary>
    [Get("/api/dradedor/sensor-instances/exceptions/count?from={fromDate}&to={toDate}")]
    Task<List<ExceptionsCount>> GetExceptionsCount(string fromDate, string toDate);

    /// <summary>
    /// The defaults request the first page of 20 entries with ack false, so GetExceptions(id, 1)
    /// asks for page 1, pageSize 20 and unacknowledged entries of exception type 1.
    /// </summary>
    [Get("/api/dradedor/sensor-instances/{sensorId}/exceptions/{exceptionType}?page={pageNumber}&pageSize={pageSize}&ack={ack}")]
    Task<SensorException> GetExceptions(string sensorId, int exceptionType, int pageNumber = 1, int pageSize = 20, bool ack = false);

    [Get("/api/dradedor/sensor-types/{sensorId}/parameters")]
    Task<List<Parameter>> GetParameters(string sensorId);

    [Get("/api/dradedor/sensor-types")]
    Task<List<SensorType>> GetAllDeviceTypes();

    /// <summary>
    /// wholeHierarchy=true is fixed in the route, so every call asks for the full hierarchy under
    /// the instance.
    /// </summary>
    [Get("/api/dradedor/sensor-instances/{uniqueId}?wholeHierarchy=true")]
    Task<SensorInstance> GetSensor(string uniqueId);

    [Get("/api/dradedor/sensor-instances/{sensorId}/actions")]
    Task<List<ActionResponse>> GetActions(string sensorId);

    [Post("/api/dradedor/invoke-action")]
    Task InvokeAction([Body] ActionRequest action);

    [Post("/api/dradedor/action-scheduling")]
    Task<List<SchedulingActionResponse>> InvokeScheduledAction([Body] List<ActionRequest> action);

    [Get("/api/dradedor/my-scheduled-actions")]
    Task<List<ScheduledActionResponse>> GetScheduledActions();

    [Delete("/api/dradedor/my-scheduled-actions/{id}")]
    Task DeleteScheduledPlan(int id);

    [Get("/api/dradedor/sensor-instances/{buildingId}/assigned")]
    Task<List<SensorInstance>> GetAssignedDevicesForBuilding(int buildingId);

    [Get("/api/dradedor/sensor-instances/{sensorId}/additional-fields")]
    Task<List<SensorAdditionalFields>> GetAdditionalFields(string sensorId);

    /// <summary>
    /// datapoints fills a single path segment, so any list of datapoints has to reach this call as
    /// one string.
    /// </summary>
    [Get("/api/dradedor/sensor-instances/{deviceId}/datapoints/v1/{datapoints}")]
    Task<LatestDatapointList> GetDeviceDatapoints(string deviceId, string datapoints);

    [Get("/api/dradedor/sensor-instances/{uniqueId}/latest-datapoint-values-grouped")]
    Task<LatestDatapointList> GetLatestDataPointValues(string uniqueId);

    /// <summary>
    /// Takes a long id, while the other instance routes here take string ids.
    /// </summary>
    [Put("/api/dradedor/sensor-instances/{id}")]
    Task RenameInstance(long id, [Body] RenameSensorInstanceRequest body);
}
