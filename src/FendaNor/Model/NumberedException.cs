/*
 * Adds an integer code to the usual message so callers can tell errors apart by number; every
 * constructor that takes no number sets the code to 0.
 */
using System;

namespace FendaNor.Model
{
    // A new exception class with a number
    public class NumberedException : Exception
    {
        private int _code;

        /// <summary>
        /// Read-only; fixed when the exception is built.
        /// </summary>
        public int Code { get { return _code; } }

        // constructions
        public NumberedException() { _code = 0; }
        public NumberedException(string message) : base(message) { _code = 0; }
        public NumberedException(string message, Exception inner) : base(message, inner) { _code = 0; }
        public NumberedException(int num, string message) : base(message) { _code = num; }
        public NumberedException(int num, string message, Exception inner) : base(message, inner) { _code = num; }
    }
}
