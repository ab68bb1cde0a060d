/*
 * Carries one progress snapshot for processing events: the position reached so far and the total
 * size it is measured against.
 */
using System;

namespace RoundSlicer.Core {
    public class DataProcessingEventArgs : EventArgs {
        public long CurrentPosition { get; private set; }
        public long DataSize { get; private set; }

        public DataProcessingEventArgs(long currentPosition, long dataSize) {
            CurrentPosition = currentPosition;
            DataSize = dataSize;
        }
    }
}
