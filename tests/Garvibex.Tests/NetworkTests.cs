using System.Collections.Generic;
using SimpleJson;
using UnityEngine;
using Xunit;

namespace Garvibex.Tests
{
    public class NetworkTests
    {
        [Fact]
        public void ProtobufMessageEncodesAndDecodesBackToTheSameFields()
        {
            TextAsset protos = Resources.Load("json/protos") as TextAsset;
            JsonObject schema = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(protos.text);
            PomeloProtobuf.Protobuf protobuf = new PomeloProtobuf.Protobuf(schema, schema);
            JsonObject score = new JsonObject { { "UDID", "10001" }, { "Name", "名字" }, { "IconIndex", 300 }, { "Score", "95" } };
            JsonObject message = new JsonObject { { "CmdId", "updatewantedscore" }, { "Code", 4 }, { "HTTPUUID", "77" }, { "Rank", new List<object> { score, score } } };

            JsonObject back = protobuf.decode("updatewantedscore.respond", protobuf.encode("updatewantedscore.respond", message));

            Assert.Equal(message.ToString(), back.ToString());
            Assert.Null(protobuf.encode("nosuchmessage", message));
        }
    }
}
