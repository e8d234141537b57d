/*
 * Exposes a WCF service that stores connection settings in the POS database and answers liveness
 * checks. It runs as one shared instance that accepts concurrent calls. UpdateSettings serializes
 * writers with a static lock. Inside one transaction it then loads or creates the PosSettings
 * record, refuses to replace an already stored organization id and overwrites the other fields.
 * CreateFaultException builds a typed SOAP fault whose reason joins a main message with an
 * optional detail.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using Common.Logging;
using jalneLio.Common.Hibernate.DAL;
using jalneLio.Pos.Bo;
using jalneLio.Pos.Contracts;
using jalneLio.Pos.Contracts.Data;
using jalneLio.Pos.Contracts.Exceptions;
using jalneLio.Pos.Contracts.Services;
using jalneLio.Pos.Extensions;
using jalneLio.Pos.Upgrades;
using jalneLio.Service.Contracts.Front;
using jalneLio.Service.Contracts.Front.Exceptions;
using NHibernate;

namespace jalneLio.Pos.Services
{
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single,
        UseSynchronizationContext = false, 
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    [CallbackBehavior(UseSynchronizationContext = false)]
    public class JalneLioPosConfigurationController : IJalneLioPosConfigurationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(JalneLioPosConfigurationController));

        /// <summary>
        /// The lock is static, so UpdateSettings is serialized across all callers;
        /// ConcurrencyMode.Multiple lets calls overlap.
        /// </summary>
        private static readonly object SyncObject = new object();
        /// <summary>
        /// Must be assigned before UpdateSettings runs, because it is used without a null check.
        /// </summary>
        public HibernateSessionManager SessionManager { get; set; }

        public void UpdateSettings(JalneLioPosSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            lock (SyncObject)
            {
                Log.Debug(string.Format("Updating pos settings: {0}", settings));

                SessionManager.RunTransacted(session =>
                {
                    // The factory fills a new record from the incoming values. An existing one is
                    // updated by the assignments below.
                    var posSettings = session.GetOrCreateSingleton(() =>
                        new PosSettings
                        {
                            UserName = settings.UserName,
                            UserPassword = settings.Password,
                            OrganizationId = settings.OrganizationId,
                            FrontTimeout = settings.FrontTimeout,
                            MainServerHost = settings.MainServerHost,
                            RmsVersion = settings.RmsVersion
                        }
                    );

                    // An empty stored id accepts any incoming one. A stored "A" with an incoming
                    // "B" throws, so Update below is not reached. An incoming null against "A"
                    // shows as NULL in the message.
                    if (!String.IsNullOrEmpty(posSettings.OrganizationId) && posSettings.OrganizationId != settings.OrganizationId)
                    {
                        var msg = String.Format(
                            "OrganizationId changing not supported ({0} -> {1}). To change id remove POS database first.",
                            posSettings.OrganizationId, settings.OrganizationId ?? "NULL"
                            );
                        Log.Error(msg);
                        throw new JalneLioException(msg);
                    }

                    posSettings.UserName = settings.UserName;
                    posSettings.UserPassword = settings.Password;
                    posSettings.OrganizationId = settings.OrganizationId;
                    posSettings.FrontTimeout = settings.FrontTimeout;
                    posSettings.MainServerHost = settings.MainServerHost;
                    posSettings.RmsVersion = settings.RmsVersion;

                    Repositories.PosSettings.Update(session, posSettings);
                });
            }
        }

        /// <summary>
        /// Does nothing; a call that returns without a fault shows the service is reachable.
        /// </summary>
        public void Ping()
        {

        }

        protected Exception CreateFaultException(string errorMessage, string mainFrontMessage, String frontMessage, Exception exception)
        {
            // The reason text is the main message, a space, then a newline and the detail when the
            // detail is non-empty. With main "X" and a null detail the text is "X " with a
            // trailing space. The reason uses the ru-RU culture, and the fault detail carries
            // errorMessage.
            return new FaultException<JalneLioPosServiceFault>(
                        new JalneLioPosServiceFault(errorMessage), new FaultReason(
                    new FaultReasonText(mainFrontMessage + string.Format(" {0}{1}",
                                        string.IsNullOrEmpty(frontMessage) ? "" : Environment.NewLine,
                                        frontMessage ?? ""),
                    CultureInfo.GetCultureInfo("ru-ru"))));
        }
    }
}
