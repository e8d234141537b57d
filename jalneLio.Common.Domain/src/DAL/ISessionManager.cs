using System;
using jalneLio.Common.Domain.BO.DB;
using NHibernate;

namespace jalneLio.Common.Domain.DAL
{
	/// <summary>
	/// NHibernate Session management interface
	/// </summary>
	public interface ISessionManager
	{
		/// <summary>
		/// Gets the session factory.
		/// </summary>
		/// <value>The session factory.</value>
		ISessionFactory SessionFactory { get; }

		/// <summary>
		/// Gets the stateless session.
		/// </summary>
		/// <returns></returns>
		IStatelessSession GetStatelessSession();

		/// <summary>
		/// Executes the native update.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="parameters">The parameters.</param>
		void ExecuteNativeUpdate(string query, params object[] parameters);

		/// <summary>
		/// Executes the update.
		/// </summary>
		/// <param name="queryString">The query.</param>
		void ExecuteUpdate(string queryString);

		/// <summary>
		/// Runs an action in a transacted session.
		/// </summary>
		/// <param name="action">The action.</param>
		void RunTransacted(Action<ISession> action);

		/// <summary>
		/// Runs action in new session and transaction.
		/// </summary>
		/// <param name="action">The action.</param>
		void RunInNewTransaction(Action<ISession> action);

		/// <summary>
		/// Runs the in new transaction.
		/// </summary>
		/// <param name="action">The action.</param>
		/// <param name="deadlockPriority"></param>
		void RunInNewTransaction(Action<ISession> action, DeadlockPriority deadlockPriority);

		/// <summary>
		/// Gets the max revision.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		long GetMaxRevision<T>() where T : class, IEntity;

		/// <summary>
		/// Returns what func returns, inside a transacted session. The CallInNewTransaction
		/// overloads instead open a new session and transaction, optionally with a
		/// DeadlockPriority. CallTransactedWithoutCommit runs without committing, relying on the
		/// automatic flush to push earlier changes before new ones. RunTransacted and
		/// RunInNewTransaction are the same pairs for actions that return nothing.
		/// </summary>
		TResult CallTransacted<TResult>(Func<ISession, TResult> func);

		/// <summary>
		/// Calls the transacted action and return result.
		/// </summary>
		/// <typeparam name="TResult">The type of the result.</typeparam>
		/// <param name="action">The action.</param>
		/// <returns></returns>
		TResult CallInNewTransaction<TResult>(Func<ISession, TResult> action);

		/// <summary>
		/// Calls the in new transaction.
		/// </summary>
		/// <typeparam name="TResult">The type of the result.</typeparam>
		/// <param name="action">The action.</param>
		/// <param name="deadlockPriority"></param>
		/// <returns></returns>
		TResult CallInNewTransaction<TResult>(Func<ISession, TResult> action, DeadlockPriority deadlockPriority);

		/// <summary>
		/// Calls transacted action and return it's result. Then session flush automatically called (NHibernateSession.FlushMode=FlushMode.Auto)
		/// That allows to flush old session to DB before changing data with new one.
		/// </summary>
		/// <typeparam name="TResult">The type of the result.</typeparam>
		/// <param name="func">The function.</param>
		/// <returns></returns>
		TResult CallTransactedWithoutCommit<TResult>(Func<ISession, TResult> func);

		/// <summary>
		/// Gets the running sessions info.
		/// </summary>
		/// <returns></returns>
		RunningSessionInfo[] GetRunningSessionsInfo();

		/// <summary>
		/// Remembers the current session info.
		/// </summary>
		void RememberCurrentSessionInfo();

		/// <summary>
		/// Forgets the current session info.
		/// </summary>
		void ForgetCurrentSessionInfo();
		/// <summary>
		/// Gets or creates session.
		/// </summary>
		/// <returns></returns>
		ISession GetOrCreateSession();
	}

	public interface IReadonlySessionManager : ISessionManager
	{
	}

	public interface ILongRunningSessionManager : ISessionManager
	{
	}

	public interface IReportsSessionManager : ISessionManager
	{
	}
}
