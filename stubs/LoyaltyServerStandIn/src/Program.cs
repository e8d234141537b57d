// Stand-in for the central loyalty server for local runs/tests: hosts the front, ping and replication
// contracts over basic HTTP at <base address> + contract name, the addresses that ServiceCaller calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Threading;
using System.Xml;
using jalneLio.Service.Contracts.Front;
using jalneLio.Service.Contracts.Replication;
using jalneLio.Service.Contracts.Replication.Data;
using Newtonsoft.Json;

namespace LoyaltyServerStandIn
{
	public class StandInData
	{
		public long Revision { get; set; }

		public JalneLioOrganizationReplicationInfo Organization { get; set; }

		public ChequeSettings ChequeSettings { get; set; }

		public List<Guest> Guests { get; set; }
	}

	public class Guest
	{
		public Guid Id { get; set; }

		public string Name { get; set; }

		public string Phone { get; set; }

		public string[] Cards { get; set; }

		public decimal Balance { get; set; }

		public byte[] Photo { get; set; }
	}

	public static class Program
	{
		public static void Main(string[] args)
		{
			var baseAddress = (args.Length > 0 ? args[0] : "http://localhost:8780/").TrimEnd('/') + "/";
			var dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "standin-data.json");
			var data = JsonConvert.DeserializeObject<StandInData>(File.ReadAllText(dataFile));

			var server = new LoyaltyServer(data);
			var binding = new BasicHttpBinding(BasicHttpSecurityMode.None)
			{
				MaxReceivedMessageSize = int.MaxValue,
				MaxBufferSize = int.MaxValue,
				ReaderQuotas = XmlDictionaryReaderQuotas.Max
			};
			// One host per contract: Mono's WCF answers only the first address of a host whose endpoints
			// share a port under different paths.
			foreach (var contract in new[] { typeof(IJalneLioService), typeof(IPingService), typeof(IJalneLioReplicationService) })
			{
				var host = new ServiceHost(server);
				host.AddServiceEndpoint(contract, binding, baseAddress + contract.Name);
				host.Open();
			}

			Console.WriteLine($"Loyalty server stand-in at {baseAddress}: organization {data.Organization.OrganizationExternalId}, revision {data.Revision}, {data.Guests.Count} guests");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
