using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;

namespace Alrilix.Common
{
	/// <summary>
	/// A service whose start runs on a worker task, so that OnStart returns at once; stopping cancels
	/// <see cref="CancellationToken"/>, waits for the start to return, then runs StopServices.
	/// </summary>
	public abstract class ServiceWithStartCancellation : ServiceBase
	{
		private Task startTask;

		protected CancellationTokenSource CancellationToken { get; private set; }

		protected abstract void StartServices();

		protected abstract void StopServices();

		protected override void OnStart(string[] args)
		{
			CancellationToken = new CancellationTokenSource();
			startTask = Task.Factory.StartNew(StartServices, TaskCreationOptions.LongRunning);
		}

		protected override void OnStop()
		{
			CancellationToken.Cancel();
			startTask.Wait();
			StopServices();
		}
	}
}
