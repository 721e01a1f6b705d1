/*
 * Accumulates a 32-bit checksum over a sequence of values. Each value is split into bytes in
 * BitConverter order, and each byte is XORed with the high byte of a rolling 16-bit state. The
 * state then advances, and the resulting bytes are summed. The result depends on the order of add
 * calls, and clear restores the starting state.
 */
using System;

namespace LicenseVerifierLibrary.Tools
{
    internal class CheckSum
    {
        protected UInt16 r;
        protected UInt16 c1;
        protected UInt16 c2;
        protected UInt32 sum;

        public CheckSum()
        {
            clear();
        }

        public void clear()
        {
            this.sum = 0;
            this.r  = 55665;
            this.c1 = 52845;
            this.c2 = 22719;
        }

        public UInt32 get()
        {
            return this.sum;
        }

        public void add( UInt32 value )
        {
            int size = sizeof(UInt32);
            byte[] container = new byte[size];
            Array.Copy(BitConverter.GetBytes(value), container, size);

            for (int index = 0; index < size; ++index)
                add(container[index]);
        }

        public void add( bool value )
        {
            int size = sizeof(bool);
            byte[] container = new byte[size];
            Array.Copy(BitConverter.GetBytes(value), container, size);

            for (int index = 0; index < size; ++index)
                add(container[index]);
        }

        public void add( UInt16 value )
        {
            int size = sizeof(UInt16);
            byte[] container = new byte[size];
            Array.Copy(BitConverter.GetBytes(value), container, size);

            for (int index = 0; index < size; ++index)
                add(container[index]);
        }

        /// <summary>
        /// r wraps at 16 bits and sum wraps at 32 bits. From a cleared state, add((byte)0) gives 0
        /// XOR (55665 &gt;&gt; 8 = 217) = 217, so get() returns 217.
        /// </summary>
        public void add( byte value )
        {
            byte cipher = (byte)(value ^ (this.r >> 8));

            this.r = (UInt16)((cipher + this.r) * this.c1 + this.c2);

            this.sum += cipher;
        }

        /// <summary>
        /// Each character is fed as a UInt16, so it contributes two bytes. A null string adds
        /// nothing.
        /// </summary>
        public void add( string s )
        {
            for (int i = 0; s != null && i < s.Length; ++i)
                add((UInt16)s[i]);
        }

        public void add( float value )
        {
            int size = sizeof(float);
            byte[] container = new byte[size];
            Array.Copy(BitConverter.GetBytes(value), container, size);

            for (int index = 0; index < size; ++index)
                add(container[index]);
        }

        public void add( double value )
        {
            int size = sizeof(double);
            byte[] container = new byte[size];
            Array.Copy(BitConverter.GetBytes(value), container, size);

            for (int index = 0; index < size; ++index)
                add(container[index]);
        }
    }
}
