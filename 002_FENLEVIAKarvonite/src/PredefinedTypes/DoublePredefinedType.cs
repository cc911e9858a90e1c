/*
 * Converts double values to and from text with the invariant culture, so a stored value reads back
 * the same under any thread culture.
 */
using System;
using System.Globalization;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
    internal sealed class DoublePredefinedType : PredefinedType
    {
        internal DoublePredefinedType()
            : base(PredefinedTypeInfo.DoubleId, "System.Double", "mscorlib")
        {
            this.SetTypeSerializer(new Serializer());
        }

        private sealed class Serializer : TypeSerializer
        {
            internal Serializer()
                : base(typeof(double))
            {
            }

            internal override bool CanTryParse
            {
                get { return true; }
            }

            internal override object TryParse(string value, out bool succeeded)
            {
                double data;
                // Float style accepts a sign, a decimal point, an exponent and surrounding
                // whitespace, but no thousands separator: "1.5e3" parses and "1,500" does not. On
                // failure data is 0, but the reader discards it.
                succeeded = double.TryParse(value, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out data);
                return data;
            }

            public override object Parse(string value)
            {
                // Used for collection items, where a parse exception drops the item.
                return double.Parse(value, NumberStyles.Float, NumberFormatInfo.InvariantInfo);
            }

            public override string Serialize(object instance)
            {
                // Seventeen significant digits read back as the very same double.
                return ((double)instance).ToString("G17", NumberFormatInfo.InvariantInfo);
            }
        }
    }
}
