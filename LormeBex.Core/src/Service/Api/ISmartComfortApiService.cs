/*
 * Exposes Wi-Fi network listing and saving as calls that return Result, and the save takes plain
 * SSID and password strings.
 */
using FluentResults;
using LormeBex.Core.Service.Api.Endpoints;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LormeBex.Core.Service.Api;

public interface ISmartComfortApiService
{
    Task<Result<List<SmartComfortNetworkResponse>>> GetNetworksAsync();

    Task<Result> SaveNetworkConfiguration(string ssid, string password);
}
