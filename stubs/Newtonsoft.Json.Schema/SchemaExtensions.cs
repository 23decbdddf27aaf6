// Stand-in for Newtonsoft.Json.Schema (not to be used: its licence): JToken.IsValid, handing the
// validation on to NJsonSchema.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using NJsonSchema.Validation;

namespace Newtonsoft.Json.Schema
{
    public static class SchemaExtensions
    {
        /// <summary>
        /// True when the token meets the schema; otherwise errorMessages holds one line per
        /// failure, "kind: path", taken from the innermost errors NJsonSchema reports.
        /// </summary>
        public static bool IsValid(this JToken source, JSchema schema, out IList<string> errorMessages)
        {
            errorMessages = schema.Schema.Validate(source).SelectMany(Messages).ToList();
            return errorMessages.Count == 0;
        }

        private static IEnumerable<string> Messages(ValidationError error)
        {
            var children = (error as ChildSchemaValidationError)?.Errors.Values.SelectMany(x => x).ToList();
            if (children == null || children.Count == 0)
            {
                return new[] { $"{error.Kind}: {error.Path}" };
            }

            return children.SelectMany(Messages);
        }
    }
}
