/*
 * Implements seven endpoint interfaces as private nested classes of one static class, and each
 * class forwards its calls to an IRequestBuilder instead of building HTTP requests itself. Each
 * class gets an HttpClient and a builder in its constructor and keeps both for its whole lifetime.
 * Every method follows the same four steps: pack its arguments into an object array in parameter
 * order, ask the builder for a request function keyed by the method's name and parameter types,
 * call that function with the client and the array, and cast the object it returns to the method's
 * task type. Each interface method exists twice with identical bodies, once as a public method and
 * once as an explicit interface implementation, and calls made through the interface reach the
 * explicit one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;
using Refit;


#pragma warning disable
namespace Refit.Implementation  {
    using LormeBex.Core.Service.Api.Endpoints;
    using LormeBex.Core.Service.Api.Request;
    using LormeBex.Core.Service.Api.Response;
    using Refit;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [global::LormeBex.CoreRefitInternalGenerated.Preserve]
    [ObfuscationAttribute(Exclude = true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class Generated
    {
    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [global::LormeBex.CoreRefitInternalGenerated.Preserve]
    [ObfuscationAttribute(Exclude = true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    private class LormeBexCoreServiceApiEndpointsIDeviceApiEndpoint : IDeviceApiEndpoint
    {
        /// <summary>
        /// Holds the request descriptions for this class's interface. Every method below asks it
        /// for a request function by method name and parameter types. It is readonly, so one
        /// builder serves every call made through this instance.
        /// </summary>
        private readonly IRequestBuilder requestBuilder;

        /// <inheritdoc />
        public HttpClient Client { get; }

        /// <inheritdoc />
        public LormeBexCoreServiceApiEndpointsIDeviceApiEndpoint(HttpClient client, IRequestBuilder requestBuilder)
        {
            // Both values are stored as given with no null check. A null builder or client
            // therefore only surfaces later, as an exception from whichever method first uses it.
            Client = client;
            this.requestBuilder = requestBuilder;
        }
        
        /// <inheritdoc />
        public Task<List<SensorInstance>> GetAssignedDevicesForUser(string userId)
        {
        // The array order must match both the type list on the next line and the interface's
        // parameter order, because element i is paired with type i. For userId "u1" the array has
        // one element, "u1".
        var arguments = new object[] { userId };
        // The name and the type array together pick the interface method whose request description
        // is used. If the method is renamed or a parameter type changes, both this string and this
        // array must be updated, or the lookup finds no method.
        var func = requestBuilder.BuildRestResultFuncForMethod("GetAssignedDevicesForUser", new Type[] { typeof(string) });
        // The function receives the shared client and the argument array and returns a plain
        // object. This cast throws InvalidCastException if that object is not a Task of a list of
        // SensorInstance.
        var __task = (Task<List<SensorInstance>>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<List<ExceptionsCount>> GetExceptionsCount(string fromDate, string toDate)
        {
        // Both dates travel as strings, fromDate first and toDate second. Arguments are read by
        // position, not by name, so swapping them here would swap them in the request.
        var arguments = new object[] { fromDate, toDate };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetExceptionsCount", new Type[] { typeof(string), typeof(string) });
        var __task = (Task<List<ExceptionsCount>>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<SensorException> GetExceptions(string sensorId, int exceptionType, int pageNumber, int pageSize, bool ack)
        {
        // With sensorId "s1", exceptionType 2, pageNumber 1, pageSize 20 and ack true, the array
        // is ["s1", 2, 1, 20, true]. The int and bool values are boxed, and the type list below
        // records them as int, int, int and bool.
        var arguments = new object[] { sensorId, exceptionType, pageNumber, pageSize, ack };
        // The five types are listed in exactly the same order as the parameters. Changing
        // pageNumber and pageSize to long in the interface would need typeof(long) in both
        // positions here.
        var func = requestBuilder.BuildRestResultFuncForMethod("GetExceptions", new Type[] { typeof(string), typeof(int), typeof(int), typeof(int), typeof(bool) });
        var __task = (Task<SensorException>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<List<Parameter>> GetParameters(string sensorId)
        {
        // The sites-and-buildings class has a method with this same name and a single string
        // parameter, but it returns a list of ParameterGroup. The cast here expects a list of
        // Parameter, so each class must be given the builder for its own interface.
        var arguments = new object[] { sensorId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetParameters", new Type[] { typeof(string) });
        var __task = (Task<List<Parameter>>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<List<SensorType>> GetAllDeviceTypes()
        {
        // A parameterless method still passes an empty argument array and an empty type array. The
        // empty type list is what selects the overload that takes no parameters.
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetAllDeviceTypes", new Type[] {  });
        var __task = (Task<List<SensorType>>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<SensorInstance> GetSensor(string uniqueId)
        {
        // The single uniqueId string is the only input. The awaited result is one SensorInstance,
        // not a list like the assigned-devices methods return.
        var arguments = new object[] { uniqueId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSensor", new Type[] { typeof(string) });
        var __task = (Task<SensorInstance>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<List<ActionResponse>> GetActions(string sensorId)
        {
        // sensorId goes in as the only element. The cast below expects a list of ActionResponse,
        // which is the shape callers receive when they await.
        var arguments = new object[] { sensorId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetActions", new Type[] { typeof(string) });
        var __task = (Task<List<ActionResponse>>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task InvokeAction(LormeBex.Core.Service.Api.Request.ActionRequest action)
        {
        // This method returns a plain Task, so the cast carries no result type. Callers learn only
        // whether the call completed or failed.
        var arguments = new object[] { action };
        var func = requestBuilder.BuildRestResultFuncForMethod("InvokeAction", new Type[] { typeof(LormeBex.Core.Service.Api.Request.ActionRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<List<SchedulingActionResponse>> InvokeScheduledAction(List<ActionRequest> action)
        {
        // The whole list is one argument, so three requests still give an array of length one that
        // holds the list. The type list below names List<ActionRequest> to match.
        var arguments = new object[] { action };
        var func = requestBuilder.BuildRestResultFuncForMethod("InvokeScheduledAction", new Type[] { typeof(List<ActionRequest>) });
        var __task = (Task<List<SchedulingActionResponse>>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<List<ScheduledActionResponse>> GetScheduledActions()
        {
        // No inputs are sent. The awaited result is the list of ScheduledActionResponse items that
        // comes back.
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetScheduledActions", new Type[] {  });
        var __task = (Task<List<ScheduledActionResponse>>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task DeleteScheduledPlan(int id)
        {
        // id is boxed as an int. The type list says int, which must match the interface
        // declaration exactly, or the method lookup fails.
        var arguments = new object[] { id };
        var func = requestBuilder.BuildRestResultFuncForMethod("DeleteScheduledPlan", new Type[] { typeof(int) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<List<SensorInstance>> GetAssignedDevicesForBuilding(int buildingId)
        {
        // buildingId is an int here, while the sites-and-buildings methods take a long buildingId.
        // Each type list must repeat its own interface's declared type, typeof(int) here and
        // typeof(long) there.
        var arguments = new object[] { buildingId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetAssignedDevicesForBuilding", new Type[] { typeof(int) });
        var __task = (Task<List<SensorInstance>>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<List<SensorAdditionalFields>> GetAdditionalFields(string sensorId)
        {
        // sensorId is the only argument. The result is cast to a list of SensorAdditionalFields.
        var arguments = new object[] { sensorId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetAdditionalFields", new Type[] { typeof(string) });
        var __task = (Task<List<SensorAdditionalFields>>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<LatestDatapointList> GetDeviceDatapoints(string deviceId, string datapoints)
        {
        // deviceId and datapoints are both strings and are kept in declaration order. Reversing
        // them would still compile and run, but it would send each value in the other's place.
        var arguments = new object[] { deviceId, datapoints };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetDeviceDatapoints", new Type[] { typeof(string), typeof(string) });
        var __task = (Task<LatestDatapointList>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<LatestDatapointList> GetLatestDataPointValues(string uniqueId)
        {
        // This returns the same LatestDatapointList type as GetDeviceDatapoints, but it takes only
        // the uniqueId string.
        var arguments = new object[] { uniqueId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetLatestDataPointValues", new Type[] { typeof(string) });
        var __task = (Task<LatestDatapointList>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task RenameInstance(long id, RenameSensorInstanceRequest body)
        {
        // The parameter is already long, so id 42 is boxed as a long, and typeof(long) matches it.
        // The array is [42L, body], with body kept as the caller's reference.
        var arguments = new object[] { id, body };
        var func = requestBuilder.BuildRestResultFuncForMethod("RenameInstance", new Type[] { typeof(long), typeof(RenameSensorInstanceRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<List<SensorInstance>> IDeviceApiEndpoint.GetAssignedDevicesForUser(string userId)
        {
        // Explicit implementation. Calls made through IDeviceApiEndpoint land here rather than in
        // the public method, because the explicit implementation wins interface mapping. The body
        // matches the public one, and any change must be made to both to keep the two paths
        // consistent.
        var arguments = new object[] { userId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetAssignedDevicesForUser", new Type[] { typeof(string) });
        var __task = (Task<List<SensorInstance>>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<List<ExceptionsCount>> IDeviceApiEndpoint.GetExceptionsCount(string fromDate, string toDate)
        {
        // Same positional order as the public version: fromDate, then toDate.
        var arguments = new object[] { fromDate, toDate };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetExceptionsCount", new Type[] { typeof(string), typeof(string) });
        var __task = (Task<List<ExceptionsCount>>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<SensorException> IDeviceApiEndpoint.GetExceptions(string sensorId, int exceptionType, int pageNumber, int pageSize, bool ack)
        {
        // Five arguments with the same types and order as the public GetExceptions. Changing one
        // list without the other would make interface calls and direct class calls look up
        // different methods.
        var arguments = new object[] { sensorId, exceptionType, pageNumber, pageSize, ack };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetExceptions", new Type[] { typeof(string), typeof(int), typeof(int), typeof(int), typeof(bool) });
        var __task = (Task<SensorException>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<List<Parameter>> IDeviceApiEndpoint.GetParameters(string sensorId)
        {
        // This reaches the builder with the same name and type list as the public method and casts
        // to the same list of Parameter.
        var arguments = new object[] { sensorId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetParameters", new Type[] { typeof(string) });
        var __task = (Task<List<Parameter>>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<List<SensorType>> IDeviceApiEndpoint.GetAllDeviceTypes()
        {
        // Empty arrays select the parameterless GetAllDeviceTypes, just as in the public version.
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetAllDeviceTypes", new Type[] {  });
        var __task = (Task<List<SensorType>>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<SensorInstance> IDeviceApiEndpoint.GetSensor(string uniqueId)
        {
        // This is the interface path for looking up a single sensor by uniqueId.
        var arguments = new object[] { uniqueId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSensor", new Type[] { typeof(string) });
        var __task = (Task<SensorInstance>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<List<ActionResponse>> IDeviceApiEndpoint.GetActions(string sensorId)
        {
        // Same name, argument and cast as the public GetActions.
        var arguments = new object[] { sensorId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetActions", new Type[] { typeof(string) });
        var __task = (Task<List<ActionResponse>>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task IDeviceApiEndpoint.InvokeAction(LormeBex.Core.Service.Api.Request.ActionRequest action)
        {
        // This returns the untyped Task as is, so interface callers get only completion or
        // failure.
        var arguments = new object[] { action };
        var func = requestBuilder.BuildRestResultFuncForMethod("InvokeAction", new Type[] { typeof(LormeBex.Core.Service.Api.Request.ActionRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<List<SchedulingActionResponse>> IDeviceApiEndpoint.InvokeScheduledAction(List<ActionRequest> action)
        {
        // The list stays a single array element, exactly as in the public version.
        var arguments = new object[] { action };
        var func = requestBuilder.BuildRestResultFuncForMethod("InvokeScheduledAction", new Type[] { typeof(List<ActionRequest>) });
        var __task = (Task<List<SchedulingActionResponse>>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<List<ScheduledActionResponse>> IDeviceApiEndpoint.GetScheduledActions()
        {
        // The parameterless lookup is reached through the interface here.
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetScheduledActions", new Type[] {  });
        var __task = (Task<List<ScheduledActionResponse>>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task IDeviceApiEndpoint.DeleteScheduledPlan(int id)
        {
        // The int id is boxed, and the type list repeats typeof(int).
        var arguments = new object[] { id };
        var func = requestBuilder.BuildRestResultFuncForMethod("DeleteScheduledPlan", new Type[] { typeof(int) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<List<SensorInstance>> IDeviceApiEndpoint.GetAssignedDevicesForBuilding(int buildingId)
        {
        // The int buildingId must stay int here to match the device interface.
        var arguments = new object[] { buildingId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetAssignedDevicesForBuilding", new Type[] { typeof(int) });
        var __task = (Task<List<SensorInstance>>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<List<SensorAdditionalFields>> IDeviceApiEndpoint.GetAdditionalFields(string sensorId)
        {
        // sensorId goes to the builder under the name GetAdditionalFields.
        var arguments = new object[] { sensorId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetAdditionalFields", new Type[] { typeof(string) });
        var __task = (Task<List<SensorAdditionalFields>>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<LatestDatapointList> IDeviceApiEndpoint.GetDeviceDatapoints(string deviceId, string datapoints)
        {
        // The two strings are kept in deviceId, datapoints order.
        var arguments = new object[] { deviceId, datapoints };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetDeviceDatapoints", new Type[] { typeof(string), typeof(string) });
        var __task = (Task<LatestDatapointList>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<LatestDatapointList> IDeviceApiEndpoint.GetLatestDataPointValues(string uniqueId)
        {
        // This returns LatestDatapointList through the interface path.
        var arguments = new object[] { uniqueId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetLatestDataPointValues", new Type[] { typeof(string) });
        var __task = (Task<LatestDatapointList>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task IDeviceApiEndpoint.RenameInstance(long id, RenameSensorInstanceRequest body)
        {
        // long id and body keep the same order and types as the public RenameInstance.
        var arguments = new object[] { id, body };
        var func = requestBuilder.BuildRestResultFuncForMethod("RenameInstance", new Type[] { typeof(long), typeof(RenameSensorInstanceRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
    }

    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [global::LormeBex.CoreRefitInternalGenerated.Preserve]
    [ObfuscationAttribute(Exclude = true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    private class LormeBexCoreServiceApiEndpointsIInstallationAppEndpoint : IInstallationAppEndpoint
    {
        /// <summary>
        /// This builder describes the installation interface. Its methods resolve against this
        /// field only, never against another class's builder.
        /// </summary>
        private readonly IRequestBuilder requestBuilder;

        /// <inheritdoc />
        public HttpClient Client { get; }

        /// <inheritdoc />
        public LormeBexCoreServiceApiEndpointsIInstallationAppEndpoint(HttpClient client, IRequestBuilder requestBuilder)
        {
            // The client and builder are stored without checks. Every method below passes this
            // same client to its request function.
            Client = client;
            this.requestBuilder = requestBuilder;
        }
        
        /// <inheritdoc />
        public Task<dynamic> GetSensorHierarchyAsync()
        {
        // No arguments. The result type is Task<dynamic>, which the runtime treats as
        // Task<object>, so the cast below succeeds only when the builder's task is a Task<object>.
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSensorHierarchyAsync", new Type[] {  });
        // dynamic in a generic argument erases to object, so this cast checks for Task<object>.
        // Members of the awaited value are bound at run time, and a misspelled member fails only
        // when it is used.
        var __task = (Task<dynamic>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<dynamic> GetSensorConfigurationsAsync(string sensorId)
        {
        // sensorId is the only argument. The awaited value is again dynamic, so the caller reads
        // its shape at run time.
        var arguments = new object[] { sensorId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSensorConfigurationsAsync", new Type[] { typeof(string) });
        var __task = (Task<dynamic>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<dynamic> GetSensorTypesAsync(string sensorId)
        {
        // This has the same single-string shape as GetSensorConfigurationsAsync but a different
        // method name. The name string alone decides which request description is used.
        var arguments = new object[] { sensorId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSensorTypesAsync", new Type[] { typeof(string) });
        var __task = (Task<dynamic>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<ConfigurationsResponse> GetConfigurationsAsync(string eqNumber)
        {
        // eqNumber is passed through unchanged as one string. Unlike the dynamic methods above it,
        // this one returns a typed ConfigurationsResponse.
        var arguments = new object[] { eqNumber };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetConfigurationsAsync", new Type[] { typeof(string) });
        var __task = (Task<ConfigurationsResponse>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<LocalTokenResponse> GetLocalTokenAsync(LocalTokenRequest body)
        {
        // body is placed in the array as the caller's reference. The awaited result is a
        // LocalTokenResponse.
        var arguments = new object[] { body };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetLocalTokenAsync", new Type[] { typeof(LocalTokenRequest) });
        var __task = (Task<LocalTokenResponse>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<dynamic> IInstallationAppEndpoint.GetSensorHierarchyAsync()
        {
        // Explicit implementation for interface callers, with an empty argument array like the
        // public version.
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSensorHierarchyAsync", new Type[] {  });
        var __task = (Task<dynamic>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<dynamic> IInstallationAppEndpoint.GetSensorConfigurationsAsync(string sensorId)
        {
        // The interface path for GetSensorConfigurationsAsync. Its cast is also effectively to
        // Task<object>.
        var arguments = new object[] { sensorId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSensorConfigurationsAsync", new Type[] { typeof(string) });
        var __task = (Task<dynamic>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<dynamic> IInstallationAppEndpoint.GetSensorTypesAsync(string sensorId)
        {
        // sensorId is forwarded under the GetSensorTypesAsync name.
        var arguments = new object[] { sensorId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSensorTypesAsync", new Type[] { typeof(string) });
        var __task = (Task<dynamic>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<ConfigurationsResponse> IInstallationAppEndpoint.GetConfigurationsAsync(string eqNumber)
        {
        // eqNumber is forwarded, and the result is cast to ConfigurationsResponse.
        var arguments = new object[] { eqNumber };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetConfigurationsAsync", new Type[] { typeof(string) });
        var __task = (Task<ConfigurationsResponse>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<LocalTokenResponse> IInstallationAppEndpoint.GetLocalTokenAsync(LocalTokenRequest body)
        {
        // The LocalTokenRequest body is forwarded, and the result is cast to LocalTokenResponse.
        var arguments = new object[] { body };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetLocalTokenAsync", new Type[] { typeof(LocalTokenRequest) });
        var __task = (Task<LocalTokenResponse>)func(Client, arguments);
        return __task;
        }
    }

    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [global::LormeBex.CoreRefitInternalGenerated.Preserve]
    [ObfuscationAttribute(Exclude = true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    private class LormeBexCoreServiceApiEndpointsISitesAndBuildingsApiEndpoint : ISitesAndBuildingsApiEndpoint
    {
        /// <summary>
        /// This builder describes the sites-and-buildings interface. Its method names overlap with
        /// the device class in one case, GetParameters.
        /// </summary>
        private readonly IRequestBuilder requestBuilder;

        /// <summary>
        /// Exposes the client given to the constructor. Every request function in this class
        /// receives this same instance.
        /// </summary>
        public HttpClient Client { get; }

        /// <summary>
        /// Stores the client and builder as given. No method here can work until both are non-null.
        /// </summary>
        public LormeBexCoreServiceApiEndpointsISitesAndBuildingsApiEndpoint(HttpClient client, IRequestBuilder requestBuilder)
        {
            Client = client;
            this.requestBuilder = requestBuilder;
        }
        
        /// <summary>
        /// uniqueId is the only argument. Unlike the device class's GetParameters, the result here
        /// is a list of ParameterGroup.
        /// </summary>
        public Task<List<ParameterGroup>> GetParameters(string uniqueId)
        {
        var arguments = new object[] { uniqueId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetParameters", new Type[] { typeof(string) });
        var __task = (Task<List<ParameterGroup>>)func(Client, arguments);
        return __task;
        }
        
        /// <summary>
        /// This is the longest parameter list in this class. With buildingId 5, type "t", fromDate
        /// "a", toDate "b", page 2 and pageSize 50, the array is [5, "t", "a", "b", 2, 50], paired
        /// with int, string, string, string, int, int.
        /// </summary>
        public Task<LogDataWrapper> GetLogData(int buildingId, string type, string fromDate, string toDate, int page, int pageSize)
        {
        var arguments = new object[] { buildingId, type, fromDate, toDate, page, pageSize };
        // The three strings sit between two groups of ints, so the type list must keep exactly
        // this interleaving. Reordering either the array or the list breaks the pairing.
        var func = requestBuilder.BuildRestResultFuncForMethod("GetLogData", new Type[] { typeof(int), typeof(string), typeof(string), typeof(string), typeof(int), typeof(int) });
        var __task = (Task<LogDataWrapper>)func(Client, arguments);
        return __task;
        }
        
        /// <summary>
        /// The whole ParametersRequest object is one argument. The awaited result is a list of
        /// ParameterData.
        /// </summary>
        public Task<List<ParameterData>> GetDatapoints(ParametersRequest parameters)
        {
        var arguments = new object[] { parameters };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetDatapoints", new Type[] { typeof(ParametersRequest) });
        var __task = (Task<List<ParameterData>>)func(Client, arguments);
        return __task;
        }
        
        /// <summary>
        /// uniqueId goes in, and a LatestDatapointList comes back. This is the same result type the
        /// device class uses for its datapoint methods.
        /// </summary>
        public Task<LatestDatapointList> GetLatestDatapoints(string uniqueId)
        {
        var arguments = new object[] { uniqueId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetLatestDatapoints", new Type[] { typeof(string) });
        var __task = (Task<LatestDatapointList>)func(Client, arguments);
        return __task;
        }
        
        /// <summary>
        /// A parameterless call, so both arrays are empty.
        /// </summary>
        public Task<List<SitesAndBuildings>> GetSitesAndBuildings()
        {
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSitesAndBuildings", new Type[] {  });
        var __task = (Task<List<SitesAndBuildings>>)func(Client, arguments);
        return __task;
        }
        
        /// <summary>
        /// The name string is spelled GetSensorAvailablity, matching the method as declared.
        /// Correcting the spelling in only one place would break the lookup.
        /// </summary>
        public Task<SensorAvailability> GetSensorAvailablity(string uniqueId)
        {
        var arguments = new object[] { uniqueId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSensorAvailablity", new Type[] { typeof(string) });
        var __task = (Task<SensorAvailability>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<List<AssignedUser>> GetAssignedUsers(long buildingId)
        {
        // buildingId is a long in this class, so the boxed value and typeof(long) agree.
        var arguments = new object[] { buildingId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetAssignedUsers", new Type[] { typeof(long) });
        var __task = (Task<List<AssignedUser>>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<List<InvitedUser>> GetInvitedUsers(long buildingId)
        {
        // This has the same long buildingId shape as GetAssignedUsers. Only the name string and
        // the cast distinguish the two calls.
        var arguments = new object[] { buildingId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetInvitedUsers", new Type[] { typeof(long) });
        var __task = (Task<List<InvitedUser>>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task InviteUsers(long buildingId, List<InviteUsersRequest> body)
        {
        // The array holds the boxed long first, then the list of invitations as a single element.
        // For buildingId 9 and two invitations, the array is [9L, list].
        var arguments = new object[] { buildingId, body };
        var func = requestBuilder.BuildRestResultFuncForMethod("InviteUsers", new Type[] { typeof(long), typeof(List<InviteUsersRequest>) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task UnassignUsers(long buildingId, UnassignUserOrGroupRequest body)
        {
        // buildingId and body keep interface order. The result is a plain Task with no payload.
        var arguments = new object[] { buildingId, body };
        var func = requestBuilder.BuildRestResultFuncForMethod("UnassignUsers", new Type[] { typeof(long), typeof(UnassignUserOrGroupRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task RenameBuilding(long buildingId, RenameBuildingRequest body)
        {
        // The same long-plus-body pattern as UnassignUsers, under the name RenameBuilding.
        var arguments = new object[] { buildingId, body };
        var func = requestBuilder.BuildRestResultFuncForMethod("RenameBuilding", new Type[] { typeof(long), typeof(RenameBuildingRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task ChangeBuildingDescription(long buildingId, ChangeBuildingDescriptionRequest body)
        {
        // The body type ChangeBuildingDescriptionRequest must appear in the type list exactly as
        // declared in the interface.
        var arguments = new object[] { buildingId, body };
        var func = requestBuilder.BuildRestResultFuncForMethod("ChangeBuildingDescription", new Type[] { typeof(long), typeof(ChangeBuildingDescriptionRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<string> UnassignMeFromBuilding(long buildingId)
        {
        // This is the only method in this class that returns Task<string>, so the cast expects a
        // string result.
        var arguments = new object[] { buildingId };
        var func = requestBuilder.BuildRestResultFuncForMethod("UnassignMeFromBuilding", new Type[] { typeof(long) });
        var __task = (Task<string>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<List<BuildingEnergyResponse>> GetEnergy(long buildingId, string interval)
        {
        // A long followed by a string. interval is passed through as given, and a list of
        // BuildingEnergyResponse comes back.
        var arguments = new object[] { buildingId, interval };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetEnergy", new Type[] { typeof(long), typeof(string) });
        var __task = (Task<List<BuildingEnergyResponse>>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task AssignMeToBuilding(string gdi)
        {
        // This takes the string gdi instead of a long buildingId. The type list therefore names
        // string.
        var arguments = new object[] { gdi };
        var func = requestBuilder.BuildRestResultFuncForMethod("AssignMeToBuilding", new Type[] { typeof(string) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<BuildingSite> GetBuildingSite(long buildingId)
        {
        // buildingId is boxed as a long, and the result is cast to a single BuildingSite.
        var arguments = new object[] { buildingId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetBuildingSite", new Type[] { typeof(long) });
        var __task = (Task<BuildingSite>)func(Client, arguments);
        return __task;
        }

        /// <summary>
        /// Explicit implementation that interface callers reach. It is identical to the public
        /// GetParameters and casts to a list of ParameterGroup.
        /// </summary>
        Task<List<ParameterGroup>> ISitesAndBuildingsApiEndpoint.GetParameters(string uniqueId)
        {
        var arguments = new object[] { uniqueId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetParameters", new Type[] { typeof(string) });
        var __task = (Task<List<ParameterGroup>>)func(Client, arguments);
        return __task;
        }

        /// <summary>
        /// The six positional arguments and their types mirror the public GetLogData exactly.
        /// </summary>
        Task<LogDataWrapper> ISitesAndBuildingsApiEndpoint.GetLogData(int buildingId, string type, string fromDate, string toDate, int page, int pageSize)
        {
        var arguments = new object[] { buildingId, type, fromDate, toDate, page, pageSize };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetLogData", new Type[] { typeof(int), typeof(string), typeof(string), typeof(string), typeof(int), typeof(int) });
        var __task = (Task<LogDataWrapper>)func(Client, arguments);
        return __task;
        }

        /// <summary>
        /// The ParametersRequest object is forwarded as one argument.
        /// </summary>
        Task<List<ParameterData>> ISitesAndBuildingsApiEndpoint.GetDatapoints(ParametersRequest parameters)
        {
        var arguments = new object[] { parameters };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetDatapoints", new Type[] { typeof(ParametersRequest) });
        var __task = (Task<List<ParameterData>>)func(Client, arguments);
        return __task;
        }

        /// <summary>
        /// uniqueId is forwarded, and the result is cast to LatestDatapointList.
        /// </summary>
        Task<LatestDatapointList> ISitesAndBuildingsApiEndpoint.GetLatestDatapoints(string uniqueId)
        {
        var arguments = new object[] { uniqueId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetLatestDatapoints", new Type[] { typeof(string) });
        var __task = (Task<LatestDatapointList>)func(Client, arguments);
        return __task;
        }

        /// <summary>
        /// The parameterless interface path for the sites list.
        /// </summary>
        Task<List<SitesAndBuildings>> ISitesAndBuildingsApiEndpoint.GetSitesAndBuildings()
        {
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSitesAndBuildings", new Type[] {  });
        var __task = (Task<List<SitesAndBuildings>>)func(Client, arguments);
        return __task;
        }

        /// <summary>
        /// This keeps the GetSensorAvailablity spelling, like the public method.
        /// </summary>
        Task<SensorAvailability> ISitesAndBuildingsApiEndpoint.GetSensorAvailablity(string uniqueId)
        {
        var arguments = new object[] { uniqueId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSensorAvailablity", new Type[] { typeof(string) });
        var __task = (Task<SensorAvailability>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<List<AssignedUser>> ISitesAndBuildingsApiEndpoint.GetAssignedUsers(long buildingId)
        {
        // long buildingId is forwarded through the interface path.
        var arguments = new object[] { buildingId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetAssignedUsers", new Type[] { typeof(long) });
        var __task = (Task<List<AssignedUser>>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<List<InvitedUser>> ISitesAndBuildingsApiEndpoint.GetInvitedUsers(long buildingId)
        {
        // Same shape as GetAssignedUsers, under a different name.
        var arguments = new object[] { buildingId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetInvitedUsers", new Type[] { typeof(long) });
        var __task = (Task<List<InvitedUser>>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task ISitesAndBuildingsApiEndpoint.InviteUsers(long buildingId, List<InviteUsersRequest> body)
        {
        // The long and the invitation list are kept as two array elements.
        var arguments = new object[] { buildingId, body };
        var func = requestBuilder.BuildRestResultFuncForMethod("InviteUsers", new Type[] { typeof(long), typeof(List<InviteUsersRequest>) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task ISitesAndBuildingsApiEndpoint.UnassignUsers(long buildingId, UnassignUserOrGroupRequest body)
        {
        // buildingId comes first, then the unassign request body.
        var arguments = new object[] { buildingId, body };
        var func = requestBuilder.BuildRestResultFuncForMethod("UnassignUsers", new Type[] { typeof(long), typeof(UnassignUserOrGroupRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task ISitesAndBuildingsApiEndpoint.RenameBuilding(long buildingId, RenameBuildingRequest body)
        {
        // buildingId comes first, then the rename request body.
        var arguments = new object[] { buildingId, body };
        var func = requestBuilder.BuildRestResultFuncForMethod("RenameBuilding", new Type[] { typeof(long), typeof(RenameBuildingRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task ISitesAndBuildingsApiEndpoint.ChangeBuildingDescription(long buildingId, ChangeBuildingDescriptionRequest body)
        {
        // buildingId comes first, then the description request body.
        var arguments = new object[] { buildingId, body };
        var func = requestBuilder.BuildRestResultFuncForMethod("ChangeBuildingDescription", new Type[] { typeof(long), typeof(ChangeBuildingDescriptionRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<string> ISitesAndBuildingsApiEndpoint.UnassignMeFromBuilding(long buildingId)
        {
        // The cast to Task<string> matches the public version.
        var arguments = new object[] { buildingId };
        var func = requestBuilder.BuildRestResultFuncForMethod("UnassignMeFromBuilding", new Type[] { typeof(long) });
        var __task = (Task<string>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<List<BuildingEnergyResponse>> ISitesAndBuildingsApiEndpoint.GetEnergy(long buildingId, string interval)
        {
        // The long buildingId and the interval string keep their order.
        var arguments = new object[] { buildingId, interval };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetEnergy", new Type[] { typeof(long), typeof(string) });
        var __task = (Task<List<BuildingEnergyResponse>>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task ISitesAndBuildingsApiEndpoint.AssignMeToBuilding(string gdi)
        {
        // gdi is forwarded as the only string argument.
        var arguments = new object[] { gdi };
        var func = requestBuilder.BuildRestResultFuncForMethod("AssignMeToBuilding", new Type[] { typeof(string) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<BuildingSite> ISitesAndBuildingsApiEndpoint.GetBuildingSite(long buildingId)
        {
        // long buildingId goes in, and a BuildingSite comes back.
        var arguments = new object[] { buildingId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetBuildingSite", new Type[] { typeof(long) });
        var __task = (Task<BuildingSite>)func(Client, arguments);
        return __task;
        }
    }

    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [global::LormeBex.CoreRefitInternalGenerated.Preserve]
    [ObfuscationAttribute(Exclude = true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    private class LormeBexCoreServiceApiEndpointsISmartComEndpoint : ISmartComEndpoint
    {
    
        /// <summary>
        /// This builder describes the three methods of this class's interface.
        /// </summary>
        private readonly IRequestBuilder requestBuilder;

        /// <inheritdoc />
        public HttpClient Client { get; }

        /// <inheritdoc />
        public LormeBexCoreServiceApiEndpointsISmartComEndpoint(HttpClient client, IRequestBuilder requestBuilder)
        {
            // The client and builder are stored as given. They are used by every call, including
            // the stream upload.
            Client = client;
            this.requestBuilder = requestBuilder;
        }
        
        /// <inheritdoc />
        public Task<SmartComVersion> GetVersion()
        {
        // No arguments. The result is cast to SmartComVersion.
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetVersion", new Type[] {  });
        var __task = (Task<SmartComVersion>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task SetSerialNumber(IoBoardChangeValueRequest request)
        {
        // The request object is passed as one argument under the name SetSerialNumber.
        var arguments = new object[] { request };
        var func = requestBuilder.BuildRestResultFuncForMethod("SetSerialNumber", new Type[] { typeof(IoBoardChangeValueRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task UploadFirmwareFile(Stream content)
        {
        // The stream goes into the array as the caller's object. This method neither opens,
        // rewinds nor disposes it, so its position and lifetime stay with the caller.
        var arguments = new object[] { content };
        var func = requestBuilder.BuildRestResultFuncForMethod("UploadFirmwareFile", new Type[] { typeof(Stream) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<SmartComVersion> ISmartComEndpoint.GetVersion()
        {
        // Explicit interface path, with an empty argument array.
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetVersion", new Type[] {  });
        var __task = (Task<SmartComVersion>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task ISmartComEndpoint.SetSerialNumber(IoBoardChangeValueRequest request)
        {
        // The request object is forwarded exactly as in the public SetSerialNumber.
        var arguments = new object[] { request };
        var func = requestBuilder.BuildRestResultFuncForMethod("SetSerialNumber", new Type[] { typeof(IoBoardChangeValueRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task ISmartComEndpoint.UploadFirmwareFile(Stream content)
        {
        // The same caller-owned stream is forwarded. Disposal remains the caller's job on this
        // path too.
        var arguments = new object[] { content };
        var func = requestBuilder.BuildRestResultFuncForMethod("UploadFirmwareFile", new Type[] { typeof(Stream) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
    }

    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [global::LormeBex.CoreRefitInternalGenerated.Preserve]
    [ObfuscationAttribute(Exclude = true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    private class LormeBexCoreServiceApiEndpointsISmartComfortEndpoint : ISmartComfortEndpoint
    {
        /// <summary>
        /// This builder describes the two network methods of this class's interface.
        /// </summary>
        private readonly IRequestBuilder requestBuilder;

        /// <inheritdoc />
        public HttpClient Client { get; }

        /// <inheritdoc />
        public LormeBexCoreServiceApiEndpointsISmartComfortEndpoint(HttpClient client, IRequestBuilder requestBuilder)
        {
            // The client and builder are stored without checks.
            Client = client;
            this.requestBuilder = requestBuilder;
        }
        
        /// <inheritdoc />
        public Task<List<SmartComfortNetworkResponse>> GetNetworks()
        {
        // A parameterless call. The result is cast to a list of SmartComfortNetworkResponse.
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetNetworks", new Type[] {  });
        var __task = (Task<List<SmartComfortNetworkResponse>>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task SaveNetworkConfiguration(SmartComfortNetworkRequest request)
        {
        // The network request object is the only argument. Completion or failure is the only
        // outcome callers see.
        var arguments = new object[] { request };
        var func = requestBuilder.BuildRestResultFuncForMethod("SaveNetworkConfiguration", new Type[] { typeof(SmartComfortNetworkRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<List<SmartComfortNetworkResponse>> ISmartComfortEndpoint.GetNetworks()
        {
        // Explicit interface path for GetNetworks, with empty arrays.
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetNetworks", new Type[] {  });
        var __task = (Task<List<SmartComfortNetworkResponse>>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task ISmartComfortEndpoint.SaveNetworkConfiguration(SmartComfortNetworkRequest request)
        {
        // The request is forwarded under the name SaveNetworkConfiguration.
        var arguments = new object[] { request };
        var func = requestBuilder.BuildRestResultFuncForMethod("SaveNetworkConfiguration", new Type[] { typeof(SmartComfortNetworkRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
    }

    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [global::LormeBex.CoreRefitInternalGenerated.Preserve]
    [ObfuscationAttribute(Exclude = true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    private class LormeBexCoreServiceApiEndpointsISmartGuardEndpoint : ISmartGuardEndpoint
    {
        /// <summary>
        /// This builder describes the seven datapoint and configuration methods of this class's
        /// interface.
        /// </summary>
        private readonly IRequestBuilder requestBuilder;

        /// <inheritdoc />
        public HttpClient Client { get; }

        /// <inheritdoc />
        public LormeBexCoreServiceApiEndpointsISmartGuardEndpoint(HttpClient client, IRequestBuilder requestBuilder)
        {
            // The client and builder are stored as given for use by all seven methods.
            Client = client;
            this.requestBuilder = requestBuilder;
        }
        
        /// <inheritdoc />
        public Task<IoBoardDatapointResponse> GetSmartGuardIODatapoints(int subsystemTypeId, int subsystemId)
        {
        // Two ints are boxed in order. For subsystemTypeId 3 and subsystemId 1, the array is [3,
        // 1], paired with int, int.
        var arguments = new object[] { subsystemTypeId, subsystemId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSmartGuardIODatapoints", new Type[] { typeof(int), typeof(int) });
        var __task = (Task<IoBoardDatapointResponse>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<IoBoardChangeValueRequest> GetSmartGuardIODatapoint(int subsystemTypeId, int subsystemId, int datapointId)
        {
        // Three ints in the order subsystemTypeId, subsystemId, datapointId. All three share the
        // type int, so a swap would type-check and be read in the wrong position.
        var arguments = new object[] { subsystemTypeId, subsystemId, datapointId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSmartGuardIODatapoint", new Type[] { typeof(int), typeof(int), typeof(int) });
        // The awaited result is an IoBoardChangeValueRequest, the same type that the change
        // methods below send as their body.
        var __task = (Task<IoBoardChangeValueRequest>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<IoBoardChangeValueRequest> GetSmartGuardDatapoint(int datapointId)
        {
        // This is the single-id form of the lookup above, with only datapointId. It returns the
        // same IoBoardChangeValueRequest type.
        var arguments = new object[] { datapointId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSmartGuardDatapoint", new Type[] { typeof(int) });
        var __task = (Task<IoBoardChangeValueRequest>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task ChangeSmartGuardIODatapointValue(int subsystemTypeId, int subsystemId, int datapointId, IoBoardChangeValueRequest body)
        {
        // Four arguments: three boxed ints and then the body. For 3, 1, 7 and a body b, the array
        // is [3, 1, 7, b].
        var arguments = new object[] { subsystemTypeId, subsystemId, datapointId, body };
        var func = requestBuilder.BuildRestResultFuncForMethod("ChangeSmartGuardIODatapointValue", new Type[] { typeof(int), typeof(int), typeof(int), typeof(IoBoardChangeValueRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task ChangeDatapointValue(int datapointId, IoBoardChangeValueRequest body)
        {
        // The short form of the change above: datapointId and body only, with the type list int
        // then IoBoardChangeValueRequest.
        var arguments = new object[] { datapointId, body };
        var func = requestBuilder.BuildRestResultFuncForMethod("ChangeDatapointValue", new Type[] { typeof(int), typeof(IoBoardChangeValueRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task<IoBoardSmartGuardResponse> GetIoBoardSmartGuardJson()
        {
        // A parameterless call. The result is cast to IoBoardSmartGuardResponse.
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetIoBoardSmartGuardJson", new Type[] {  });
        var __task = (Task<IoBoardSmartGuardResponse>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task UploadConfiguration(string json)
        {
        // The json string is passed as one argument exactly as given. This method does not parse
        // or validate it.
        var arguments = new object[] { json };
        var func = requestBuilder.BuildRestResultFuncForMethod("UploadConfiguration", new Type[] { typeof(string) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<IoBoardDatapointResponse> ISmartGuardEndpoint.GetSmartGuardIODatapoints(int subsystemTypeId, int subsystemId)
        {
        // Explicit interface path with the same two ints as the public method.
        var arguments = new object[] { subsystemTypeId, subsystemId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSmartGuardIODatapoints", new Type[] { typeof(int), typeof(int) });
        var __task = (Task<IoBoardDatapointResponse>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<IoBoardChangeValueRequest> ISmartGuardEndpoint.GetSmartGuardIODatapoint(int subsystemTypeId, int subsystemId, int datapointId)
        {
        // The three ints keep the same order as the public GetSmartGuardIODatapoint.
        var arguments = new object[] { subsystemTypeId, subsystemId, datapointId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSmartGuardIODatapoint", new Type[] { typeof(int), typeof(int), typeof(int) });
        var __task = (Task<IoBoardChangeValueRequest>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<IoBoardChangeValueRequest> ISmartGuardEndpoint.GetSmartGuardDatapoint(int datapointId)
        {
        // The datapointId-only lookup, through the interface.
        var arguments = new object[] { datapointId };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetSmartGuardDatapoint", new Type[] { typeof(int) });
        var __task = (Task<IoBoardChangeValueRequest>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task ISmartGuardEndpoint.ChangeSmartGuardIODatapointValue(int subsystemTypeId, int subsystemId, int datapointId, IoBoardChangeValueRequest body)
        {
        // Three ints and the body are forwarded in the public method's order.
        var arguments = new object[] { subsystemTypeId, subsystemId, datapointId, body };
        var func = requestBuilder.BuildRestResultFuncForMethod("ChangeSmartGuardIODatapointValue", new Type[] { typeof(int), typeof(int), typeof(int), typeof(IoBoardChangeValueRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task ISmartGuardEndpoint.ChangeDatapointValue(int datapointId, IoBoardChangeValueRequest body)
        {
        // datapointId and body are forwarded together.
        var arguments = new object[] { datapointId, body };
        var func = requestBuilder.BuildRestResultFuncForMethod("ChangeDatapointValue", new Type[] { typeof(int), typeof(IoBoardChangeValueRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<IoBoardSmartGuardResponse> ISmartGuardEndpoint.GetIoBoardSmartGuardJson()
        {
        // Empty arrays select GetIoBoardSmartGuardJson.
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("GetIoBoardSmartGuardJson", new Type[] {  });
        var __task = (Task<IoBoardSmartGuardResponse>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task ISmartGuardEndpoint.UploadConfiguration(string json)
        {
        // The json string is forwarded unchanged.
        var arguments = new object[] { json };
        var func = requestBuilder.BuildRestResultFuncForMethod("UploadConfiguration", new Type[] { typeof(string) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
    }

    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [global::LormeBex.CoreRefitInternalGenerated.Preserve]
    [ObfuscationAttribute(Exclude = true)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    private class LormeBexCoreServiceApiEndpointsIUserApiEndpoint : IUserApiEndpoint
    {
    
        /// <summary>
        /// This builder describes the four account and push-token methods of this class's
        /// interface.
        /// </summary>
        private readonly IRequestBuilder requestBuilder;

        /// <inheritdoc />
        public HttpClient Client { get; }

        /// <inheritdoc />
        public LormeBexCoreServiceApiEndpointsIUserApiEndpoint(HttpClient client, IRequestBuilder requestBuilder)
        {
            // The client and builder are stored as given. Every method below depends on both.
            Client = client;
            this.requestBuilder = requestBuilder;
        }
        
        /// <inheritdoc />
        public Task<User> User()
        {
        // The method is named User and returns Task<User>. In the cast below, User is read as a
        // type name, so it refers to the result type, not to this method.
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("User", new Type[] {  });
        var __task = (Task<User>)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task CreatePushToken(TokenRequest body)
        {
        // The TokenRequest body is the only argument. CreatePushToken and UpdatePushToken differ
        // only in the name string passed to the builder.
        var arguments = new object[] { body };
        var func = requestBuilder.BuildRestResultFuncForMethod("CreatePushToken", new Type[] { typeof(TokenRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task UpdatePushToken(TokenRequest body)
        {
        // This has the same argument and type list as CreatePushToken, so the name UpdatePushToken
        // is what selects this request.
        var arguments = new object[] { body };
        var func = requestBuilder.BuildRestResultFuncForMethod("UpdatePushToken", new Type[] { typeof(TokenRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
        
        /// <inheritdoc />
        public Task DeleteAccount(string userId)
        {
        // userId is forwarded as the only string. The result is a plain Task with no payload.
        var arguments = new object[] { userId };
        var func = requestBuilder.BuildRestResultFuncForMethod("DeleteAccount", new Type[] { typeof(string) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task<User> IUserApiEndpoint.User()
        {
        // Explicit interface path for User, with empty arrays and a Task<User> cast.
        var arguments = new object[] {  };
        var func = requestBuilder.BuildRestResultFuncForMethod("User", new Type[] {  });
        var __task = (Task<User>)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task IUserApiEndpoint.CreatePushToken(TokenRequest body)
        {
        // The body is forwarded under the name CreatePushToken.
        var arguments = new object[] { body };
        var func = requestBuilder.BuildRestResultFuncForMethod("CreatePushToken", new Type[] { typeof(TokenRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task IUserApiEndpoint.UpdatePushToken(TokenRequest body)
        {
        // The body is forwarded under the name UpdatePushToken.
        var arguments = new object[] { body };
        var func = requestBuilder.BuildRestResultFuncForMethod("UpdatePushToken", new Type[] { typeof(TokenRequest) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }

        /// <inheritdoc />
        Task IUserApiEndpoint.DeleteAccount(string userId)
        {
        // userId is forwarded under the name DeleteAccount.
        var arguments = new object[] { userId };
        var func = requestBuilder.BuildRestResultFuncForMethod("DeleteAccount", new Type[] { typeof(string) });
        var __task = (Task)func(Client, arguments);
        return __task;
        }
    }
    }
}
