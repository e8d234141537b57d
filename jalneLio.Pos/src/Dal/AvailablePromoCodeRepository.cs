using jalneLio.Common.Hibernate.DAL;
using jalneLio.Pos.Bo;
using NHibernate;
using NHibernate.Linq;
namespace jalneLio.Pos.Dal
{
	/// <summary>
	/// Pool of prepared promo codes. Each code is handed out once.
	/// </summary>
	public class AvailablePromoCodeRepository : Repository<AvailablePromoCode>
	{
		/// <summary>
		/// Takes an arbitrary code, because no order is given, and deletes its row so no later call
		/// gets it. Returns null when the pool is empty.
		/// </summary>
		public string GetAndBlock(ISession session)
		{
			// The row stays update-locked until the transaction ends, so a concurrent call waits
			// for it and then takes another code.
			var availablePromoCode = session.QueryOver<AvailablePromoCode>()
				.Lock().Upgrade
				.Take(1)
				.SingleOrDefault();
			if (availablePromoCode == null)
				return null;
			session.Delete(availablePromoCode);
			return availablePromoCode.Code;
		}
	}
}
