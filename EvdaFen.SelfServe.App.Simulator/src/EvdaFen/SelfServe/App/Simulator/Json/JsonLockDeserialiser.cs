/*
 * Checks lock-list JSON against an embedded JSON Schema and deserialises it into JsonLock objects
 * only when it passes. Valid parses both the schema and the input and throws on any parse or
 * schema error. DeserialiseCustomJsonLocks catches every exception and returns an empty list
 * instead, so its callers see invalid input and an empty array the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;

namespace EvdaFen.SelfServe.App.Simulator.Json
{
    public class JsonLockDeserialiser
    {
        /// <summary>
        /// Each item needs the five required fields and 32-hex-digit keys (EngineerKey may also be
        /// empty), with CloseAfter from 0 to 60, a 3-character CompanyCode and a 6–20 character
        /// CollectionCode; the oneOf rules need exactly one of CarrierFreeDoorKey or
        /// FieldCompanyFreeDoorKey, and exactly one match between EngineerKey and the CompanyCode
        /// plus CollectionCode pair.
        /// </summary>
        public static readonly string SchemaText = @"
			{
                '$id': 'https://lockschema.example/schemas/jsonLocks',

				'type': 'array',
				'items': { '$ref': '#/$defs/jsonLock' },
				'$defs': {
					'jsonLock' : {
						'type': 'object',
						'properties': {
							'LockId': { 'type': 'integer', 'minimum': 1},
							'MasterDoorKey': { 'type': 'string', 'pattern': '^([0-9A-Fa-f]{32})$' },
							'Size': { 'type':'string', 'enum': ['Small', 'Medium', 'Large', 'ExtraLarge'] },
							'DynamicLockerState': { 'type': 'string', 'enum': ['NotDynamic', 'AvailableForDynamic', 'ContainsReturn', 'ContainsDelivery'] },
							'CarrierFreeDoorKey': { 'type': 'string', 'pattern': '^([0-9A-Fa-f]{32})$' },
							'FieldCompanyFreeDoorKey': { 'type': 'string', 'pattern': '^([0-9A-Fa-f]{32})$' },
                            'EncryptionKey': { 'type': 'string', 'pattern': '^([0-9A-Fa-f]{32})$' },
                            'CloseAfter': { 'type': 'integer', 'minimum': 0, 'maximum': 60 },
                            'IsOpen': { 'type': 'boolean' },
							'EngineerKey': { 'type': 'string', 'pattern': '^([0-9A-Fa-f]{32})?$' },
                            'CompanyCode': { 'type': 'string', 'minLength': 3, 'maxLength': 3 },
                            'CollectionCode': { 'type': 'string','minLength': 6, 'maxLength': 20 },
						},
						'allOf': [
				
    							    { 'not': { 'required': ['CarrierFreeDoorKey', 'FieldCompanyFreeDoorKey'] } },
        							{ 'not': { 'required': ['EngineerKey', 'CompanyCode', 'CollectionCode'] } },
	                            { 'oneOf': [ {'required': ['CarrierFreeDoorKey']}, { 'required': ['FieldCompanyFreeDoorKey']} ] },
                                { 'oneOf': [ {'required': ['EngineerKey']}, { 'required': ['CompanyCode','CollectionCode']} ] }
							
                        ],			
						'required': ['LockId', 'MasterDoorKey', 'Size', 'DynamicLockerState', 'EncryptionKey']
					}
				}
			}
		";

        /// <summary>
        /// An empty string, malformed JSON, a schema failure or a missing required property all end
        /// in an empty list, not an exception.
        /// </summary>
        public static List<JsonLock> DeserialiseCustomJsonLocks(string json)
        {
            try
            {
                if (!Valid(json))
                    return new List<JsonLock>();

                return JsonConvert.DeserializeObject<List<JsonLock>>(json);
            }
            catch
            {
                return new List<JsonLock>();
            }
        }

        public static bool Valid(string json)
        {
            JSchema schema;
            JArray jarray;
            try
            {
                // The schema is parsed again on every call.
                schema = JSchema.Parse(SchemaText);
                jarray = JArray.Parse(json);
            }
            catch (Exception e)
            {
                throw new Exception("Invalid Json", e);
            }

            // For example, an item missing EncryptionKey produces an error, and all errors are
            // joined with commas into the exception message.
            var result = jarray.IsValid(schema, out IList<string> errors);
            if (!result)
            {
                var errorMessages = string.Join(",", errors);
                throw new Exception(errorMessages);
            }

            return result;
        }
    }
}
