/*
 * Lets code read an identifier of type T from any implementing object.
 */
namespace Alrilix.Common.DataClasses
{
	public interface IWithId<T>
	{
		T Id { get; }
	}
}
