/*
 * Converts long values to and from invariant-culture text for persisted members and collection
 * items.
 */
using System;
using System.Globalization;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
    internal sealed class Int64PredefinedType : PredefinedType
    {
        internal Int64PredefinedType()
            : base(PredefinedTypeInfo.Int64Id, "System.Int64", "mscorlib")
        {
            this.SetTypeSerializer(new Serializer());
        }

        private sealed class Serializer : TypeSerializer
        {
            internal Serializer()
                : base(typeof(Int64))
            {
            }

            internal override bool CanTryParse
            {
                get { return true; }
            }

            internal override object TryParse(string value, out bool succeeded)
            {
                long data;
                // Integer style allows only a sign and surrounding whitespace, so "12.0" fails. A
                // value beyond the long range, such as 9223372036854775808, also fails rather than
                // wrapping.
                succeeded = long.TryParse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out data);
                return data;
            }

            public override object Parse(string value)
            {
                // Same rules, but failures throw; the collection reader catches them and drops the
                // item.
                return long.Parse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo);
            }

            public override string Serialize(object instance)
            {
                return ((long)instance).ToString(NumberFormatInfo.InvariantInfo);
            }
        }
    }
}
