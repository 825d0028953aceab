/*
 * Compares objects by the key that the supplied selector returns, and hashes that same key, so
 * equal keys always share a hash.
 */
using NullGuard;
using System;
using System.Collections.Generic;

namespace RFIDCardService.Models.Comparers
{
    public class GenericComparer<T> : IEqualityComparer<T> where T : class
    {
        readonly Func<T, object> expression = null;
        public GenericComparer(Func<T, object> expression)
        {
            this.expression = expression;
        }

        public bool Equals([AllowNull] T x, [AllowNull] T y)
        {
            var xValue = expression(x);
            var yValue = expression(y);
            // A null key on x is never equal, even when y's key is also null.
            if (xValue != null && xValue.Equals(yValue))
                return true;
            else
                return false;
        }

        public int GetHashCode(T obj)
        {
            // A null key hashes to 0.
            return expression(obj)?.GetHashCode() ?? 0;
        }
    }
}
