/*
 * Wraps a tick count as an ITimestamp; the default constructor takes the current local time in
 * DateTime ticks, and Clone copies the value.
 */
using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster
{
    public class Timestamp : ITimestamp
    {
        public long Value { get; private set; }

        public Timestamp()
        {
            Value = DateTime.Now.Ticks;
		}

        public Timestamp(long ticks)
        {
            Value = ticks;
        }

        public object Clone()
        {
            return new Timestamp(this);
        }

        private Timestamp(Timestamp other)
        {
            this.Value = other.Value;
        }
    }
}
