using System;
using System.Collections.Generic;
using jalneLio.Common.Domain.BO.DB;

namespace jalneLio.Common.Bonus.Interfaces
{
    /// <summary>
    /// FullSum is the base for an unbound guest's bonus, for the MaxPaymentPercent cap and for
    /// ExtraPaymentSum. A non-null PromoCode adds an activation link and QR code. A CloseTime with
    /// a value selects receipt footers over bill footers.
    /// </summary>
    public interface IBaseJalneLioOrder : IEntity<Guid>
    {
        /// <summary>
        /// Сумма заказа
        /// </summary>
        decimal FullSum { get; }

        /// <summary>
        /// Промо-код
        /// </summary>
        string PromoCode { get; }

        /// <summary>
        /// ID заказа
        /// </summary>
        string OrderId { get; }

        /// <summary>
        /// Время закрытия
        /// </summary>
        DateTimeOffset? CloseTime { get; }

        /// <summary>
        /// Позиции заказа
        /// </summary>
        IList<IBaseJalneLioOrderItem> Items { get; }
    }

    /// <summary>
    /// The bonus helper reads only CanBePayedWithJalneLio and SumAfterDiscount. The sum of
    /// SumAfterDiscount over items allowed for bonus payment is the bonus-payable amount.
    /// </summary>
    public interface IBaseJalneLioOrderItem
    {
        /// <summary>
        /// Уникальный идентификатор
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Код продукта
        /// </summary>
        string ProductCode { get; }

        /// <summary>
        /// Название продукта
        /// </summary>
        string ProductName { get; }
        
        /// <summary>
        /// Категоря товара, обязательно null для AddBonusToCard
        /// </summary>
        string ProductCategory { get; }

        /// <summary>
        /// Количество позиций
        /// </summary>
        decimal Amount { get; }

        /// <summary>
        /// Сумма
        /// </summary>
        decimal Sum { get; }

        /// <summary>
        /// Сумма после скидки по акции
        /// </summary>
        decimal SumAfterDiscount { get; }

        /// <summary>
        /// Может ли оплачиваться бонусами
        /// </summary>
        bool CanBePayedWithJalneLio { get; }

        /// <summary>
        /// Комментарии к заказу обязательно null для AddBonusToCard
        /// </summary>
        string Comment { get; }

        /// <summary>
        /// Фиксированная цена, если нужно определить тотл заказа перед добавлением бонуса
        /// для гарантированной оплаты.
        /// обязательно null для AddBonusToCard
        /// </summary>
        decimal FixedPrice { get; }

        /// <summary>
        /// Время пробития позиции. Null - не пробита.
        /// </summary>
        DateTimeOffset? PrintTime { get; }

        /// <summary>
        /// Денежная добавка над позицией без учета скидок и наценок на счете.
        /// jalneLio.Common.Bonus.Interfaces.BaseJalneLioOrderItem.Extracharge должна
        /// быть включана в jalneLio.Common.Bonus.Interfaces.BaseJalneLioOrderItem.Sum 
        /// и jalneLio.Common.Bonus.Interfaces.BaseJalneLioOrderItem.SumAfterDiscount;
        /// </summary>
        decimal Extracharge { get; }

        /// <summary>
        /// Фиксированная скидка на заказ обязательно null для AddBonus2Card
        /// </summary>
        decimal Discount { get; }
    }
}
