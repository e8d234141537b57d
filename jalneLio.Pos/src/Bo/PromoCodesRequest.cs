using jalneLio.Common.Domain.BO.DB;

namespace jalneLio.Pos.Bo
{
    /// <summary>
    /// Класс, описывающий запрос на создание доступных промо кодов
    /// </summary>
    public class PromoCodesRequest : BaseEntity
    {
        /// <summary>
        /// Members are virtual so NHibernate can create lazy-loading proxies for this entity.
        /// </summary>
        public virtual int Size { get; set; }

        public virtual System.DateTime WhenCreated { get; set; }

        public virtual bool IsProcessed { get; set; }
    }
}
