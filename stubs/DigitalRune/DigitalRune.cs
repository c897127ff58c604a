// Replacement for a third-party mesh library (DigitalRune) that NuGet does not serve; it holds only the members the add-in calls.
using System.Collections.Generic;

namespace DigitalRune
{
    // The library's licence registration: it only records the serial numbers it is given.
    public static class Licensing
    {
        private static readonly List<string> SerialNumbers = new List<string>();

        public static IReadOnlyList<string> RegisteredSerialNumbers => SerialNumbers;

        public static void AddSerialNumber(string serialNumber) => SerialNumbers.Add(serialNumber);
    }
}
