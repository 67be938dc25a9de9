// Replacement for the SimpleJSON script library, not its own code (NuGet does not serve it): JSON.Parse
// and the JSONNode members that the app calls, with the parsing handed to System.Text.Json. A missing
// key or index throws.
using System.Text.Json;

namespace SimpleJSON {
    public static class JSON {
        public static JSONNode Parse(string aJSON) {
            return new JSONNode(JsonSerializer.Deserialize<JsonElement>(aJSON));
        }
    }

    public class JSONNode {
        readonly JsonElement element;

        public JSONNode(JsonElement element) { this.element = element; }

        public JSONNode this[string aKey] { get { return new JSONNode(element.GetProperty(aKey)); } }
        public JSONNode this[int aIndex] { get { return new JSONNode(element[aIndex]); } }

        /// <summary>The node's JSON text.</summary>
        public override string ToString() { return element.GetRawText(); }

        /// <summary>The value as text: a string's contents, or a number's digits.</summary>
        public static explicit operator string(JSONNode d) {
            return d.element.ValueKind == JsonValueKind.String ? d.element.GetString() : d.element.GetRawText();
        }
    }
}
