/*
 * Per-thread switches for flushing after changes and for logging on add or update, exposed as
 * ISession extension methods. The flags live in ThreadStatic fields, so the session argument is
 * only null-checked and a setting applies to every session used on the calling thread. Each thread
 * starts with both switches enabled, because the fields default to false.
 */
using System;
using NHibernate;

namespace jalneLio.Common.Hibernate
{
    public static class SessionExtensions
    {
        [ThreadStatic]
        static bool flushAfterChangeDisabled;

        [ThreadStatic]
        static bool logOnAddOrUpdateDisabled;

        /// <summary>
        /// Турит "включенность" атоматического флуша после изменений в этой сессии
        /// </summary>
        public static void SetFlushAfterChangeEnabled(this ISession session, bool enabled)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            // The flag is stored inverted so that the default false means enabled. Code that
            // resumes after an await on another thread sees that thread's value.
            flushAfterChangeDisabled = !enabled;
        }

        /// <summary>
        /// Возвращает "включенность" автоматического флуша после изменений в этой сессии
        /// </summary>
        public static bool GetFlushChangeEnabled(this ISession session)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            return !flushAfterChangeDisabled;
        }
        public static void SetLogOnAddOrUpdateEnabled(this ISession session, bool enabled)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            logOnAddOrUpdateDisabled = !enabled;
        }

        public static bool GetLogOnAddOrUpdateEnabled(this ISession session)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            return !logOnAddOrUpdateDisabled;
        }
    }
}
