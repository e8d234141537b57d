using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Alrilix.Service.Api.Common;
using Alrilix.Service.Api.Common.Logging;

namespace Alrilix.Service.Api.Common.Logging
{
    /// <summary>
    /// Класс для роведения лоирования входящих запросов от POS-команд 
    /// в журнале с помощью указанной функции записи
    /// </summary>
    public sealed class FrontApiLogger
    {
        /// <summary>
        /// Форамат даты при записи в журнал
        /// </summary>
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// Писатель в журнал
        /// </summary>
        private readonly Action<string> writeLogFunc;

        /// <summary>
        /// Функция для определение текщего времени
        /// </summary>
        private readonly Func<DateTime> getDateNowFunc;

        /// <summary>
        /// Инициализация логировщика запросов с помощью Func запсииси в журнал
        /// </summary>
        /// <param name="writeLogFunc">Метод записи в журнал</param>
        /// <param name="getDateNowFunc">Функция для получения текущего времени</param>
        public FrontApiLogger(Action<string> writeLogFunc, Func<DateTime> getDateNowFunc)
        {
            // Neither argument is checked. A null writer fails at the first log write, and a null
            // clock fails in LogInfoBuilder with ArgumentNullException.
            this.writeLogFunc = writeLogFunc;
            this.getDateNowFunc = getDateNowFunc;
        }

        /// <summary>
        /// Комплексная операция, которая собирает информацию метода в журнал о:
        /// вызове, данные о времени, результаты отработки метода и исключения, в случае их неудачного решения.
        /// Все необходимые данные для ролирования запроса передаются в функцию
        /// </summary>
        /// <typeparam name="TCallResult">Тип данных результата отработки метода</typeparam>
        /// <param name="orderLogContext">Контекст заказа, в кототором логируется запрос</param>
        /// <param name="loggingAction">"Подзапрос", который будет отправлени в комплексной  операции</param>
        /// <param name="requestFields">Параметры запроса (входных аргументов), которые будут записаны в журнал</param>
        /// <param name="responseFields">
        /// Необходимо записать параметры ответа (результата отработки метода) в журнал, то нужно указать Func,
        /// который будет получать объект типа <typeparamref name="TCallResult"/>
        /// и возвращать результат в виде массива <see cref="ApiLogField"/>
        /// </param>
        public TCallResult LogCall<TCallResult>(
            OrderLogContext orderLogContext,
            Func<TCallResult> loggingAction,
            IEnumerable<ApiLogField> requestFields = null,
            Func<TCallResult, ApiLogField[]> responseFields = null)
        {
            // GetNameCallingMethod must be called directly from this method: frame 2 is then the
            // caller of LogCall. Moving the call into a helper or lambda shifts the frame and logs
            // the wrong name.
            var logEvent = new LogInfoBuilder(getDateNowFunc, GetNameCallingMethod(), orderLogContext, requestFields);
            // The Begin entry is written before the action runs. A null orderLogContext throws
            // from the builder before anything is logged.
            LogBegin(logEvent);
            ApiLogField[] fields = null;

            try
            {
                var result = loggingAction();
                // responseFields runs inside the try. If it throws, the call is logged as an
                // error, the exception propagates, and the result is lost.
                fields = responseFields == null ? new ApiLogField[0] : responseFields(result);
                // On success EndProcessRequest runs here and again in finally, so the logged
                // EndTime comes from the finally call.
                logEvent.EndProcessRequest(fields);
                return result;
            }
            catch (Exception exc)
            {
                // A bare throw keeps the original stack trace.
                logEvent.Error(exc);
                throw;
            }
            finally
            {
                // On failure fields is still null, so the End entry shows Response: null. EndTime
                // is taken again here after Error, and Exception is kept.
                logEvent.EndProcessRequest(fields);
                // The End entry is written on both success and failure. Duration is written as
                // whole milliseconds, e.g. 1234.6 ms becomes 1235. If writeLogFunc throws here
                // during a failure, that exception replaces the original one.
                LogEnd(logEvent, false);
            }
        }

        /// <summary>
        /// Комплексная операция, которая собирает информацию метода в журнал о:
        /// вызове, данные о времени, и исключения, в случае их неудачного решения.
        /// Все необходимые данные для ролирования запроса передаются в функцию
        /// </summary>
        /// <param name="orderLogContext">Контекст заказа, в кототором логируется запрос</param>
        /// <param name="loggingAction">"Подзапрос", который будет отправлени в комплексной  операции</param>
        /// <param name="requestFields">Параметры запроса (входных аргументов), которые будут записаны в журнал</param>
        public void LogRun(OrderLogContext orderLogContext, Action loggingAction, ApiLogField[] requestFields = null)
        {
            // The same frame-2 rule applies: the caller of LogRun is recorded only while
            // GetNameCallingMethod is called directly here.
            var builder = new LogInfoBuilder(getDateNowFunc, GetNameCallingMethod(), orderLogContext, requestFields);
            LogBegin(builder);
            try
            {
                loggingAction();
            }
            catch (Exception exc)
            {
                builder.Error(exc);
                throw;
            }
            finally
            {
                // No response fields are passed. LogEnd prints "void" for LogRun whether or not
                // the action threw.
                builder.EndProcessRequest();
                LogEnd(builder, true);
            }
        }

        /// <summary>
        /// Производит запись в журнал о том, что начал выполнятся запрос
        /// </summary>
        private void LogBegin(LogInfoBuilder builder)
        {
            // Регексп для выборки в PEMP:
            // RequestId: (?<RequestId>.*), OrganizationId: (?<OrganizationId>[^,]+), MethodName: (?<MethodName>[^,]+), Type: Begin, BeginTime: (?<BeginTime>[^,]+), OrderId: (?<OrderId>[^,]+), Request: \[
            writeLogFunc($"RequestId: {builder.OrderLogContext.RequestId}, " +
                         $"OrganizationId: {builder.OrderLogContext.OrganizationExternalId}, " +
                         $"MethodName: {builder.MethodName}, " +
                         $"Type: Begin, " +
                         $"BeginTime: {builder.BeginTime.ToString(DateFormat)}, " +
                         $"OrderId: {builder.OrderLogContext.OrderId}, " +
                         $"Request: {GetApiLogFieldsString(builder.RequestFields)}");
        }

        /// <summary>
        /// Производит запись в журнал о том, что закончил выполнятся запрос
        /// </summary>
        private void LogEnd(LogInfoBuilder builder, bool isLogRun)
        {
            // Регексп для выборки в PEMP, без исключения:
            // RequestId: (?<RequestId>.*), OrganizationId: (?<OrganizationId>[^,]+), MethodName: (?<MethodName>[^,]+), Type: End, BeginTime: (?<BeginTime>[^,]+), EndTime: (?<EndTime>[^,]+), Duration: (?<Duration>[^,]+), OrderId: (?<OrderId>[^,]+), Request: \[(?<Request>.+)\], Response: (void|\[(?<Response>.*)\])$
            // Регексп для выборки в PEMP, с исключением:
            // RequestId: (?<RequestId>.*), OrganizationId: (?<OrganizationId>[^,]+), MethodName: (?<MethodName>[^,]+), Type: End, BeginTime: (?<BeginTime>[^,]+), EndTime: (?<EndTime>[^,]+), Duration: (?<Duration>[^,]+), OrderId: (?<OrderId>[^,]+), Request: \[(?<Request>.+)\], Response: (void|\[(?<Response>.*)\]), Exception: (?<Exception>.*)$
            writeLogFunc($"RequestId: {builder.OrderLogContext.RequestId}, " +
                         $"OrganizationId: {builder.OrderLogContext.OrganizationExternalId}, " +
                         $"MethodName: {builder.MethodName}, " +
                         $"Type: End, " +
                         $"BeginTime: {builder.BeginTime.ToString(DateFormat)}, " +
                         $"EndTime: {builder.EndTime.ToString(DateFormat)}, " +
                         $"Duration: {builder.GetDuration().TotalMilliseconds:F0}, " +
                         $"OrderId: {builder.OrderLogContext.OrderId}, " +
                         $"Request: {GetApiLogFieldsString(builder.RequestFields)}, " +
                         $"Response: {(isLogRun ? "void" : GetApiLogFieldsString(builder.ResponseFields))}" +
                         $"{(builder.Exception != null ? $", Exception: {builder.Exception}" : string.Empty)}");
        }

        /// <summary>
        /// Null gives "null" and empty gives "[]". Otherwise the output looks like [orderId: 42,
        /// sum: 100.5]. Values are unquoted, and a null value prints as nothing. This format must
        /// stay in step with the regex patterns above LogBegin and LogEnd.
        /// </summary>
        private static string GetApiLogFieldsString(IEnumerable<ApiLogField> fields)
        {
            if (fields == null)
            {
                return "null";
            }
            return "[" + string.Join(", ", fields.Select(f => $"{f.Name}: {f.Value}")) + "]";
        }

        /// <summary>
        /// Получение названия метода, из котрого был вызван текущий метод
        /// </summary>
        private static string GetNameCallingMethod() => new StackTrace().GetFrame(2).GetMethod().Name;
    }
}
