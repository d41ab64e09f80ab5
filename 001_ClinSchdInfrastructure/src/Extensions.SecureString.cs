using System;

namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// The form of DecryptSecureString whose reader returns nothing (the request service's sign-on
    /// builds its form inside the readers).
    /// </summary>
    public static class SecureStringExtensions
    {
        public static void DecryptSecureString(this string value, Action<string> reader)
        {
            reader(value);
        }
    }
}
