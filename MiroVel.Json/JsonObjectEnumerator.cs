/*
 * Walks two parallel lists, one of keys and one of values, and yields the pair at each index.
 * Bounds come only from the value list, so the key list needs at least as many entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MiroVel.Json
{
    internal class JsonObjectEnumerator : IEnumerator<KeyValuePair<string, object>>, IDisposable
    {
        /// <summary>
        /// A value of -1 means no element is current yet, so reading Current now throws.
        /// </summary>
        private int Position = -1;
        private List<object> _Values;
        private List<string> _Keys;

        internal JsonObjectEnumerator(ref List<string> Keys, ref List<object> Values)
        {
            // Keeps the caller's list objects rather than copies, so changes to them show during
            // enumeration.
            _Keys = Keys;
            _Values = Values;

        }

        public bool MoveNext()
        {
            // With two values, the third call sets Position to 2 and returns false.
            return (++Position) < _Values.Count;
        }

        public void Reset()
        {
            Position = -1;
        }

        public KeyValuePair<string, object> Current
        {
            get
            {
                return new KeyValuePair<string, object>(_Keys[Position], _Values[Position]);
            }
        }

        void IDisposable.Dispose()
        {
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }
    }
}
