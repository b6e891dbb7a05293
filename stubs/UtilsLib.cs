// Stands in for the maker's PRIRORA.UtilsLib library, which can't be had here.
using System;
using System.Diagnostics;

namespace PRIRORA.UtilsLib
{
    /// <summary>
    /// One instance of T, made on first use.
    /// </summary>
    public class Singleton<T> where T : new()
    {
        private static readonly Lazy<T> s_instance = new Lazy<T>(() => new T());

        public static T Instance => s_instance.Value;
    }

    public static class PriroraAssert
    {
        /// <summary>
        /// Reports a broken expectation to the trace output and returns, so the caller goes on.
        /// </summary>
        public static void Fail(string message)
        {
            Trace.WriteLine(message, "Assert failed");
        }
    }
}
