/*
 * Three link kinds, valued by order: GSM 0, WiFi 1, Ethernet 2.
 */
namespace LormeBex.Core.Service.Api.Response;

public enum CommunicationMethod
{
    GSM,
    WiFi,
    Ethernet
}
