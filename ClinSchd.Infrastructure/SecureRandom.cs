/*
 * Single shared instance that turns four bytes from a static cryptographic generator into an
 * integer scaled between min and max.
 */
using System;
using System.Security.Cryptography;

namespace ClinSchd.Infrastructure
{
    public sealed class SecureRandom
    {
        private const int INT_SIZE = 4;
        private const int INT64_SIZE = 8;

        private static readonly RandomNumberGenerator _random = new RNGCryptoServiceProvider();
        private static readonly SecureRandom _instance = new SecureRandom();

        private SecureRandom() { }

        public static SecureRandom Instance { get { return _instance; } }

        public int Next(int min, int max)
        {
            var value = uint.MaxValue;

            // Draws equal to uint.MaxValue are thrown away, so the fraction below always stays
            // under 1.
            while (value == uint.MaxValue)
            {
                var data = new byte[INT_SIZE];
                _random.GetBytes(data);

                value = BitConverter.ToUInt32(data, 0);
            }

            // Example: min 0, max 10, fraction 0.5 gives 5; with min 0, truncation keeps the
            // result below max.
            return (int)(min + ((max - min) * (value / (double)uint.MaxValue)));
        }
    }
}
