/*
 * Gives each derived entity a Guid identity, taken from Util.NewSequentialGuid unless the
 * constructor receives one. Equality, hashing and the == and != operators all compare only that Id
 * and the exact runtime type.
 */
using System;
using NHibernate;
using Alrilix.Common;

namespace jalneLio.Common.Domain.BO.DB
{
	public abstract class BaseEntity : IEntity
	{
		private Guid id;

		protected BaseEntity()
		{
			this.id = Util.NewSequentialGuid();
		}

		protected BaseEntity(Guid id)
		{
			this.id = id;
		}

		public virtual Guid Id
		{
			get { return this.id; }
			set { this.id = value; }
		}

		public virtual void OnCreate(ISession session)
		{
		}

		/// <summary>
		/// The copy is shallow, so reference-type fields stay shared with the original and only the
		/// Id is replaced.
		/// </summary>
		public virtual object CloneWithNewId()
		{
			var clone = (BaseEntity)MemberwiseClone();
			clone.Id = Util.NewSequentialGuid();
			return clone;
		}

		protected bool Equals(BaseEntity other)
		{
			return this.Id == other.Id;
		}

		public override int GetHashCode()
		{
			return this.Id.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			// Objects of different runtime types never compare equal, even when their Ids match.
			return obj.GetType() == this.GetType() && this.Equals((BaseEntity)obj);
		}

		public static bool operator ==(BaseEntity a, BaseEntity b)
		{
			// Static object.Equals handles nulls, so two nulls are equal and one null is not.
			return Equals(a, b);
		}

		public static bool operator !=(BaseEntity a, BaseEntity b)
		{
			return !(a == b);
		}
	}
}
