/*
 * Base for splitting an input file into several output files with a threshold, and joining such
 * files back into one. Split and Join report progress through separate Splitting and Joining
 * events. Both feed the single position counter of DataProcessor, so counts carry over from one
 * run to the next unless Reset is called between them.
 */
using System;
using System.Collections.Generic;

namespace RoundSlicer.Core {
    public abstract class SecretSharer : DataProcessor {
        /// <summary>
        /// Occurs when the splitting of data progresses.
        /// </summary>
        public event EventHandler<DataProcessingEventArgs> Splitting;

        /// <summary>
        /// Occurs when the joining of split data progresses.
        /// </summary>
        public event EventHandler<DataProcessingEventArgs> Joining;

        protected SecretSharer(string name)
            : base(name) {
        }

        public abstract void Split(IList<string> outPaths, string inPath, int threshold);

        public abstract void Join(string outPath, IList<string> inPaths);

        protected void IncreaseCountAndFireSplittingEvent(long increase) {
            IncreaseCount(Splitting, increase);
        }

        protected void FireSplittingEvent() {
            Fire(Splitting);
        }

        protected void IncreaseCountAndFireJoiningEvent(long increase) {
            IncreaseCount(Joining, increase);
        }

        protected void FireJoiningEvent() {
            Fire(Joining);
        }
    }
}
