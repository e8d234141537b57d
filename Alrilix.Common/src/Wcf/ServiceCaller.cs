using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;

namespace Alrilix.Common.Wcf
{
	public static class ServiceCaller
	{
		/// <summary>
		/// Calls the contract at host + "/" + the contract's name, with the user's name and password as
		/// client credentials, over the given binding or else basic HTTP (HTTPS for an https host).
		/// The channel is closed after the call and aborted when anything fails; the call's
		/// exceptions reach the caller as thrown.
		/// </summary>
		public static TResult Call<TServiceContract, TResult>(Func<TServiceContract, TResult> call, string host, Binding binding, string userName, string password, TimeSpan? timeout)
			where TServiceContract : class
		{
			var address = host.TrimEnd('/') + "/" + typeof(TServiceContract).Name;
			binding = binding ?? CreateBinding(address);
			if (timeout.HasValue)
			{
				binding.OpenTimeout = binding.SendTimeout = binding.ReceiveTimeout = timeout.Value;
			}

			var factory = new ChannelFactory<TServiceContract>(binding, new EndpointAddress(address));
			factory.Credentials.UserName.UserName = userName;
			factory.Credentials.UserName.Password = password;
			var channel = factory.CreateChannel();
			try
			{
				var result = call(channel);
				((ICommunicationObject)channel).Close();
				factory.Close();
				return result;
			}
			catch
			{
				((ICommunicationObject)channel).Abort();
				factory.Abort();
				throw;
			}
		}

		private static Binding CreateBinding(string address)
		{
			var https = address.StartsWith(Uri.UriSchemeHttps + ":", StringComparison.OrdinalIgnoreCase);
			return new BasicHttpBinding(https ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
			{
				MaxReceivedMessageSize = int.MaxValue,
				MaxBufferSize = int.MaxValue,
				ReaderQuotas = XmlDictionaryReaderQuotas.Max
			};
		}
	}
}
