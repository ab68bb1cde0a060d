using System;

namespace RoundSlicer.Core {
    /// <summary>
    /// Exception for a cancelled operation; the parameterless constructor takes its message from
    /// the localized resources.
    /// </summary>
    public class CancelledException : Exception {
        /// <summary>
        /// Initializes a new instance of the <see cref="CancelledException"/> class.
        /// </summary>
        public CancelledException()
            : base(Properties.Resources.Message_Cancelled) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CancelledException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        public CancelledException(string message)
            : base(message) {
        }
    }
}
