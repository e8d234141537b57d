/*
 * Turns an event object into UTF-8 JSON bytes with camelCase property names, and reads such bytes
 * back into a requested type.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace jalneLio.Common.Hibernate.Events
{
	public static class Serializer
	{
		private static readonly JsonSerializer serializer;

		static Serializer()
		{
			serializer = new JsonSerializer
			             {
				             ContractResolver = new CamelCasePropertyNamesContractResolver(),
			             };
		}

		public static byte[] Serialize(object @event)
		{
			try
			{
				using (var stream = new MemoryStream())
					using (var sw = new StreamWriter(stream, Encoding.UTF8))
						using (var jsonTextWriter = new JsonTextWriter(sw))
						{
							serializer.Serialize(jsonTextWriter, @event);

							// Flush moves the writer's buffered text into the stream before
							// ToArray; without it the array could be empty or cut short.
							sw.Flush();
							return stream.ToArray();
						}
			}
			catch (JsonSerializationException ex)
			{
				// Only Json.NET serialization failures become an ArgumentException; other
				// exceptions pass through unchanged.
				throw new ArgumentException($"Event could not be serialized", ex);
			}
		}

		public static T Deserialize<T>(byte[] array)
		{
			using (var stream = new MemoryStream(array))
				using (var sr = new StreamReader(stream, Encoding.UTF8))
					using (var jsonTextReader = new JsonTextReader(sr))
					{
						// A fresh default serializer is used here, not the camelCase-configured
						// one above.
						return JsonSerializer.Create()
						                     .Deserialize<T>(jsonTextReader);
					}
		}
	}
}
