/*
 * Wraps two Refit endpoint proxies that share one HttpClient aimed at the device's base address.
 * Each public method hands one endpoint call to a helper that retries on any exception and turns
 * the outcome into a FluentResults Result, so callers get an ApiError instead of an exception.
 * Because both proxies use the same client, the bearer token set by SetLocalToken applies to every
 * later request from either proxy. Call SetLocalToken before any request that needs authorization.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using FluentResults;
using LormeBex.Core.Common;
using LormeBex.Core.IOC;
using LormeBex.Core.Logging;
using LormeBex.Core.Service.Api.Endpoints;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Polly;
using Polly.Retry;
using Refit;
using Serilog;

namespace LormeBex.Core.Service.Api
{
    [Preserve(AllMembers = true)]
    public class SmartComService : ISmartComService
    {

        private readonly ISmartGuardEndpoint _smartGuardApi;
        private readonly ISmartComEndpoint _smartComApi;
        /// <summary>
        /// Both proxies hold this same instance, so a change to its default headers affects calls
        /// to both endpoints.
        /// </summary>
        private readonly HttpClient _client;

        /// <summary>
        /// The static initializer reads this once, so a change to the environment variable made
        /// after the type loads is not seen.
        /// </summary>
        private static readonly string _smartComEndpointUrl = Environment.GetEnvironmentVariable("LORMEBEX_DEVICE_URL") ?? "http://192.168.8.1";

        #region Logger

        private readonly ILogger Logger = Log.Logger.ForSource<SmartComService>();

        #endregion

        public SmartComService()
        {
            // Must come before the two Create calls, because Create passes _client to Refit.
            _client = new HttpClient { BaseAddress = new Uri(_smartComEndpointUrl) };

            _smartGuardApi = Create<ISmartGuardEndpoint>();
            _smartComApi = Create<ISmartComEndpoint>();
        }

        private TApiEndpoint Create<TApiEndpoint>()
        {
            // Property names go out in camelCase, and the converter writes enums as their names
            // rather than numbers. WriteIndented only changes whitespace. Each Create call builds
            // its own options object.
            JsonSerializerOptions options = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase, WriteIndented = true };
            options.Converters.Add(new JsonStringEnumConverter());
            RefitSettings refitSettings = new RefitSettings { ContentSerializer = new SystemTextJsonContentSerializer(options) };

            return RestService.For<TApiEndpoint>(_client, refitSettings);
        }

        /// <summary>
        /// The request is sent again on each retry. An exception that outlasts the policy comes
        /// back as an ApiError instead of propagating.
        /// </summary>
        private async Task<Result<T>> ApiResponseCall<T>(Func<Task<T>> requestTask, int retryCount = 3)
        {
            // A new policy is built on every call. RetryAsync(3) means one attempt plus up to
            // three retries, so a request that always fails runs four times.
            // ExecuteAndCaptureAsync records the last exception instead of throwing it.
            PolicyResult<T> policyResult = await Policy.Handle<Exception>()
                                                        .RetryAsync(3)
                                                        .ExecuteAndCaptureAsync(requestTask)
                                                        .ConfigureAwait(false);

            // For example, if two attempts throw and the third succeeds, the result is Ok with the
            // third attempt's value.
            return policyResult.Outcome == OutcomeType.Successful ?
                                                        Result.Ok(policyResult.Result) :
                                                        Result.Fail(new ApiError(policyResult.FinalException));
        }

        /// <summary>
        /// Same retry-and-capture flow for calls that return no body.
        /// </summary>
        private async Task<Result> ApiResponseCall(Func<Task> requestTask)
        {
            PolicyResult policyResult = await Policy.Handle<Exception>()
                                                        .RetryAsync(3)
                                                        .ExecuteAndCaptureAsync(requestTask)
                                                        .ConfigureAwait(false);

            return policyResult.Outcome == OutcomeType.Successful
                ? Result.Ok()
                : Result.Fail(new ApiError(policyResult.FinalException));
        }

        public void SetLocalToken(string token)
        {
            // Replaces any earlier Authorization header on the shared client; it is sent with
            // every later request.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        #region Methods

        public async Task<Result> UploadConfiguration(string json)
        {
            return await ApiResponseCall(() => _smartGuardApi.UploadConfiguration(json)).ConfigureAwait(false);
        }

        public async Task<Result> SetSerialNumber(int serialNumber)
        {
            // Sends the serial number wrapped in the generic value body.
            return await ApiResponseCall(() => _smartComApi.SetSerialNumber(new IoBoardChangeValueRequest { Value = serialNumber })).ConfigureAwait(false);
        }

        public async Task<Result> UploadFirmware(Stream file)
        {
            return await ApiResponseCall(() => _smartComApi.UploadFirmwareFile(file)).ConfigureAwait(false);
        }

        public async Task<Result> SetDatapoint(int id, object value)
        {
            // Goes to the SmartGuard endpoint, not the SmartCom one, with the value wrapped the
            // same way.
            return await ApiResponseCall(() => _smartGuardApi.ChangeDatapointValue(id, new IoBoardChangeValueRequest { Value = value })).ConfigureAwait(false);
        }

        public async Task<Result<IoBoardSmartGuardResponse>> GetIoBoardSmartGuard()
        {
            return await ApiResponseCall(() => _smartGuardApi.GetIoBoardSmartGuardJson()).ConfigureAwait(false);
        }

        public async Task<Result<IoBoardDatapointResponse>> GetSmartGuardIODatapoints(int subystemTypeId, int subsystemId)
        {
            return await ApiResponseCall(() => _smartGuardApi.GetSmartGuardIODatapoints(subystemTypeId, subsystemId)).ConfigureAwait(false);
        }

        /// <summary>
        /// Reuses the request wrapper as the response type. With System.Text.Json, an object
        /// property comes back as a JsonElement, so callers must convert Value themselves.
        /// </summary>
        public async Task<Result<IoBoardChangeValueRequest>> GetSmartGuardIODatapoint(int subystemTypeId, int subsystemId, int dataPointId)
        {
            return await ApiResponseCall(() => _smartGuardApi.GetSmartGuardIODatapoint(subystemTypeId, subsystemId, dataPointId)).ConfigureAwait(false);
        }

        public async Task<Result> SetSmartGuardIODatapoint(int subystemTypeId, int subsystemId, int dataPointId, object value)
        {
            return await ApiResponseCall(() => _smartGuardApi.ChangeSmartGuardIODatapointValue(subystemTypeId, subsystemId,  dataPointId, new IoBoardChangeValueRequest { Value = value })).ConfigureAwait(false);
        }

        public async Task<Result<SmartComVersion>> GetVersion()
        {
            return await ApiResponseCall(() => _smartComApi.GetVersion()).ConfigureAwait(false);
        }

        public async Task<Result<IoBoardChangeValueRequest>> GetSmartGuardDatapoint(int datapointId)
        {
            return await ApiResponseCall(() => _smartGuardApi.GetSmartGuardDatapoint(datapointId)).ConfigureAwait(false);
        }
        #endregion
    }
}
