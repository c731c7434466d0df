/*
 * Talks to the device's network-setup endpoint to list the Wi-Fi networks it can see and to save
 * an SSID and password. Both operations go through helpers that run the call under one retry
 * policy built in the constructor. That policy logs each retry and turns a final failure into an
 * ApiError result, so no exception reaches callers.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using LormeBex.Core.Common;
using LormeBex.Core.Logging;
using LormeBex.Core.Service.Api.Endpoints;
using Polly;
using Polly.Retry;
using Refit;
using Serilog;
using System.Text.Json;
using FluentResults;
using System.Collections.Generic;
using Debug = System.Diagnostics.Debug;

namespace LormeBex.Core.Service.Api
{
    public class SmartComfortApiService : ISmartComfortApiService
    {
        private readonly ISmartComfortEndpoint _smartComfortEndpoint;
        private readonly HttpClient _client;
        /// <summary>
        /// Built once and shared by both helpers. It allows up to three retries, so four attempts
        /// in all.
        /// </summary>
        private readonly AsyncRetryPolicy _asyncRetryPolicy;

        /// <summary>
        /// The device's local address (LORMEBEX_DEVICE_URL when set), so calls only reach the device
        /// while the phone is on the device's own network.
        /// </summary>
        private static readonly string BaseUri = Environment.GetEnvironmentVariable("LORMEBEX_DEVICE_URL") ?? "http://192.168.8.1";
        private readonly ILogger Logger = Log.Logger.ForSource<SmartComfortApiService>();

        public SmartComfortApiService()
        {
            // The 60-second timeout applies to each attempt, so four timed-out attempts can hold a
            // caller for about 240 seconds.
            _client = new HttpClient(new HttpClientHandler())
            {
                BaseAddress = new Uri(BaseUri),
                Timeout = TimeSpan.FromSeconds(60)
            };

            _asyncRetryPolicy = Policy.Handle<Exception>()
                                 .RetryAsync(3, (ex, i) =>
                                 {
                                     switch (ex)
                                     {
                                         // For HTTP errors from Refit it logs only the URI and
                                         // reason phrase, not the exception object.
                                         case ApiException apiException:
                                             Logger.Error("Retrying {Uri} #" + i + " --- {Reason}", apiException.Uri, apiException.ReasonPhrase);
                                             break;
                                         default:
                                             Logger.Error(ex, "Retry count #" + i);
                                             break;
                                     }
                                 }
                                 );

            // Unlike SmartComService, no string enum converter is added, so enums use
            // System.Text.Json's default numeric form.
            JsonSerializerOptions options = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.CamelCase, WriteIndented = true };
            RefitSettings refitSettings = new RefitSettings { ContentSerializer = new SystemTextJsonContentSerializer(options) };
            _smartComfortEndpoint = RestService.For<ISmartComfortEndpoint>(_client, refitSettings);

        }

        #region API


        /// <summary>
        /// The method group is passed, so each attempt calls GetNetworks again and starts a new
        /// request.
        /// </summary>
        public async Task<Result<List<SmartComfortNetworkResponse>>> GetNetworksAsync()
            => await ApiResponseCall(_smartComfortEndpoint.GetNetworks).ConfigureAwait(false);

        public async Task<Result> SaveNetworkConfiguration(string ssid, string password)
        {
            // Built once, so every retry sends this same request object.
            SmartComfortNetworkRequest request = new SmartComfortNetworkRequest { SSID = ssid, Password = password };

            return await ApiResponseCall(() => _smartComfortEndpoint.SaveNetworkConfiguration(request)).ConfigureAwait(false);
        }
        #endregion

        #region  helper method for API response check
        private async Task<Result> ApiResponseCall(Func<Task> requestTask)
        {
            PolicyResult policyResult = await _asyncRetryPolicy.ExecuteAndCaptureAsync(requestTask)
                                                        .ConfigureAwait(false);

            // On failure, FinalException is the exception from the last attempt.
            return policyResult.Outcome == OutcomeType.Successful ?
                                                Result.Ok() :
                                                Result.Fail(new ApiError(policyResult.FinalException));
        }

        private async Task<Result<T>> ApiResponseCall<T>(Func<Task<T>> requestTask)
        {
            PolicyResult<T> policyResult = await _asyncRetryPolicy.ExecuteAndCaptureAsync(requestTask)
                                                        .ConfigureAwait(false);

            return policyResult.Outcome == OutcomeType.Successful ?
                                                        Result.Ok(policyResult.Result) :
                                                        Result.Fail(new ApiError(policyResult.FinalException));
        }

        #endregion
    }
}
