/*
 * Equality comparer for strings that compares them ordinally, either case-sensitively or ignoring
 * case, for use in hashed collections.
 */
using System;
using System.Collections.Generic;

namespace WelriTro.X.Common.Comparers
{
    public class StringComparer : IEqualityComparer<string>
    {

        private bool isCaseSensitive;

        public StringComparer(bool caseSensitive)
        {
            isCaseSensitive = caseSensitive;
        }

        /// <summary>
        /// Two nulls are equal, and a null never equals a non-null string.
        /// </summary>
        public bool Equals(string x, string y)
        {
            return string.Equals(x,
                                 y,
                                 isCaseSensitive ?
                                     StringComparison.Ordinal :
                                     StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// When case is ignored, the hash comes from the invariant-lowercased text, so "Abc" and
        /// "aBC" hash alike. Null hashes to 0.
        /// </summary>
        public int GetHashCode(string obj)
        {
            return obj == null ?
                0 :
                isCaseSensitive ?
                    obj.GetHashCode() :
                    obj.ToLowerInvariant().GetHashCode();
        }
    }
}
