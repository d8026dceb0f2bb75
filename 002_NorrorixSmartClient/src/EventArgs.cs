using System;

namespace Norrorix.SmartClient
{
    /// <summary>
    /// Event arguments carrying one value
    /// </summary>
    /// <typeparam name="T">The type of the value</typeparam>
    public class EventArgs<T> : EventArgs
    {
        /// <summary>
        /// Creates the event arguments with their value
        /// </summary>
        /// <param name="value">The value</param>
        public EventArgs(T value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Gets the value
        /// </summary>
        public T Value
        {
            get;
            private set;
        }
    }
}
