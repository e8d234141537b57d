using System.Collections.Generic;
using Common.Logging;
using jalneLio.Common.Hibernate.Events;
using NHibernate;
using NHibernate.Util;

namespace jalneLio.Common.Hibernate.DAL
{
    /// <summary>
    /// Buffers events per thread until Commit or Rollback. Commit registers each event in
    /// EventsRegistry and passes the new id to the scheduler. The buffers are thread-static, so only a Commit on the
    /// same thread sees them, whichever instance is used.
    /// </summary>
    public class SessionEventDispatcher : ISessionEventDispatcher
    {
        private const int Unregistered = -1;
        private readonly IEventScheduler scheduler;
        private static readonly ILog log = LogManager.GetLogger(typeof (SessionEventDispatcher));

        /// <summary>
        /// A ThreadStatic field starts null on each thread, so the properties below create the
        /// buffers lazily.
        /// </summary>
        [System.ThreadStatic]
        private static List<object> simpleEvents;

        [System.ThreadStatic]
        private static CompositeEvent compositeEvent;

        private List<object> SimpleEvents
        {
            get
            {
                if (simpleEvents == null)
                    simpleEvents = new List<object>();

                return simpleEvents;
            }
        }
        
        private CompositeEvent CompositeEvent
        {
            get
            {
                if (compositeEvent == null)
                    compositeEvent = new CompositeEvent();

                return compositeEvent;
            }
        }

        public SessionEventDispatcher(IEventScheduler scheduler)
        {
            this.scheduler = scheduler;
        }

        public void Dispatch(object @event)
        {
            SimpleEvents.Add(@event);
        }

        /// <summary>
        /// Integration events are serialized now and batched into one composite event, which is
        /// scheduled under a single registry id.
        /// </summary>
        public void Dispatch(ConcreteIntegrationEvent @event)
        {
            var innerEvent = new IntegrationEvent(@event);
            var bytes = Serializer.Serialize(innerEvent);
            CompositeEvent.IntegrationEvents.Add(bytes);
        }
        
        public void Commit(ISession session)
        {
            try
            {
                if (CompositeEvent.IntegrationEvents.Any())
                    DispatchInternal(session, CompositeEvent);

                foreach (var evt in SimpleEvents)
                    DispatchInternal(session, evt);
            }
            finally
            {
                // The buffers are cleared even if an exception occurs, so no later Commit on this
                // thread hands the same events over again.
                Rollback();
            }
        }

        /// <summary>
        /// Drops the events buffered on this thread, for a transaction that ends without Commit.
        /// </summary>
        public void Rollback()
        {
            compositeEvent = null;
            simpleEvents = null;
        }

        private void DispatchInternal(ISession session, ConcreteIntegrationEvent @event)
        {
            long eventId = Register(session);
            if (eventId == Unregistered)
                return;

            scheduler.Schedule(eventId, @event);
        }

        private void DispatchInternal(ISession session, object @event)
        {
            long eventId = Register(session);
            if (eventId == Unregistered)
                return;

            scheduler.Schedule(eventId, @event);
        }

        /// <summary>
        /// A failed insert is logged as a warning, and the event is then dropped rather than
        /// scheduled. It never fails the commit.
        /// </summary>
        private long Register(ISession session)
        {
            try
            {
                return EventsRegistry.Register(session);
            }
            catch (System.Exception ex)
            {
                log.Warn(ex);
                return Unregistered;
            }
        }
    }
}
