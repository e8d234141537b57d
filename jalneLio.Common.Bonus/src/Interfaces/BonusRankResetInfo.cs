using System;

namespace jalneLio.Common.Bonus.Interfaces
{
    /// <summary>
    /// Расширенная информация о сгорании бонусов.
    /// </summary>
    public sealed class BonusRankResetInfo
    {
        /// <summary>
        /// Пустой объект
        /// </summary>
        public static readonly BonusRankResetInfo Empty = new BonusRankResetInfo(DateTimeOffset.MinValue, DateTimeOffset.MaxValue, decimal.Zero);

        /// <summary>
        /// Read back only through MinOrderSumToHoldCurrentRank. ApplyRankExpiredDateAndSum prints
        /// it only when it is above zero.
        /// </summary>
        private readonly decimal minOrderSumToHoldCurrentRank;

        /// <summary>
        /// конструктор класса BonusRankResetInfo
        /// </summary>
        /// <param name="now">текущая дата на сервере системы</param>
        /// <param name="expiredDateAndTimeZone">дата окончания действия рангов</param>
        /// <param name="orderSumToHoldCurrentRank">минимальная сумма заказа системы для удержания значения ранга заказчика (обнуление рангов за 2 дня до ДатыТекущая+ВремяАктуальностиРангов)</param>
        public BonusRankResetInfo(DateTimeOffset now, DateTimeOffset expiredDateAndTimeZone, decimal orderSumToHoldCurrentRank)
        {
            // TimeLeftToResetBonusesRank is ExpiredDate minus Now. An ExpiredDate earlier than now
            // gives a negative time left.
            this.Now = now;
            this.ExpiredDate = expiredDateAndTimeZone;
            this.minOrderSumToHoldCurrentRank = orderSumToHoldCurrentRank;
        }

        /// <summary>
        /// конструктор класса BonusRankResetInfo
        /// </summary>
        /// <param name="timeLeft">время, через которое сгорят ранги</param>
        public BonusRankResetInfo(TimeSpan timeLeft)
        {
            this.minOrderSumToHoldCurrentRank = decimal.Zero;
            // The clock is read once, and ExpiredDate is set from that same reading. So the time
            // left equals timeLeft exactly: 2 hours at 10:00 gives 12:00.
            this.Now = Module.Common.SystemTime.NowOffset;
            this.ExpiredDate = this.Now + timeLeft;
        }

        /// <summary>
        /// дата текущая
        /// </summary>
        public DateTimeOffset Now { get; }

        /// <summary>
        /// дата сгорания рангов
        /// </summary>
        public DateTimeOffset ExpiredDate { get; }

        /// <summary>
        /// Минимальная сумма заказа системы для удержания значения ранга заказчика (обнуление рангов за 2 дня до ДатыТекущая+ВремяАктуальностиРангов)
        /// </summary>
        public decimal MinOrderSumToHoldCurrentRank { get { return this.minOrderSumToHoldCurrentRank; } }

        /// <summary>
        /// Сколько осталось времени до обнуления бонусов.
        /// </summary>
        public TimeSpan TimeLeftToResetBonusesRank {  get { return this.ExpiredDate - this.Now; } }

        /// <summary>
        /// Вычисляет бесконечность TTL ранга на основании TimeLeftToResetBonusesRank.
        /// </summary>
        public bool IsTtlUnlimited
        {
            get { return this.TimeLeftToResetBonusesRank.TotalMinutes >= Int32.MaxValue / 10; }
        }

        /// <summary>
        /// Конструктор для неявного приведения типов
        /// </summary>
        /// <param name="t">время, через которое сгорят бонусы</param>
        public static implicit operator BonusRankResetInfo(TimeSpan t)
        {
            // Any TimeSpan converts implicitly. The clock is read at conversion time, and the hold
            // sum is zero, so {ConfirmSum} prints empty.
            return new BonusRankResetInfo(t);
        }

        /// <summary>
        /// Оператор неявного приведения для TimeSpan
        /// </summary>
        public static implicit operator TimeSpan(BonusRankResetInfo b)
        {
            // A null instance throws NullReferenceException here rather than converting to a zero
            // TimeSpan.
            return b.TimeLeftToResetBonusesRank;
        }

        /// <summary>
        /// Переопределенный оператор равенства системы
        /// </summary>
        /// <param name="obj">объект сравнения</param>
        public override bool Equals(Object obj)
        {
            BonusRankResetInfo other = obj as BonusRankResetInfo;

            if (other == null)
            {
                return false;
            }

            // Only the time left and the hold sum are compared. Two instances made at different
            // moments, with the same remaining time, are equal.
            return other.TimeLeftToResetBonusesRank == this.TimeLeftToResetBonusesRank
                && other.MinOrderSumToHoldCurrentRank == this.MinOrderSumToHoldCurrentRank;
        }

        /// <summary>
        /// Вернуть значение хэша для запрошенного типа
        /// </summary>
        public override Int32 GetHashCode()
        {
            // Uses the same two values as Equals, so equal instances hash alike. Addition binds
            // tighter than XOR, so 100 is added to the sum's hash before the XOR.
            return TimeLeftToResetBonusesRank.GetHashCode()
                ^ MinOrderSumToHoldCurrentRank.GetHashCode() + 100;
        }

        /// <summary>
        /// Переопределенный метов System.Object.ToString()
        /// </summary>
        /// <returns>Возвращает строковое представление информации</returns>
        public override String ToString()
        {
            return String.Format(
                "Now:{0} ExpiredDate:{1} MinOrderSumToHoldCurrentRank:{2} TimeLeftToResetBonusesRank:{3}",
                this.Now,
                this.ExpiredDate,
                this.MinOrderSumToHoldCurrentRank,
                this.TimeLeftToResetBonusesRank);
        }
    }
}
