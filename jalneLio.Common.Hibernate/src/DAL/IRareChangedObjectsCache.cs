namespace jalneLio.Common.Hibernate.DAL
{
	/// <summary>
	/// The in and out variance lets a cache be used through a wider key type or a wider value type.
	/// </summary>
	public interface IRareChangedObjectsCache<in TKey, out TValue>
	{
		TValue TryGet(TKey key);

		/// <summary>
		///     Метод сброса кеша. Этот метод требуется использовать в тех
		///     местах, в которых запись об объекте, который используется для построения кеша, изменяется через execute update SQL
		///     запросы
		/// </summary>
		void Reset();
	}
}
