/*
 * Base for repositories: it keeps the API service for subclasses and gives each one a logger
 * tagged with its runtime type, logging once on creation.
 */
using LormeBex.Core.Logging;
using LormeBex.Core.Service.Api;
using Serilog;

namespace LormeBex.Core.Repository
{
    public class BaseRepository
    {
        protected readonly ILogger Logger;
        
        private readonly IApiService _apiService;

        protected IApiService ApiService => _apiService;

        public BaseRepository(IApiService apiService)
        {
            _apiService = apiService;
            Logger = Log.Logger.ForSource(GetType());
            Logger.Verbose("Created");
        }
    }
}
