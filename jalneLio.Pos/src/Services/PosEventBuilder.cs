/*
 * Builds one PosEvent for an operation. BeginEvent stamps the type, order, scope and caller plus
 * process-wide version info, and starts a stopwatch. SetError marks the event as failed. GetResult
 * fills in the elapsed time before EventLogger saves the event. UnhandledError makes a builder
 * already in the error state, with no timer.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using jalneLio.Service.Contracts.Front.Data;

namespace jalneLio.Pos.Services
{
    internal sealed class PosEventBuilder
    {
        /// <summary>
        /// Read once per process, so every event carries the same app and OS versions.
        /// </summary>
        private static readonly string AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        private static readonly string OsVersion = Environment.OSVersion.Version.ToString();
        private static readonly string OsType = Environment.OSVersion.Platform.ToString();

        /// <summary>
        /// Null for builders from UnhandledError, which gives those events no duration.
        /// </summary>
        private Stopwatch timer;
        private PosEvent result;

        public Exception Exception { get; private set; }

        public static PosEventBuilder BeginEvent(string eventType, string orderId, string eventScope, string callerName)
        {
            return new PosEventBuilder
                   {
                       result = CreateEvent(eventType, orderId, eventScope, callerName),
                       timer = Stopwatch.StartNew()
                   };
        }

        public static PosEventBuilder BeginEventWithoutEventScope(string eventType, string orderId, string callerName)
        {
            // Events with no meaningful scope get the literal "none".
            return BeginEvent(eventType, orderId, "none", callerName);
        }

        public static PosEventBuilder UnhandledError(Exception exception)
        {
            var builder = new PosEventBuilder
                          {
                              result = CreateEvent("UnhandledError", "unknown", "unknown", String.Empty)
                          };
            builder.SetError(exception);
            return builder;
        }

        public void SetError(Exception exception)
        {
            Exception = exception;
            AddExceptionInfoToEvent(result, exception);
        }

        public PosEvent GetResult()
        {
            // Duration is the time since BeginEvent at the moment of this call. Calling again
            // updates the same instance.
            result.Duration = timer?.ElapsedMilliseconds;
            return result;
        }

        private static void AddExceptionInfoToEvent(PosEvent posEvent, Exception exception)
        {
            // Appends on each call. UnhandledError yields "UnhandledErrorErr", and a second
            // SetError on it would give "UnhandledErrorErrErr".
            posEvent.EventType += "Err";
            if (exception == null)
            {
                // A null exception still marks the event as failed, and StackInfo stays unset.
                posEvent.Message = "Exception object is null";
            }
            else
            {
                posEvent.Message = exception.Message;
                posEvent.StackInfo = exception.StackTrace;
            }
        }

        private static PosEvent CreateEvent(string eventType, string orderId, string eventScope, string callerName)
        {
            return new PosEvent
                   {
                       TimeStamp = DateTimeOffset.Now,
                       EventType = eventType,
                       OrderId = orderId,
                       EventScope = eventScope,
                       AppVersion = AppVersion,
                       OsVersion = OsVersion,
                       OsType = OsType,
                       EventSource = "pos",
                       SourceMethodName = callerName
                   };
        }
    }
}
