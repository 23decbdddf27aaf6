/*
 * Contract for event payloads that fill themselves from a parsed Json.NET token.
 */
using Newtonsoft.Json.Linq;

namespace EvdaFen.Konnect.Core.Events.Data 
{
    public interface IEventData 
    {
        void Parse(JToken jToken);
    }

}
