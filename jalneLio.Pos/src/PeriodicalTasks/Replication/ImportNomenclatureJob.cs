/*
 * Imports a nomenclature replication package into the local database. The package is requested
 * from the replication service, and the request carries the revision imported last time. When a
 * package comes back, one transaction does the import with batching on and the session's
 * flush-after-change and add/update logging switches off. It first updates the organization's
 * bonus settings and card masks, then the bonus threshold settings, then the order-to-user
 * bindings. Finally it stores the package revision in the DBVersion singleton. The two switches
 * are turned back on in a finally block, so they are restored even when the import throws.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using Common.Logging;
using jalneLio.Common.Bonus.Interfaces;
using jalneLio.Common.Domain.BO.DB;
using jalneLio.Common.Hibernate;
using jalneLio.Common.Hibernate.DAL;
using jalneLio.Pos.Bo;
using jalneLio.Pos.Converters;
using jalneLio.Pos.Extensions;
using jalneLio.Pos.Services;
using jalneLio.Service.Contracts.Replication;
using jalneLio.Service.Contracts.Replication.Data;
using NHibernate;
using NHibernate.Criterion;
using Alrilix.Common;
using ChequeSettings = jalneLio.Service.Contracts.Replication.Data.ChequeSettings;

namespace jalneLio.Pos.PeriodicalTasks.Replication {
    public sealed class ImportNomenclatureJob : AbstractReplicationJob {
        protected override void Execute(Quartz.IJobExecutionContext context, PosSettings posSettings) {
            var nomenclature = GetNomenclature(posSettings);
            // A null package leaves the database untouched, including the imported revision, so
            // the next run sends the same revision again.
            if (nomenclature == null) {
                return;
            }
           
            var stopWatch = Stopwatch.StartNew();
            SessionManager.RunTransacted(
                session => {
                    // Batching and the disabled switches serve the bulk writes below; the batch
                    // size itself is not reset afterwards.
                    session.SetBatchSize(1000);
                    session.SetFlushAfterChangeEnabled(false);
                    session.SetLogOnAddOrUpdateEnabled(false);
                    try {
                        ProcessNomenclatureImport(session, nomenclature);
                        // With flush-after-change off, pending changes are written here
                        // explicitly, while the switches are still off.
                        session.Flush();
                    }
                    finally {
                        session.SetFlushAfterChangeEnabled(true);
                        session.SetLogOnAddOrUpdateEnabled(true);
                    }
                });
            stopWatch.Stop();
            // Only slow imports are logged: 4999 ms stays silent, 5001 ms is logged.
            if (stopWatch.ElapsedMilliseconds > 5000) {
                Log.Debug($"Nomenclature import finished. Time spent: {stopWatch.ElapsedMilliseconds}ms");
            }
        }

        private void ProcessNomenclatureImport(ISession session, NomenclatureReplicationPackage nomenclature) {
            if (session == null) {
                throw new ArgumentNullException(nameof(session));
            }
            // Order matters: the organization step creates PosBonusSettings when it is absent, and
            // the threshold step then reads it with GetSingleton to update DefaultBonusPercent.
            this.UpdateOrganizationIfNeeded(session, nomenclature);
            this.ProcessBonusSettingsImportIfNeeded(session, nomenclature.ChequeSettings);
            ProcessOrderToUserBindingsIfNeeded(session, nomenclature);

            var dbVersion = session.GetSingleton<DBVersion>();
            // The three steps above run even when the revision is unchanged; only the DBVersion
            // write is skipped.
            if (dbVersion.ImportedRevision == nomenclature.Revision) {
                return;
            }

            dbVersion.ImportedRevision = nomenclature.Revision;
            Repositories.DBVersion.Update(session, dbVersion);
        }

        private void UpdateOrganizationIfNeeded(
            ISession session, 
            NomenclatureReplicationPackage nomenclature) {

            if (session == null) {
                throw new ArgumentNullException(nameof(session));
            }

            var orgDto = nomenclature.Organization;
            if (orgDto == null) {
                return;
            }
            
            // The settings singleton is created when missing; every field below is then
            // overwritten from the DTO, so nothing local survives an import.
            var bonusSettings = session.TryGetSingleton<PosBonusSettings>();
            bool isSettingsNew = bonusSettings == null;
            if (isSettingsNew) {
                bonusSettings = new PosBonusSettings();
            }
            bonusSettings.IsActive = orgDto.IsActive;
            bonusSettings.MaxPaymentPercent = orgDto.MaxPaymentPercent;
            bonusSettings.RequiredChequeSum = orgDto.RequiredChequeSum;
            bonusSettings.AllowPartialPayment = orgDto.AllowPartialPayment;
            bonusSettings.AllowPaymentWithoutPhoto = orgDto.AllowPaymentWithoutPhoto;
            bonusSettings.PromoCodeLength = orgDto.PromoCodeLength;
            bonusSettings.ExternalId = orgDto.OrganizationExternalId;
            // A null organization-active flag counts as active.
            bonusSettings.IsOrganizationActive = orgDto.IsOrganizationActive ?? true;
            bonusSettings.MinBalanceForPayment = orgDto.MinBalanceForPayment;
            bonusSettings.Name = orgDto.Name;
            bonusSettings.RequireUserInfo = orgDto.RequireUserInfo;
            bonusSettings.DeliverySettings = orgDto.DeliverySettings.ToBo();
            bonusSettings.FrontSettings = orgDto.FrontSettings.ToBo();
            bonusSettings.WebInterfaceUrl = orgDto.WebInterfaceUrl;
            // Card masks are synced in place before Add or Update, so they are saved together with
            // the settings.
            UpdateCardMasks(bonusSettings, orgDto);
            if (isSettingsNew) {
                Repositories.PosBonusSettings.Add(session, bonusSettings);
            } else {
                Repositories.PosBonusSettings.Update(session, bonusSettings);
            }
            // Flushed at once because automatic flushing is off in the import session, so the
            // settings are written before the threshold step reads PosBonusSettings.
            session.Flush();
        }

        /// <summary>
        /// Syncs masks by Id. Existing masks whose Id is in the DTO are updated in place, the
        /// others are removed, and DTO masks with unknown Ids are added. Example: existing {1,2}
        /// and DTO {2,3} give 1 removed, 2 updated, 3 added. A duplicate Id in either list makes
        /// ToDictionary throw ArgumentException.
        /// </summary>
        private static void UpdateCardMasks(IWithCardMasks org, JalneLioOrganizationReplicationInfo orgDto) {
            var existingMasksDictionary = org.CardMasks.ToDictionary(mask => mask.Id);
            var orgDtoMasksDictionary = orgDto.CardMasks.ToDictionary(mask => mask.Id);
            // Computed from the dictionary of existing masks taken before any removal; ToList
            // fixes the result before the collection changes.
            var masksToAdd = orgDto.CardMasks
                .Where(cm => !existingMasksDictionary.ContainsKey(cm.Id))
                .ToList();

            // Iterates a copy, so Remove does not change the collection being enumerated.
            foreach (var existingCard in org.CardMasks.ToList()) {
                if (orgDtoMasksDictionary.ContainsKey(existingCard.Id)) {
                    UpdateCardMaskBO(existingCard, orgDtoMasksDictionary[existingCard.Id]);
                } else {
                    org.CardMasks.Remove(existingCard);
                }
            }

            // Lazy Select; each new PosCardMask is built and filled only while the foreach below
            // enumerates it, and keeps the DTO's Id.
            var newCards = masksToAdd.Select(cm => {
                var cardMask = new PosCardMask { Id = cm.Id };
                return UpdateCardMaskBO(cardMask, cm);
            });

            foreach (var card in newCards) {
                org.CardMasks.Add(card);
            }
        }

        private void ProcessBonusSettingsImportIfNeeded(
            ISession session,
            ChequeSettings settings) {

            if (session == null) {
                throw new ArgumentNullException(nameof(session));
            }

            // Without cheque settings, the existing threshold settings and DefaultBonusPercent
            // stay as they are.
            if (settings == null) {
                return;
            }

            bool isNew = false;
            var bonusSettings = session.TryGetSingleton<PosBonusThresholdSettings>();
            if (bonusSettings == null) {
                isNew = true;
                bonusSettings = new PosBonusThresholdSettings();
            }

            bonusSettings.FooterForKnownUser = settings.FooterForKnownUser;
            bonusSettings.FooterForUnknownUser = settings.FooterForUnknownUser;
            bonusSettings.FooterForKnownUserWithMaxRank = settings.FooterForKnownUserWithMaxRank;
            bonusSettings.BillFooterForKnownUser = settings.BillFooterForKnownUser;
            bonusSettings.BillFooterForKnownUserWithMaxRank = settings.BillFooterForKnownUserWithMaxRank;
            bonusSettings.AllowLevelUp = settings.AllowLevelUp;
            // Items are replaced wholesale with a fresh list rather than matched one by one, so
            // the stored items always mirror the DTO's list.
            bonusSettings.Items = new System.Collections.Generic.List<PosBonusThresholdSettingsItem>(settings.Items.Count);
            foreach (var item in settings.Items) {
                bonusSettings.Items.Add(new PosBonusThresholdSettingsItem {
                    BonusRatio = item.BonusRatio,
                    CommentText = item.CommentText,
                    SmsTemplateText = item.SmsTemplateText,
                    SendSms = item.SendSms,
                    Name = item.Name,
                    Threshold = item.Threshold,
                    TtlInHours = item.TtlInHours,
                    TtlConfirmationSum = item.TtlConfirmationSum
                });
            }

            // The default percent is the ratio of the first item with a positive ratio, in DTO
            // order, or else 0. Example: ratios 0, 5, 10 give 5. PosBonusSettings is updated only
            // when this value differs.
            var bonusPercent = bonusSettings.Items.FirstOrDefault(i => i.BonusRatio > 0)?.BonusRatio ?? 0;
            var orgBonusSettings = session.GetSingleton<PosBonusSettings>();
            if (orgBonusSettings.DefaultBonusPercent != bonusPercent) {
                orgBonusSettings.DefaultBonusPercent = bonusPercent;
                Repositories.PosBonusSettings.Update(session, orgBonusSettings);
            }

            if (isNew) {
                Repositories.PosBonusThresholdSettings.Add(session, bonusSettings);
            } else {
                Repositories.PosBonusThresholdSettings.Update(session, bonusSettings);
            }
        }

        private static void ProcessOrderToUserBindingsIfNeeded(
            ISession s, 
            NomenclatureReplicationPackage package) {

            var orderBindings = package.OrderToUserBindings;
            // A null or empty binding list skips the step entirely.
            if (orderBindings == null || orderBindings.Length == 0) {
                return;
            }

            var guids = orderBindings.Select(u => u.OrderId).ToArray();
            var existingBindings = new System.Collections.Generic.Dictionary<Guid, PosOrderToUserBinding>();
            // The order ids go to RunByBlocks with a block size of 2000. Each block becomes one
            // SQL filter on the id column, and the loaded rows are merged into existingBindings.
            guids.RunByBlocks(2000, blockGuids => {
                string filter = HibernateUtil.GetFilter("{alias}.id", blockGuids);
                var bindings = s.CreateCriteria(typeof(PosOrderToUserBinding))
                    .Add(Expression.Sql(filter))
                    .List<PosOrderToUserBinding>()
                    .ToDictionary(u => u.Id);
                foreach (var binding in bindings) {
                    existingBindings.Add(binding.Key, binding.Value);
                }
            });

            var repo = Repositories.PosOrderToUserBinding;
            foreach (var dto in orderBindings) {
                PosOrderToUserBinding existing;
                bool isNew = !existingBindings.TryGetValue(dto.OrderId, out existing);
                if (isNew) {
                    // A new binding takes the order id as its key and the local current time as
                    // its creation time.
                    existing = new PosOrderToUserBinding { Id = dto.OrderId, WhenCreated = DateTime.Now };
                }

                // Null macrodefs leave an existing binding's macrodefs unchanged, and a new
                // binding gets none.
                if (dto.Macrodefs != null) {
                    existing.Macrodefs = PosServerDependMacrodefsConverter.ToBo(dto.Macrodefs);
                }
                
                if (isNew) {
                    repo.Add(s, existing);
                    // Recording the new binding means a repeated OrderId later in the same package
                    // updates it instead of adding it a second time.
                    existingBindings.Add(existing.Id, existing);
                } else {
                    repo.Update(s, existing);
                }
            }
        }

        /// <summary>
        /// A replication service fault has its detail message logged and is then rethrown with its
        /// stack intact. Other exceptions pass through unlogged and end the run before any import.
        /// </summary>
        private NomenclatureReplicationPackage GetNomenclature(PosSettings posSettings) {
            var request = this.GetReplicationRequest(posSettings);
            NomenclatureReplicationPackage nomenclature;
            try {
                nomenclature = posSettings.Call<IJalneLioReplicationService, NomenclatureReplicationPackage>(s => s.GetNomenclatureReplicationPackageWithNullIfNotChanged(request), "GetNomenclatureReplicationPackageWithNullIfNotChanged");
            } catch (FaultException<JalneLioReplicationServiceFault> e) {
                if (!string.IsNullOrEmpty(e.Detail?.Message)) {
                    Log.Error(e.Detail.Message);
                }

                throw;
            }

            // A null package is logged as an empty value.
            Log.Debug($"Received nomenclature: {nomenclature}");
            return nomenclature;
        }

        /// <summary>
        /// Reads the imported revision in its own transaction and sends it along with the assembly
        /// version, machine name, POS id and RMS version. Server-dependent macrodefs are requested,
        /// and the binding import converts them with PosServerDependMacrodefsConverter.
        /// </summary>
        private ReplicationRequest GetReplicationRequest(PosSettings posSettings) {
            var assembly = Assembly.GetExecutingAssembly();
            var assemblyName = assembly.GetName();
            string version = assemblyName.Version.ToString();
            string computerName = Environment.MachineName;

            return SessionManager.CallTransacted(
                session => {
                    var dbVersion = session.GetSingleton<DBVersion>();
                    return new ReplicationRequest{
                        OrganizationExternalId = posSettings.OrganizationId,
                        Revision = dbVersion.ImportedRevision,
                        Version = version,
                        RmsVersion = posSettings.RmsVersion,
                        ComputerName = computerName,
                        PosId = posSettings.Id,
                        UseServerDependMacrodefs = true,
                    };
                });
        }

        /// <summary>
        /// Copies mask text and auto-create flag and maps the type. DiscountCardMask maps to
        /// DiscountCardsNumbersMask. An unmapped type throws ArgumentOutOfRangeException, which
        /// fails the whole import transaction. Returning the same object lets the Select above use
        /// it inline.
        /// </summary>
        private static ICardMask UpdateCardMaskBO(ICardMask cardMask, CardMaskInfo cardMaskDto) {
            cardMask.CardNumberMask = cardMaskDto.CardNumberMask;
            cardMask.AutoCreateNewUsers = cardMaskDto.AutoCreateNewUsers;
            switch (cardMaskDto.MaskType) {
                case CardMaskInfoType.MagCardMask:
                    cardMask.MaskType = CardMaskType.MagCardMask;
                    break;
                case CardMaskInfoType.PhoneMask:
                    cardMask.MaskType = CardMaskType.PhoneMask;
                    break;
                case CardMaskInfoType.DiscountCardMask:
                    cardMask.MaskType = CardMaskType.DiscountCardsNumbersMask;
                    break;
                case CardMaskInfoType.TechCardMask:
                    cardMask.MaskType = CardMaskType.TechCardMask;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return cardMask;
        }
    }
}
