/*
 * Drains the local EventData queue in batches of up to 100. It reads the oldest rows by id,
 * deserializes each JSON payload to a PosEvent and sends the batch to the server. Only after that
 * does it delete every row whose id is at most the last one sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalneLio.Pos.Bo;
using jalneLio.Pos.Extensions;
using jalneLio.Pos.Services;
using jalneLio.Service.Contracts.Front;
using jalneLio.Service.Contracts.Front.Data;
using jalneLio.Common.Domain.DAL;
using jalneLio.Common.Domain.BO.DB;
using NHibernate;
using Quartz;
using Newtonsoft.Json;

namespace jalneLio.Pos.PeriodicalTasks
{
	[DisallowConcurrentExecution]
	public sealed class SendMonitoringEventsJob : HibernateJob
	{
		protected override void Exec(IJobExecutionContext context)
		{
			var eventsFromDb = GetEventsFromDb();
			var count = eventsFromDb.Count;
			if (count == 0)
			{
				return;
			}

			var events = eventsFromDb.Select(x => JsonConvert.DeserializeObject<PosEvent>(x.Json)).ToArray();

			SendDataToServer(events);

			Log.Debug($"SendMonitoringEventsJob. Sended {count} events to server.");

			// Rows are read in ascending id order, so the last one holds the highest id of the
			// batch; a failed send throws before this line and leaves the rows for the next run.
			var maxId = eventsFromDb.Last().Id;
			RemoveDataFromDb(maxId);
		}

		private void SendDataToServer(PosEvent[] events)
		{
			Exception lastException = null;

			// Up to five attempts, with settings reloaded on each one. A non-ok result code is
			// only logged and still ends the loop, so those events count as delivered.
			for (var i = 0; i < 5;i++)
			{
				try
				{
					var posSettings = SessionManager.CallTransacted(session => session.TryGetSingleton<PosSettings>());
					if (posSettings == null)
					{
						throw new Exception("PosSettings empty");
					}

					var result = ServiceClientUtil.Call<IJalneLioService, SendPosEventsResult>(
						posSettings,
						service => service.LogEvents(events),
						"LogEvents");

					if (result.ResultCode != "ok")
					{
						Log.Warn($"Send events not success. Сode: {result.ResultCode}, Message: '{result.Message}'");
					}
				}
				catch(Exception ex)
				{
					lastException = ex;
					Log.Warn("Error sending monitoring info", ex);
					continue;
				}

				return;
			}

			throw new Exception("Attempts to send monitoring events to the server failed", lastException);
		}

		private IList<EventData> GetEventsFromDb()
		{
			return SessionManager.CallTransacted(session => session.QueryOver<EventData>()
				.OrderBy(e => e.Id).Asc
				.Take(100)
				.List());
		}

		private void RemoveDataFromDb(long maxId)
		{
			 SessionManager.ExecuteNativeUpdate("DELETE EventData WHERE Id <= ?", maxId);
		}
	}
}
