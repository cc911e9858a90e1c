/*
 * Passes string values through unchanged in both directions; the object reader restores null from
 * a separate flag attribute.
 */
namespace FENLEVIA.Karvonite.PredefinedTypes
{
    internal sealed class StringPredefinedType : PredefinedType
    {
        internal StringPredefinedType()
            : base(PredefinedTypeInfo.StringId, "System.String", "mscorlib")
        {
            this.SetTypeSerializer(new Serializer());
        }

        internal sealed class Serializer : TypeSerializer
        {
            internal Serializer()
                : base(typeof(string))
            {
            }

            public override object Parse(string value)
            {
                return value;
            }

            public override string Serialize(object instance)
            {
                if (instance == null)
                {
                    return null;
                }
                // An instance that is not a string yields null rather than an exception.
                return instance as string;
            }
        }
    }
}
