/*
 * Keeps a local pool of promo codes topped up. In one transaction it finds or creates an
 * unprocessed PromoCodesRequest, keeps only the first found and deletes any extras. No request is
 * created while the pool already holds at least CodesBatchSize codes. The request's id and size go
 * to the replication service. In a second transaction the request is marked processed and each
 * returned code is stored as an AvailablePromoCode. Because the request is saved before the
 * service call, a failed call leaves it unprocessed, and the next run resends the same request id.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using jalneLio.Common.Hibernate;
using jalneLio.Pos.Bo;
using jalneLio.Pos.Services;
using jalneLio.Service.Contracts.Replication;
using jalneLio.Service.Contracts.Replication.Data;
using NHibernate;
using NHibernate.Criterion;
using AvailablePromoCode = jalneLio.Pos.Bo.AvailablePromoCode;

namespace jalneLio.Pos.PeriodicalTasks.Replication {
    public sealed class RequestPromoCodesPoolJob : AbstractReplicationJob {
        /// <summary>
        /// Serves both as the refill threshold and as the requested size. With 100 and 40 codes
        /// stored, a request for 100 is made; with 100 or more stored, none is made.
        /// </summary>
        public int CodesBatchSize { get; set; }

        private PromoCodesRequest GetActiveRequest(ISession session, int codesBatchSize) {
            if (session == null) {
                throw new ArgumentNullException(nameof(session));
            }

            Guid activeRequestId = Guid.Empty;

            var activeRequestOver = QueryOver.Of<PromoCodesRequest>().Where(r => r.IsProcessed == false);
            var activeRequests = activeRequestOver
                .GetExecutableQueryOver(session)
                .List();
            // The query has no ordering, so the one kept is simply the first returned.
            foreach (var outdated in activeRequests.Skip(1)) {
                Log.Warn($"Multiple not processed promo code requests found. Removing request {outdated.Id}");
                session.Delete(outdated);
            }

            if (!activeRequests.Any()) {
                var codesRowCount = session.QueryOver<AvailablePromoCode>().RowCount();
                if (codesRowCount >= codesBatchSize) {
                    // No request exists here and activeRequestId is still empty, so this returns
                    // null and the job stops.
                    return activeRequestId == Guid.Empty ? null : session.Get<PromoCodesRequest>(activeRequestId);
                }

                var request = new PromoCodesRequest {
                    IsProcessed = false,
                    Size = codesBatchSize,
                    WhenCreated = DateTime.Now
                };
                activeRequestId = request.Id;
                session.Save(request);
                session.Flush();
            } else {
                activeRequestId = activeRequests.First().Id;
            }

            return activeRequestId == Guid.Empty ? null : session.Get<PromoCodesRequest>(activeRequestId);
        }

        private void SaveNewCodes(
            ISession session, 
            Guid activeRequestId, 
            PromoCodesPool promoCodesPool) {

            if (session == null) {
                throw new ArgumentNullException(nameof(session));
            }

            var request = session.Get<PromoCodesRequest>(activeRequestId);
            // The request is marked processed in the same session that stores the codes, even when
            // the pool is empty.
            request.IsProcessed = true;
            Repositories.PromoCodesRequest.Update(session, request);

            session.SetLogOnAddOrUpdateEnabled(false);
            session.SetFlushAfterChangeEnabled(false);
            try {
                foreach (var code in promoCodesPool.Codes) {
                    var promoCode = new AvailablePromoCode {
                        Code = code,
                        WhenRegistered = DateTime.Now
                    };
                    Repositories.AvailablePromoCode.Add(session, promoCode);
                }

                session.Flush();
                if (promoCodesPool.Codes.Count > 0) {
                    Log.Debug($"Saved promocodes: {promoCodesPool.Codes.Count}");
                }
            } finally {
                session.SetFlushAfterChangeEnabled(true);
                session.SetLogOnAddOrUpdateEnabled(true);
            }
        }

        protected override void Execute(Quartz.IJobExecutionContext context, PosSettings posSettings) {
            // Null means the pool is full enough, so the service is not called.
            var activeRequest = SessionManager.CallTransacted(session => this.GetActiveRequest(session, this.CodesBatchSize));
            if (activeRequest == null) {
                return;
            }

            var poolRequest = new PromoCodesPoolRequest {
                OrganizationId = posSettings.OrganizationId,
                RequestId = activeRequest.Id,
                Size = activeRequest.Size,
            };

            var promoCodesPool = posSettings.Call<IJalneLioReplicationService, PromoCodesPool>(s => s.RequestPromoCodesPool(poolRequest), "RequestPromoCodesPool");
            SessionManager.RunTransacted(session => this.SaveNewCodes(session, activeRequest.Id, promoCodesPool));
        }
    }
}
