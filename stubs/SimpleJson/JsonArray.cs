// Stands in for SimpleJson.JsonArray: the list a JSON array is read into.
using System.Collections.Generic;

namespace SimpleJson
{
    public class JsonArray : List<object>
    {
    }
}
