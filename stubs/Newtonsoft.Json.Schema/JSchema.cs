// Stand-in for Newtonsoft.Json.Schema (not to be used: its licence): the schema type that
// JsonLockDeserialiser parses, read and checked by the served NJsonSchema package.
namespace Newtonsoft.Json.Schema
{
    /// <summary>
    /// A JSON schema read from its text. The checking itself is NJsonSchema's (named in full, as
    /// Newtonsoft.Json has an old JsonSchema type in this namespace).
    /// </summary>
    public class JSchema
    {
        internal NJsonSchema.JsonSchema Schema { get; }

        private JSchema(NJsonSchema.JsonSchema schema)
        {
            Schema = schema;
        }

        /// <summary>
        /// Throws when the text is not a readable schema.
        /// </summary>
        public static JSchema Parse(string json)
        {
            return new JSchema(NJsonSchema.JsonSchema.FromJsonAsync(json).GetAwaiter().GetResult());
        }
    }
}
