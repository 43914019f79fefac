/*
 * Exercises the JSON reader and writer: parsing values into .NET types, writing objects back as
 * compact or HTML text, round trips through escapes, attribute-driven deserialization into Person,
 * and JsonException on malformed text or mismatched shapes.
 */
using System.Collections.Generic;
using MiroVel.Json;
using Xunit;

namespace MiroVel.Tests
{
    public class JsonTests
    {
        /// <summary>
        /// JsonElement with a Name maps that key; without one, the property's own name is the key,
        /// as the parse below shows for Height, Scores and Friend.
        /// </summary>
        public class Person
        {
            [JsonElement(Name = "first_name")]
            public string FirstName { get; set; }
            [JsonElement]
            public List<int> Scores { get; set; }
            [JsonElement]
            public Person Friend { get; set; }
            [JsonElement]
            public float Height { get; set; }
        }

        [Fact]
        public void ParsesReadsWritesBackAndDeserializes()
        {
            // Numbers take the smallest type that fits: 5 is an int, 3000000000 exceeds
            // int.MaxValue (2,147,483,647) so it becomes a long, and 1.5 is a double.
            var obj = new JsonObject("{ \"id\": \"10\", \"n\": 5, \"big\": 3000000000, \"f\": 1.5, \"ok\": true, \"none\": null,\n" +
                                     "  \"list\": [1, \"a\", {\"x\": \"y\"}], \"esc\": \"a\\\"b\\\\c\\u0041\\n\" }");
            Assert.Equal("10", obj["id"]);
            Assert.Equal(5, obj["n"]);
            Assert.Equal(3000000000L, obj["big"]);
            Assert.Equal(1.5, obj["f"]);
            Assert.Equal(true, obj["ok"]);
            // A key set to null and a missing key both read as null.
            Assert.Null(obj["none"]);
            Assert.Null(obj["missing"]);
            var list = (JsonArray)obj["list"];
            Assert.Equal(3, list.Count);
            Assert.Equal("y", ((JsonObject)list[2])["x"]);
            Assert.Equal("a\"b\\cA\n", obj["esc"]);

            var written = new JsonObject();
            written.Add("name", "Ann");
            written["age"] = 30;
            written["tags"] = new JsonArray("[1,2]");
            written["none"] = null;
            // Output has no spaces and keeps insertion order; Add and the indexer both append, and
            // a null value is written as null.
            Assert.Equal("{\"name\":\"Ann\",\"age\":30,\"tags\":[1,2],\"none\":null}", written.ToString());
            var again = new JsonObject(written.ToString());
            Assert.Equal("Ann", again["name"]);
            Assert.Equal(2, ((JsonArray)again["tags"])[1]);
            written = new JsonObject();
            written["words"] = new JsonArray("[\"red\",null]");
            // A quote in the key and a backslash, quotes and a newline in the value must survive
            // the write and the reparse.
            written["q\"k"] = "C:\\temp \"x\"\n";
            written["ok"] = true;
            again = new JsonObject(written.ToString());
            Assert.Equal("red", ((JsonArray)again["words"])[0]);
            Assert.Null(((JsonArray)again["words"])[1]);
            Assert.Equal("C:\\temp \"x\"\n", again["q\"k"]);
            Assert.Equal(true, again["ok"]);
            // ToHtmlString escapes angle brackets, turns line breaks into <br /> and indents with
            // four &nbsp;.
            Assert.Equal("{<br />&nbsp;&nbsp;&nbsp;&nbsp;&lt;b&gt;: \"&lt;i&gt;\"<br />}", new JsonObject("{\"<b>\":\"<i>\"}").ToHtmlString());

            var person = new JsonObject("{\"Height\":1.5,\"first_name\":\"Ann\",\"Scores\":[3,4],\"Friend\":{\"first_name\":\"Bob\"}}").Deserialize<Person>();
            Assert.Equal("Ann", person.FirstName);
            Assert.Equal(new List<int> { 3, 4 }, person.Scores);
            Assert.Equal("Bob", person.Friend.FirstName);
            Assert.Equal(1.5f, person.Height);
            // A null element deserializes to null when the element type is nullable.
            Assert.Equal(new List<int?> { 1, null }, new JsonArray("[1,null]").Deserialize<int?>());
        }

        /// <summary>
        /// Each case breaks one rule: unclosed brace, unquoted key, misspelt literal, unclosed
        /// array, unknown escapes \q and \x, and a doubled colon.
        /// </summary>
        [Theory]
        [InlineData("{\"a\":1")]
        [InlineData("{a:1}")]
        [InlineData("{\"a\":tru}")]
        [InlineData("{\"a\":[1}")]
        [InlineData("{\"a\":\"\\qxyz\"}")]
        [InlineData("{\"a\"::1}")]
        [InlineData("{\"a\":\"\\x\"}")]
        public void MalformedTextThrowsJsonException(string text)
        {
            Assert.Throws<JsonException>(() => new JsonObject(text));
        }

        [Fact]
        public void DeserializeRefusesAnArrayForANonListProperty()
        {
            // Friend is a Person, so an array under that key is refused when Deserialize is called
            // with false.
            Assert.Throws<JsonException>(() => new JsonObject("{\"Friend\":[1]}").Deserialize<Person>(false));
        }
    }
}
