/*
 * Base for data operations that report progress and can be cancelled. Subclasses set DataSize,
 * call Reset before a run, then call IncreaseCount as data is handled, which advances a shared
 * position and raises the given handler about every EventInterval units.
 */
using System;

namespace RoundSlicer.Core {
    public abstract class DataProcessor {
        private long m_currentPosition;
        private long m_eventCounter;

        public string Name { get; private set; }

        public long DataSize { get; set; }

        public bool Cancelled { get; private set; }

        /// <summary>
        /// Gets or sets the interval length of the progress events. If the value is 0, the events do not raise.
        /// </summary>
        public int EventInterval { get; set; }

        protected DataProcessor(string name) {
            Name = name;
            EventInterval = 1024;
        }

        public void CancelAsync() {
            Cancelled = true;
        }

        protected void Reset() {
            m_currentPosition = 0;
            m_eventCounter = 0;
            Cancelled = false;
        }

        /// <summary>
        /// Any overshoot past DataSize is clamped and trimmed from the increase: DataSize 1000,
        /// position 900 and increase 200 give position 1000 and count 100. At most one event fires
        /// per call, and the counter keeps the remainder.
        /// </summary>
        protected void IncreaseCount(EventHandler<DataProcessingEventArgs> handler, long increase) {
            m_currentPosition += increase;
            if (m_currentPosition > DataSize) {
                increase -= m_currentPosition - DataSize;
                m_currentPosition = DataSize;
            }

            if (EventInterval > 0) {
                m_eventCounter += increase;
                if (m_eventCounter >= EventInterval) {
                    m_eventCounter %= EventInterval;
                    Fire(handler);
                }
            }
        }

        protected void Fire(EventHandler<DataProcessingEventArgs> handler) {
            if (handler != null)
                handler(this, new DataProcessingEventArgs(m_currentPosition, DataSize));
        }
    }
}
