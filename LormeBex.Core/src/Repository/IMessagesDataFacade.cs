/*
 * Returns system messages as view-model objects, filtered by log type and defaulting to all types,
 * as a plain list rather than a Result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LormeBex.Core.Service.Api.Response;
using LormeBex.Core.ViewModel.Messages;

namespace LormeBex.Core.Repository
{
    public interface IMessagesDataFacade
    {
        Task<List<SystemMessage>> GetMessagesAsync(LogType type = LogType.All);
    }
}
