using System;

namespace Alrilix.Service.Api.Common.Logging
{
    /// <summary>
    /// Контекст заказа, содержит: RequestId, ExternalId организации, OrderId заказа.
    /// Используется для логирования запросов
    /// </summary>
    public sealed partial class OrderLogContext
    {
        /// <summary>
        /// Значение идентификатора заказа по умолчанию, 
        /// если идентифкатор заказа для запроса не должен быть записан в журнал
        /// </summary>
        public const string NoneOrderId = "none";

        /// <summary>
        /// Значение идентификатора организации по умолчанию, 
        /// если идентифкатор организации для запроса не должен быть записан в журнал
        /// </summary>
        public const string NoneOrganizationExternalId = "none";

        /// <summary>
        /// Значение, которое будет записано, в журнал, если те или иные данные по текущему запросу отсутствуют
        /// </summary>
        public const string ValueNotAvailable = "not-available";

        /// <summary>
        /// Each call makes a new RequestId, so it passes the empty-Guid check. The "none" markers
        /// differ from the "not-available" substituted for blank input.
        /// </summary>
        public static OrderLogContext None()
        {
            return new OrderLogContext(Guid.NewGuid(), NoneOrganizationExternalId, NoneOrderId);
        }

        /// <summary>
        /// Идентификатор заказа. Присутствует в случае, если заказ был отправлен на сервер
        /// и для него существует OrderId, иначе запись производится как OrderLogContext.ValueNotAvailable
        /// </summary>
        public string OrderId { get; }

        /// <summary>
        /// Внешний (указанный при регистрации организации в Alrilix)
        /// идентификатор организации. Используется для записи в журнал вместо внутреннего идентификатора организации.
        /// </summary>
        public string OrganizationExternalId { get; }

        /// <summary>
        /// Идентификатор запроса
        /// </summary>
        public Guid RequestId { get; }

        /// <summary>
        /// Инициализация OrderLogContext
        /// </summary>
        /// <param name="requestId">Идентификатор запроса</param>
        /// <param name="organizationExternalId">Внешний идентификатор организации</param>
        /// <param name="orderId">Идентификатор заказа</param>
        public OrderLogContext(Guid requestId, string organizationExternalId, string orderId)
        {
            // Guid.Empty, including default(Guid), is rejected with ArgumentException.
            if (requestId == Guid.Empty)
            {
                throw new ArgumentException($"Argument {nameof(requestId)} is empty.");
            }

            // Null, empty or whitespace become "not-available". The logged OrderId and
            // OrganizationId are therefore never blank, which the [^,]+ groups in FrontApiLogger's
            // patterns rely on.
            OrderId = string.IsNullOrWhiteSpace(orderId) ? ValueNotAvailable : orderId;
            OrganizationExternalId = string.IsNullOrWhiteSpace(organizationExternalId) ? ValueNotAvailable : organizationExternalId;
            RequestId = requestId;
        }

        /// <summary>
        /// Инициализация OrderLogContext с новым идентификатором запроса
        /// </summary>
        /// <param name="organizationExternalId">Внешний идентификатор организации</param>
        /// <param name="orderId">Идентификатор заказа</param>
        public OrderLogContext(string organizationExternalId, string orderId)
            : this(Guid.NewGuid(), organizationExternalId, orderId)
        {
        }

        /// <summary>
        /// Создать OrderLogContext с указанным OrganizationExternalId и без OrderId.
        /// </summary>
        /// <param name="organizationExternalId">Внешний идентификатор организации, который оперделяет терминала и или план</param>
        public static OrderLogContext FromOrganizationExternalId(string organizationExternalId)
        {
            return new OrderLogContext(organizationExternalId, NoneOrderId);
        }

        /// <summary>
        /// Создать OrderLogContext с указанным OrderId и без OrganizationExternalId
        /// </summary>
        /// <param name="orderId">Идентификатор заказа</param>
        public static OrderLogContext FromOrderId(string orderId)
        {
            // The argument order is organization first, then order.
            return new OrderLogContext(NoneOrganizationExternalId, orderId);
        }
    }
}
