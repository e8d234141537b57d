using System;

namespace Module.Common.Exceptions
{
	/// <summary>
	/// An exception with an error code and the resource key of a message to show to the user.
	/// </summary>
	[Serializable]
	public class LocalizableException : Exception
	{
		public LocalizableException()
		{
		}

		public LocalizableException(string message)
			: base(message)
		{
		}

		public LocalizableException(string message, string localizedMessage = null, Exception innerException = null)
			: base(message, innerException)
		{
			this.LocalizedMessage = localizedMessage;
		}

		public LocalizableException(string message, ExceptionCode code, string localizedMessage = null, Exception innerException = null)
			: this(message, localizedMessage, innerException)
		{
			this.Code = code;
		}

		public ExceptionCode Code { get; }

		/// <summary>
		/// Resource key of the localized message.
		/// </summary>
		public string LocalizedMessage { get; }
	}
}
