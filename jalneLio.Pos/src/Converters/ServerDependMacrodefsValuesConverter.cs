/*
 * Copies the same four macro values into the ServerDependMacrodefsValues type from the common
 * bonus namespace. The DTO is read without a null check, so null throws NullReferenceException.
 */
using jalneLio.Common.Bonus.Interfaces;
using ServerDependMacrodefsValuesDto = jalneLio.Service.Contracts.Front.Data.ServerDependMacrodefsValues;

namespace jalneLio.Pos.Converters
{
	internal static class ServerDependMacrodefsValuesConverter
	{
		public static ServerDependMacrodefsValues ToCommonBo(this ServerDependMacrodefsValuesDto dto)
		{
			return new ServerDependMacrodefsValues
			{
				Bonus = dto.Bonus,
				Balance = dto.Balance,
				GuestPrintableName = dto.GuestPrintableName,
				FullOrdersSum = dto.FullOrdersSum
			};
		}
	}
}
