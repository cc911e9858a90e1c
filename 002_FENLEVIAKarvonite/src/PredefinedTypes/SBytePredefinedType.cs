/*
 * Converts sbyte values to and from invariant-culture text for persisted members and collection
 * items.
 */
using System;
using System.Globalization;

namespace FENLEVIA.Karvonite.PredefinedTypes
{
    internal sealed class SBytePredefinedType : PredefinedType
    {
        internal SBytePredefinedType()
            : base(PredefinedTypeInfo.SByteId, "System.SByte", "mscorlib")
        {
            this.SetTypeSerializer(new Serializer());
        }

        private sealed class Serializer : TypeSerializer
        {
            internal Serializer()
                : base(typeof(sbyte))
            {
            }

            internal override bool CanTryParse
            {
                get { return true; }
            }

            internal override object TryParse(string value, out bool succeeded)
            {
                sbyte data;
                // Accepts only -128 to 127, with an optional sign and surrounding whitespace;
                // "128" or "1e2" fail, and the member keeps its value.
                succeeded = sbyte.TryParse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out data);
                return data;
            }

            public override object Parse(string value)
            {
                // Throws for the same inputs; the collection reader then leaves the item out.
                return sbyte.Parse(value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo);
            }

            public override string Serialize(object instance)
            {
                return ((sbyte)instance).ToString(NumberFormatInfo.InvariantInfo);
            }
        }
    }
}
