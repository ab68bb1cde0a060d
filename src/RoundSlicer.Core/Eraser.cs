/*
 * Base for erasers that run Erase on a path and report progress through the Erasing event, by
 * passing it to the counting and firing helpers inherited from DataProcessor.
 */
using System;

namespace RoundSlicer.Core {
    public abstract class Eraser : DataProcessor {
        /// <summary>
        /// Occurs when the erasing of data progresses.
        /// </summary>
        public event EventHandler<DataProcessingEventArgs> Erasing;

        protected Eraser(string name)
            : base(name) {
        }

        public abstract void Erase(string path);

        protected void IncreaseCountAndFireErasingEvent(long increase) {
            IncreaseCount(Erasing, increase);
        }

        protected void FireErasingEvent() {
            Fire(Erasing);
        }
    }
}
