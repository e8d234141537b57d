/*
 * Turns the service DTO for delivery settings into the common DeliverySettings object by copying
 * its single flag; a null DTO throws ArgumentNullException.
 */
using System;
using jalneLio.Common.Bonus.Interfaces;
using DeliverySettingsDto = jalneLio.Service.Contracts.Front.Data.DeliverySettings;

namespace jalneLio.Pos.Converters
{
	public static class DeliverySettingsConverter
	{
		public static DeliverySettings ToBo(this DeliverySettingsDto deliverySettings)
		{
			if (deliverySettings == null)
				throw new ArgumentNullException("deliverySettings");

			return new DeliverySettings
			{
				AuthorizationByClientEnabled = deliverySettings.AuthorizationByClientEnabled
			};
		}
	}
}
