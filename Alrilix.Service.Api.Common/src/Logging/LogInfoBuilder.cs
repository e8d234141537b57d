using System;
using System.Collections.Generic;

namespace Alrilix.Service.Api.Common.Logging
{
    /// <summary>
    /// Информация о вызове для записи во фронтовый лог
    /// </summary>
    public sealed class LogInfoBuilder
    {
        /// <summary>
        /// The same clock gives BeginTime and EndTime, so the duration follows whatever time source
        /// was injected.
        /// </summary>
        private readonly Func<DateTime> getDateNowFunc;

        /// <summary>
        /// Дата начала обработки запроса
        /// </summary>
        public DateTime BeginTime { get; }

        /// <summary>
        /// Дата окончания обработки запроса
        /// </summary>
        public DateTime EndTime { get; private set; }

        /// <summary>
        /// Контекст заказа, в кототором логируется запрос
        /// </summary>
        public OrderLogContext OrderLogContext { get; }

        /// <summary>
        /// Название метода
        /// </summary>
        public string MethodName { get; }

        /// <summary>
        /// Набор параметров запроса (входных аргументов метода), которые будут записаны в журнал
        /// </summary>
        public IEnumerable<ApiLogField> RequestFields { get; }

        /// <summary>
        /// Набор параметров ответа на запрос, которые будут записаны в журнал
        /// </summary>
        public IEnumerable<ApiLogField> ResponseFields { get; private set; }

        /// <summary>
        /// Исключение, а случае ошибки при обработке запроса
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Продолжительность вызова
        /// </summary>
        public TimeSpan GetDuration() => EndTime - BeginTime;

        /// <summary>
        /// Инициализация новой инфы о запросе,
        /// которая будет записана во фронтовый лог
        /// </summary>
        /// <param name="getDateNowFunc">Функция для получения текущего времени</param>
        /// <param name="methodName">Название метода</param>
        /// <param name="orderLogContext">Контекст заказа, в кототором логируется запрос</param>
        /// <param name="requestFields">Параметры запроса (входных аргументов)</param>
        public LogInfoBuilder(Func<DateTime> getDateNowFunc, string methodName, OrderLogContext orderLogContext, IEnumerable<ApiLogField> requestFields)
        {
            // Checked in order: clock, method name, context. An empty method name throws
            // ArgumentNullException. requestFields may be null, and the logger prints it as
            // "null".
            if (getDateNowFunc == null)
            {
                throw new ArgumentNullException(nameof(getDateNowFunc));
            }

            if (string.IsNullOrEmpty(methodName))
            {
                throw new ArgumentNullException(nameof(methodName));
            }

            if (orderLogContext == null)
            {
                throw new ArgumentNullException(nameof(orderLogContext));
            }

            OrderLogContext = orderLogContext;
            MethodName = methodName;
            RequestFields = requestFields;

            this.getDateNowFunc = getDateNowFunc;
            // BeginTime is taken at construction, so the builder must be created immediately
            // before the timed work.
            BeginTime = getDateNowFunc();
        }

        /// <summary>
        /// Завершить обработку запроса.
        /// Производит запись времени окончания обработки запроса.
        /// </summary>
        /// <param name="responseFields">Набор параметров ответа на запрос, которые будут записаны в журнал</param>
        public void EndProcessRequest(IEnumerable<ApiLogField> responseFields = null)
        {
            // EndTime stays default(DateTime) until this method or Error runs, making GetDuration
            // hugely negative before then. Each call overwrites EndTime, so the last call wins.
            EndTime = getDateNowFunc();
            ResponseFields = responseFields;
        }

        /// <summary>
        /// Зарегистрировать ошибку при обработки запроса.
        /// Производит запись времени окончания обработки запроса и информации ошибки.
        /// </summary>
        /// <param name="exc">Исключение</param>
        public void Error(Exception exc)
        {
            // Error leaves ResponseFields unchanged. A later EndProcessRequest call overwrites
            // EndTime and ResponseFields but keeps Exception.
            EndTime = getDateNowFunc();
            Exception = exc;
        }
    }
}
