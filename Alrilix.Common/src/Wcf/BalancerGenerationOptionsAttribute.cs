using System;

namespace Alrilix.Common.Wcf
{
	/// <summary>
	/// Options for generating a balancing client of a service contract: a partial class for the
	/// contract, or no code for an operation.
	/// </summary>
	[AttributeUsage(AttributeTargets.Interface | AttributeTargets.Method)]
	public sealed class BalancerGenerationOptionsAttribute : Attribute
	{
		public bool GeneratePartial { get; set; }

		public bool IgnoreOnGeneration { get; set; }
	}
}
