/*
 * Turns POS events into stored rows. A PosEventBuilder's result is stamped with the organization
 * id and cash version from PosSettings, serialized to JSON and saved through the session manager.
 * Exceptions recorded this way go into a static queue shared by all instances, and
 * LogUnhandledException checks that queue so an exception already saved through a builder is not
 * saved again as an unhandled error. The GetEventScope overloads map lookup kinds to the short
 * scope tokens placed on events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Logging;
using jalneLio.Common.Domain.BO.DB;
using jalneLio.Common.Domain.DAL;
using jalneLio.Pos.Bo;
using jalneLio.Service.Contracts.Front.Data;
using NHibernate;
using Newtonsoft.Json;
using Alrilix.Common.Collections;

namespace jalneLio.Pos.Services
{
    internal sealed class EventLogger
    {
        private readonly ISessionManager dbManager;

        #region Logging

        private static readonly ILog Logger = LogManager.GetLogger(typeof(PosJalneLioController));
        /// <summary>
        /// Shared by every EventLogger and created with a limit of 20. ExceptionNotLogged reads it
        /// to skip repeats.
        /// </summary>
        private static readonly ConcurrentLimitedQueue<Exception> LoggedExceptions = new ConcurrentLimitedQueue<Exception>(20);

        #endregion

        public EventLogger(ISessionManager dbManager)
        {
            this.dbManager = dbManager;
        }

        public void SaveEventsToDb(IEnumerable<PosEvent> posEvents)
        {
            if (posEvents == null)
                throw new NullReferenceException("posEvents");

            // ToArray serializes every event before the first save, so a serialization failure
            // stops the call before anything is written.
            var eventsData = posEvents
                .Select(
                    ev => new EventData
                    {
                        Json = JsonConvert.SerializeObject(ev)
                    })
                .ToArray();
            // Each event gets its own RunTransacted call rather than one shared transaction.
            foreach (var eventData in eventsData)
                dbManager.RunTransacted(session => session.Save(eventData));
        }

        public string GetEventScope(UserSearchScope scope)
        {
            switch (scope)
            {
                case UserSearchScope.Phone:
                    return "phone";
                case UserSearchScope.BraratroCard:
                    return "rpk";
                case UserSearchScope.SolvonorCard:
                    return "card";
                case UserSearchScope.Promo:
                    return "promo";
                default:
                    // Any other value is stored under its enum name, as ToString gives it.
                    return scope.ToString();
            }
        }

        public string GetEventScope(string paymentTypeCode)
        {
            // A null or empty code means a bonus payment, so "" gives "bonus". Any non-empty code,
            // whatever its value, gives "paymentcard".
            if (string.IsNullOrEmpty(paymentTypeCode))
                return "bonus";

            return "paymentcard";
        }

        public string GetEventScope(JalneLioExternalIdType scope)
        {
            switch (scope)
            {
                case JalneLioExternalIdType.Phone:
                    return "phone";
                case JalneLioExternalIdType.CafeCardNumber:
                // Card-number and magnetic-track lookups share the "rpk" token.
                case JalneLioExternalIdType.MagnetCardTrack1:
                    return "rpk";
                case JalneLioExternalIdType.SolvonorCardNumber:
                    return "card";
                case JalneLioExternalIdType.PromoCode:
                    return "promo";
                default:
                    return scope.ToString();
            }
        }

        public void Log(PosSettings posSettings, PosEventBuilder builder)
        {
            try
            {
                var eventToSave = builder.GetResult();

                if (posSettings != null)
                {
                    eventToSave.ExternalId = posSettings.OrganizationId;
                    eventToSave.CashVersion = posSettings.RmsVersion;
                }

                SaveEventsToDb(new[] {eventToSave});

                // This is recorded only after the save succeeds, so a failed save leaves the
                // exception eligible for LogUnhandledException.
                if (builder.Exception != null)
                {
                    LoggedExceptions.Enqueue(builder.Exception);
                }
            }
            catch (Exception exception)
            {
                // Any failure here is written to the console and the log rather than rethrown,
                // including one from GetResult or serialization.
                Console.WriteLine(exception);
                Logger.ErrorFormat("SetError on save PosEvent", exception);
            }
        }

        public void LogUnhandledException(PosSettings posSettings, Exception exc)
        {
            if (ExceptionNotLogged(exc))
                Log(posSettings, PosEventBuilder.UnhandledError(exc));
        }

        private static bool ExceptionNotLogged(Exception exception)
        {
            return !LoggedExceptions.Contains(exception);
        }
    }
}
