/*
 * Builds an IEqualityComparer from two delegates, so a comparison by chosen fields needs no named
 * comparer class.
 */
using System;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// An equality comparer made of two functions.
    /// </summary>
    public sealed class AnonymousEqualityComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> _equals;
        private readonly Func<T, int> _getHashCode;

        /// <summary>
        /// Neither delegate is checked here; a null one throws only when it is called.
        /// </summary>
        public AnonymousEqualityComparer(Func<T, T, bool> equals, Func<T, int> getHashCode)
        {
            _equals = equals;
            _getHashCode = getHashCode;
        }

        public bool Equals(T x, T y) => _equals(x, y);

        /// <summary>
        /// Objects that _equals calls equal must hash alike, or hash-based sets and dictionaries
        /// miss matches.
        /// </summary>
        public int GetHashCode(T obj) => _getHashCode(obj);
    }
}
