using System.ServiceModel;

namespace jalneLio.Service.Contracts.Front.Exceptions
{
	/// <summary>
	/// Thrown in an operation, it reaches the caller as a FaultException&lt;JalneLioServiceFault&gt;
	/// whose reason is the message.
	/// </summary>
	public class JalneLioException : FaultException<JalneLioServiceFault>
	{
		public JalneLioException(string message)
			: base(new JalneLioServiceFault { Message = message }, new FaultReason(message))
		{
		}

		public JalneLioException(string message, JalneLioFaultReason reason)
			: this(message)
		{
			Detail.Reason = reason;
		}
	}
}
