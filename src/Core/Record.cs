/*
 * Holds one measured value with its time and processed length.
 */
using System;

namespace RenleTix.Core
{
    public class Record
    {
        public DateTime Time { get; set; }
        public double ProcessLen { get; set; }
        public double MValue { get; set; }
    }
}
