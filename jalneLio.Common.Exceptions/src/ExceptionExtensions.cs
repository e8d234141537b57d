namespace jalneLio.Common.Exceptions
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;

    /// <summary>
    /// Методы расширения для работы с исключениями.
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// error number indicating, that unique constraint has been violated (see http://msdn.microsoft.com/en-us/library/cc645902.aspx)
        /// </summary>
        public const int UniqueConstraintViolationNumber = 2627;

        /// <summary>
        /// Yields flattened aggregate members first, each with its own inner chain, then the inner
        /// chain depth-first, then the source itself last. The same exception can come out twice;
        /// callers only use Any, so that is harmless.
        /// </summary>
        private static IEnumerable<Exception> Enumerate(Exception sourceException)
        {
            var aggregateException = sourceException as AggregateException;
            if (aggregateException != null)
            {
                foreach (var nestedException in aggregateException.Flatten().InnerExceptions)
                {
                    foreach (var chainedException in Enumerate(nestedException))
                    {
                        yield return chainedException;
                    }
                }
            }

            // A null source throws NullReferenceException here when Any starts enumerating, not
            // when the extension is called.
            if (sourceException.InnerException != null)
            {
                foreach (var chainedException in Enumerate(sourceException.InnerException))
                {
                    yield return chainedException;
                }
            }

            yield return sourceException;
        }

        /// <summary>
        /// Проверяет является ли исключение SqlException,а так же нарушением ограничениия уникальности.
        /// </summary>
        /// <param name="sourceException">проверяемое исключение</param>
        /// <returns>результат проверки</returns>
        public static bool IsSqlUniqueConstraintViolation(this Exception sourceException)
        {
            // Walks the whole chain, so a SqlException wrapped in other exceptions or an
            // AggregateException still matches.
            return Enumerate(sourceException).Any(IsSqlUniqueConstraintViolationInternal);
        }

        private static bool IsSqlUniqueConstraintViolationInternal(Exception sourceException)
        {
            var sqlEx = sourceException as SqlException;
            return sqlEx != null && sqlEx.Number == UniqueConstraintViolationNumber;
        }

        /// <summary>
        /// Проверка на то, что БД занят или недоступен.
        /// </summary>
        /// <param name="sourceException">проверяемое исключение</param>
        /// <returns>результат проверки</returns>
        public static bool IsSqlNotAvailableOrBusyException(this Exception sourceException)
        {
            return Enumerate(sourceException).Any(IsSqlNotAvailableOrBusyExceptionInternal);
        }

        /// <summary>
        /// Проверяет, возникло ли исключение из-за того, что в базе обнаружен дэдлок.
        /// См. <a href="http://msdn.microsoft.com/en-us/library/aa337564.aspx"/>.
        /// </summary>
        /// <param name="sourceException">Исключение, атрибуты которого проверяются.</param>
        /// <returns><c>true</c>, если возникло исключение из-за дэдлока в базе.</returns>
        public static bool IsSqlDeadlockException(this Exception sourceException)
        {
            // Only SqlException instances anywhere in the chain are tested against the deadlock
            // number.
            return Enumerate(sourceException).OfType<SqlException>().Any(IsSqlDeadlockExceptionInternal);
        }

        private static bool IsSqlDeadlockExceptionInternal(SqlException sourceException)
        {
            // 1205 is the SQL Server error number for a deadlock victim.
            return sourceException.Number == 1205;
        }

        private static bool IsSqlNotAvailableOrBusyExceptionInternal(Exception sourceException)
        {
            // Matched by method name, before the SqlException cast, so any exception type thrown
            // from CheckNotZombied counts. TargetSite is null for exceptions that were never
            // thrown.
            if (sourceException.TargetSite != null && sourceException.TargetSite.Name == "CheckNotZombied")
            {
                // this catch is for the case when connection to sql stops while connection is taken from connection pool
                return true;
            }

            // Every other SqlException counts as unavailable or busy, whatever its number. Only
            // unique-constraint violations and deadlocks are excluded.
            var sqlEx = sourceException as SqlException;

            // Other not sql exceptions are always unknown error
            if (sqlEx == null)
            {
                return false;
            }

            // Unique constraint violation
            if (IsSqlUniqueConstraintViolationInternal(sqlEx))
            {
                return false;
            }

            // Deadlock
            return !IsSqlDeadlockExceptionInternal(sqlEx);
        }
    }
}
