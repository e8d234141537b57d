/*
 * Holds one shared repository object per persisted entity type, reachable from anywhere through
 * static properties. The static constructor creates every instance, and the private setters mean
 * only this class can assign them. Five entities use their own repository classes from the Dal
 * namespace, and the other five use the generic Repository<T> directly.
 */
using jalneLio.Common.Domain.BO.DB;
using jalneLio.Common.Hibernate.DAL;
using jalneLio.Pos.Dal;

namespace jalneLio.Pos.Bo
{
    public static class Repositories
    {
        #region Properties
        public static PosOrderPayedEventRepository PosOrderPayedEvent { get; private set; }
        public static AvailablePromoCodeRepository AvailablePromoCode { get; private set; }
        public static PosOrderInfoRepository PosOrderInfo { get; private set; }
        public static PosOrderToUserBindingRepository PosOrderToUserBinding { get; private set; }
        public static PosOrderToExternalUserIdBindingRepository PosOrderToExternalUserIdBinding { get; private set; }
        /// <summary>
        /// From here down, each entity has no repository subclass and gets a plain generic
        /// instance.
        /// </summary>
        public static Repository<PosBonusSettings> PosBonusSettings { get; private set; }
        public static Repository<DBVersion> DBVersion { get; private set; }
        public static Repository<PosSettings> PosSettings { get; private set; }
        public static Repository<PosBonusThresholdSettings> PosBonusThresholdSettings { get; private set; }
        public static Repository<PromoCodesRequest> PromoCodesRequest { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// The runtime runs this at most once, before the first property read, so reads never see
        /// null; an exception here makes every later access throw TypeInitializationException.
        /// </summary>
        static Repositories()
        {
            Bo.Repositories.PosOrderPayedEvent = new PosOrderPayedEventRepository();
            Bo.Repositories.AvailablePromoCode = new AvailablePromoCodeRepository();
            Bo.Repositories.PosOrderInfo = new PosOrderInfoRepository();
            Bo.Repositories.PosOrderToUserBinding = new PosOrderToUserBindingRepository();
            Bo.Repositories.PosOrderToExternalUserIdBinding = new PosOrderToExternalUserIdBindingRepository();
            Bo.Repositories.PosBonusSettings = new Repository<PosBonusSettings>();
            Bo.Repositories.DBVersion = new Repository<DBVersion>();
            Bo.Repositories.PosSettings = new Repository<PosSettings>();
            Bo.Repositories.PosBonusThresholdSettings = new Repository<PosBonusThresholdSettings>();
            Bo.Repositories.PromoCodesRequest = new Repository<PromoCodesRequest>();
        }
        #endregion
    }
}
