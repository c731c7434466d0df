/*
 * Supplies a fixed set of demo system messages whose texts are keyed by language code (en, de, fr,
 * it). One static list is shared by every instance, and the same list object is returned on each
 * call whatever log type is asked for. Any change a caller makes to it therefore shows in all
 * later results.
 */
using LormeBex.Core.Service.Api.Response;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LormeBex.Core.Repository;
using LormeBex.Core.Service;
using LormeBex.Core.ViewModel.Messages;

#pragma warning disable
namespace LormeBex.Core.Demo
{
    public class DemoMessagesDataFacade : IMessagesDataFacade
    {
        /// <summary>
        /// There are two entries with the same timestamp: an acknowledged warning for a building
        /// with a contract, and an error with no Ack set for a building without one.
        /// </summary>
        private static List<SystemMessage> messages = new List<SystemMessage>
        {
            new()
            {
                Status = MessageStatus.Warning,
                Ack = true,
                Texts = new Dictionary<string, string>
                {
                    { "en", "Low brine inlet temperature" },
                    { "de", "Niederige Sole-Einlasstemperatur" },
                    { "fr", "Faible temperature d’entrée de la saumure" },
                    { "it", "Bassa temperature d’ingresso della salamoia" }
                },
                Date = DateTime.Parse("2023-02-03T10:10:00.268338"),
                BuildingId = 16,
                HasContract = true
            },
            new()
            {
                Status = MessageStatus.Error,
                Texts = new Dictionary<string, string>
                {
                    { "en", "Low brine inlet temperature over a longer period of time" },
                    { "de", "Niederige Sole-Einlasstemperatur über eine längere Zeit" },
                    { "fr", "Faible temperature d’entrée de la saumure pendant une période prolongée" },
                    { "it", "Bassa temperature d’ingresso della salamoia per un periodo di tempo prolungato" }
                },
                Date = DateTime.Parse("2023-02-03T10:10:00.268338"),
                BuildingId = 17,
                HasContract = false
            }
        };

        public Task<List<SystemMessage>> GetMessagesAsync(LogType type)
        {
            return Task.FromResult(messages);
        }
    }
}
