/*
 * Converts char values to and from their one-character text form for persisted members.
 */
namespace FENLEVIA.Karvonite.PredefinedTypes
{
    internal sealed class CharPredefinedType : PredefinedType
    {
        internal CharPredefinedType()
            : base(PredefinedTypeInfo.CharId, "System.Char", "mscorlib")
        {
            this.SetTypeSerializer(new Serializer());
        }

        private sealed class Serializer : TypeSerializer
        {
            internal Serializer()
                : base(typeof(char))
            {
            }

            internal override bool CanTryParse
            {
                get { return true; }
            }

            internal override object TryParse(string value, out bool succeeded)
            {
                char data;
                // Succeeds only for a string of exactly one character; on failure the member
                // reader leaves the member unchanged.
                succeeded = char.TryParse(value, out data);
                return data;
            }

            public override object Parse(string value)
            {
                // Takes the first character of any string, so "ab" gives 'a'. An empty or null
                // string throws, and the collection reader catches this by dropping the item.
                return value[0];
            }

            public override string Serialize(object instance)
            {
                return ((char)instance).ToString();
            }
        }
    }
}
