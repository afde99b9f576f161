// Stands in for SimpleJson.JsonObject: a string-keyed dictionary whose ToString is its JSON text.
using System.Collections.Generic;

namespace SimpleJson
{
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString()
        {
            return SimpleJson.SerializeObject(this);
        }
    }
}
