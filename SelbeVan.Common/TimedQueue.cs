/*
 * Holds objects that each have their own countdown. Update subtracts the elapsed time from every
 * entry, and for each one that has run out it removes the entry, raises that item's own handler,
 * then raises the ItemDequeued event with the object in ItemEventArgs. Nothing expires unless the
 * owner calls one of the Update overloads regularly.
 */
using System;
using System.Collections.Generic;

namespace SelbeVan.Common
{
    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; private set; }
    }

    public class TimedQueue
    {
        public event EventHandler<ItemEventArgs> ItemDequeued;

        public class ObjectRef
        {
            public ObjectRef(object obj, TimeSpan timelength, EventHandler<ItemEventArgs> handler)
            {
                Obj = obj;
                OriginalTimeLength = timelength;
                TimeLeft = timelength;
                Handler = handler;
            }

            public object Obj { get; private set; }
            public TimeSpan OriginalTimeLength { get; private set; }
            /// <summary>
            /// Writable only inside the assembly, so outside code can read the remaining time
            /// through the indexer but cannot change it.
            /// </summary>
            public TimeSpan TimeLeft { get; internal set; }
            public EventHandler<ItemEventArgs> Handler { get; private set; }
        }

        protected List<ObjectRef> m_Items;

        public TimedQueue()
        {
            m_Items = new List<ObjectRef>();
        }

        public void Enqueue(object obj, TimeSpan timeLength)
        {
            Enqueue(obj, timeLength, null);
        }

        public void Enqueue(object obj, TimeSpan timeLength, EventHandler<ItemEventArgs> itemSpecificHandler)
        {
            m_Items.Add(new ObjectRef(obj, timeLength, itemSpecificHandler));
        }

        public void Update(TimeSpan elapsedTime)
        {
            // Walking backwards lets RemoveAt drop an entry without shifting those not yet
            // visited; entries that expire in the same Update are raised from the newest enqueued
            // to the oldest.
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                m_Items[i].TimeLeft -= elapsedTime;
                // Strictly below zero: an item enqueued for 100 ms is still held after Update(60)
                // and Update(40) leave it at exactly zero, and goes on the next Update.
                if (m_Items[i].TimeLeft < TimeSpan.Zero)
                {
                    ObjectRef justDequeued = m_Items[i];
                    // The entry is removed before its handlers run, so an item a handler enqueues
                    // is appended past i and is not counted down in this pass.
                    m_Items.RemoveAt(i);

                    // First, fire the event for the specific item (to avoid having to wire it up with every 
                    // enque call).
                    if (justDequeued.Handler != null)
                        justDequeued.Handler(this, new ItemEventArgs(justDequeued.Obj));

                    // Then fire the general event, if anybody's subscribed.
                    if (ItemDequeued != null)
                        ItemDequeued(this, new ItemEventArgs(justDequeued.Obj));
                }
            }
        }

        public int Count
        {
            get { return m_Items.Count; }
        }

        public ObjectRef this[int index]
        {
            get { return m_Items[index]; }
        }

        public void Update(double elapsedMS)
        {
            Update(TimeSpan.FromMilliseconds(elapsedMS));
        }


    }
}
