/*
 * Copies the server's macro-values DTO, field by field, into PosServerDependMacrodefsValues, the
 * type that PosOrderToUserBindingRepository.BindOrderToUser stores; a null source throws
 * ArgumentNullException.
 */
using System;
using jalneLio.Pos.Bo;
using ServerDependMacrodefsValuesDto = jalneLio.Service.Contracts.Front.Data.ServerDependMacrodefsValues;

namespace jalneLio.Pos.Converters
{
	public static class PosServerDependMacrodefsConverter
	{
		public static PosServerDependMacrodefsValues ToBo(this ServerDependMacrodefsValuesDto source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			return new PosServerDependMacrodefsValues
			{
				Balance = source.Balance,
				Bonus = source.Bonus,
				FullOrdersSum = source.FullOrdersSum,
				GuestPrintableName = source.GuestPrintableName
			};
		}
	}
}
