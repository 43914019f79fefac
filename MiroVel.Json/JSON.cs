using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Linq;
using System.Net;
using System.Globalization;

namespace MiroVel.Json
{
    /// <summary>
    /// Represents a Json Array, which is really a C# List of Json values with functionality
    /// for obtaining values using the index operatior [123]. Also, when outputting your array,
    /// this class allows for an easy way to print out the array with proper syntax:
    /// Console.WriteLine(Array) -> Prints proper Json formated array.
    /// </summary>
    [Serializable()]
    public class JsonArray : IList
    {
        internal List<object> _Objects;

        /// <summary>
        /// Instantiates an empty Json Array
        /// </summary>
        public JsonArray() { _Objects = new List<object>(); }

        /// <summary>
        /// Instantiates a Json Array object and then populates it using the Json text of
        /// your choice. Make sure your are passing in valid JSON text or else the parsing algorithm
        /// will fail.
        /// </summary>
        /// <param name="JsonString">String of Json</param>
        public JsonArray(string JsonString) { _Objects = ((JsonArray)JsonHelper.Parse(JsonString))._Objects; }

        #region IList Implementation
        
        /// <summary>
        /// Gets or sets a Json object at the specified index.
        /// If an invalid object type is added to the Json array, an exception will occur.
        /// Make sure that only valid object types are added to the array: 
        /// string, int, long, bool, float, double, JsonObject, JsonArray
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public object this[int Index]
        {
            get { return _Objects[Index]; }
            set { JsonHelper.CheckValidType(value); _Objects[Index] = value; }
        }

        /// <summary>
        /// Returns the number of items in the Json array.
        /// </summary>
        public int Count { get { return _Objects.Count; } }

        bool IList.IsFixedSize { get { return false; } }
        bool IList.IsReadOnly { get { return false; } }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        void ICollection.CopyTo(Array A, int StartIndex) { for (int i = 0; i < _Objects.Count; i++) A.SetValue(_Objects[i], i + StartIndex); }
        IEnumerator IEnumerable.GetEnumerator() { return new JsonArrayEnumerator(this); }

        /// <summary>
        /// Adds a Json object to the Json array. Make sure that only valid object types 
        /// are added to the array: 
        /// string, int, long, bool, float, double, JsonObject, JsonArray
        /// </summary>
        /// <param name="Item"></param>
        /// <returns>Index of Item</returns>
        public int Add(object Item) { JsonHelper.CheckValidType(Item); _Objects.Add(Item); return _Objects.Count - 1; }
        /// <summary>
        /// Removes all objects in the Json array.
        /// </summary>
        public void Clear() { _Objects.Clear(); }
        /// <summary>
        /// True if there is a reference of Item in the Json array.
        /// </summary>
        /// <param name="Item"></param>
        /// <returns></returns>
        public bool Contains(object Item) { return _Objects.Contains(Item); }
        /// <summary>
        /// Returns the index of Item in the Json array. (0 based)
        /// </summary>
        /// <param name="Item"></param>
        /// <returns></returns>
        public int IndexOf(object Item) { return _Objects.IndexOf(Item); }
        /// <summary>
        /// Inserts an Item into the Json array at the specified index. 
        /// Make sure that only valid object types are added to the array: 
        /// string, int, long, bool, float, double, JsonObject, JsonArray
        /// </summary>
        /// <param name="Index"></param>
        /// <param name="Item"></param>
        public void Insert(int Index, object Item) { JsonHelper.CheckValidType(Item); _Objects.Insert(Index, Item); }
        /// <summary>
        /// Removes an Item from the Json array.
        /// </summary>
        /// <param name="Item"></param>
        public void Remove(object Item) { _Objects.Remove(Item); }
        /// <summary>
        /// Removes the object at the specified index.
        /// </summary>
        /// <param name="Index"></param>
        public void RemoveAt(int Index) { _Objects.RemoveAt(Index); }
        #endregion

        /// <summary>
        /// Maps each element to T in order. Nested arrays need T to be List&lt;&gt;, objects
        /// recurse into JsonObject.Deserialize, Nullable targets go through TypeConvert, and
        /// everything else goes through Convert.ChangeType. A null element with a non-nullable
        /// value type T fails in ChangeType.
        /// </summary>
        public List<T> Deserialize<T>(bool RequireAttribute = true)
        {
            List<T> toreturn = new List<T>();
            foreach (object item in _Objects)
            {
                if (item != null && item.GetType() == typeof(JsonArray))
                {
                    // A nested array can only fill an element that is itself a List<>, so for
                    // List<List<int>> the inner call is made with T = List<int>.
                    if (typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(List<>))
                    {
                        JsonArray array = (JsonArray)item;
                        // Reflection is needed here because T is only known at run time. This
                        // lookup relies on there being just one public method named Deserialize on
                        // JsonArray.
                        MethodInfo method = typeof(JsonArray).GetMethod("Deserialize");
                        Type[] types = typeof(T).GetGenericArguments();
                        MethodInfo generic = method.MakeGenericMethod(types);
                        toreturn.Add((T)generic.Invoke(array, new object[] { RequireAttribute }));
                    }
                    else
                        throw new JsonException("Type parameter T must be List<> to deserialize nested JsonArray");
                }
                else if (item != null && item.GetType() == typeof(JsonObject))
                {
                    JsonObject obj = (JsonObject)item;
                    // The call is made through reflection because JsonObject.Deserialize needs T :
                    // new(), which this method's T does not promise. A T without a parameterless
                    // constructor fails at MakeGenericMethod.
                    MethodInfo method = typeof(JsonObject).GetMethod("Deserialize");
                    Type[] types = new Type[] { typeof(T) };
                    MethodInfo generic = method.MakeGenericMethod(types);
                    toreturn.Add((T)generic.Invoke(obj, new object[] { RequireAttribute }));
                }
                // To support all the primitive types where a direct cast isn't possible such as decimal to float or decimal to double
                else if (Nullable.GetUnderlyingType(typeof(T)) != null)                     
                {
                    // TypeConvert is private to JsonHelper, so it is found with the NonPublic
                    // flag. It turns a null element into a null Nullable instead of throwing, and
                    // converts, for example, an int 5 to double? 5.0.
                    MethodInfo method = typeof(JsonHelper).GetMethod("TypeConvert", BindingFlags.Static | BindingFlags.NonPublic);
                    Type[] types = new Type[] { Nullable.GetUnderlyingType(typeof(T)) };
                    MethodInfo generic = method.MakeGenericMethod(types);
                    toreturn.Add((T)(generic.Invoke(null, new object[] { item })));
                }
                else
                    toreturn.Add((T)Convert.ChangeType(item, typeof(T)));
            }
            return toreturn;
        }

        /// <summary>
        /// Outputs the Json array as a bracketed, comma separated list
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string toreturn = "";
            toreturn += '[';
            for (int i = 0; i < _Objects.Count; i++)
            {
                toreturn += JsonHelper.ToJsonString(_Objects[i]);
                if (i != _Objects.Count - 1)
                    toreturn += ',';
            }
            toreturn += ']';
            return toreturn;
        }
    }

    /// <summary>
    /// Walks the array by index and does not take a copy, so changing the array while enumerating
    /// shows up in the values returned.
    /// </summary>
    class JsonArrayEnumerator : IEnumerator 
    {
        public JsonArray JA;
        private int Position = -1;
        
        internal JsonArrayEnumerator(JsonArray JA)
        {
            this.JA = JA;
        }

        public bool MoveNext()
        {
            // The position starts at -1, so the first call moves to index 0. An empty array
            // returns false straight away.
            return (++Position < JA.Count);
        }

        public void Reset()
        {
            Position = -1;
        }

        public object Current
        {
            get 
            {
                // Reading Current before MoveNext, or after it has returned false, throws from the
                // list indexer.
                return JA[Position];
            }
        }
    }

    /// <summary>
    /// Represents a Json Object, which is really a dictionary of strings and json object types.
    /// Used by the Json parser to populate an object based on the values found in a Json string.
    /// </summary>
    [Serializable()]
    public class JsonObject : IDictionary<string, Object>
    {
        internal Dictionary<string, object> Entries;

        /// <summary>
        /// Instantiates an empty Json Object.
        /// </summary>
        public JsonObject() { Entries = new Dictionary<string, object>(); }
        /// <summary>
        /// Instantiates a Json Object object and then populates it using the Json text of
        /// your choice. Make sure your are passing in valid JSON text or else the parsing algorithm
        /// will fail.
        /// </summary>
        /// <param name="JsonString"></param>
        public JsonObject(string JsonString) { Entries = ((JsonObject)JsonHelper.Parse(JsonString)).Entries; }

        /// <summary>
        /// Returns the Json object based on the key of the value you are trying to return.
        /// If the specified key does not exist, a null object will be returned.
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        public object this[string Key] { get { if (Entries.ContainsKey(Key)) return Entries[Key]; return null; } set { JsonHelper.CheckValidType(value); Entries[Key] = value; } }

        /// <summary>
        /// Deserializes a JsonObject into an instance of a class
        /// </summary>
        /// <typeparam name="T">Type of class this JsonObject will be deserialized to</typeparam>
        /// <param name="RequireAttribute">True if the target class requires JsonElementAttribute 
        /// for Json keys to correspond to properties of 
        /// the class. Set this to false if your JsonObject has keys that directly map to class property names</param>
        /// <returns>Instance of a class which contains the properties specified by this JsonObject</returns>
        public T Deserialize<T>(bool RequireAttribute = true) where T : new()
        {
            T toreturn = new T();
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                string jsonname = "";
                object[] attribs = property.GetCustomAttributes(typeof(JsonElementAttribute), true);
                // When no key matches the property name, the attribute is still checked, so
                // attributed renames work in both modes.
                if (!RequireAttribute && this.ContainsKey(property.Name))
                    jsonname = property.Name;
                else
                {
                    foreach (object att in attribs)
                    {
                        JsonElementAttribute jsonelement = (JsonElementAttribute)att;
                        if (!string.IsNullOrEmpty(jsonelement.Name))
                            jsonname = jsonelement.Name;
                        else
                            jsonname = property.Name;
                    }
                }
                // An empty name means the property is not mapped. Keys stored as empty strings are
                // therefore never used.
                if (jsonname != "" && this.ContainsKey(jsonname))
                {
                    // Non-public setters are allowed. A property with no setter at all gives null
                    // here, and the Invoke below then throws.
                    MethodInfo setter = property.GetSetMethod(true);
                    object propval = this[jsonname];
                    if (propval != null)
                    {
                        // Nested objects become instances of the property's type. Any other value
                        // that is not already of the property's type, such as a double for a float
                        // property, is converted to it, as JsonArray.Deserialize does.
                        if (propval.GetType() == typeof(JsonObject))
                        {
                            JsonObject obj = (JsonObject)propval;
                            MethodInfo method = typeof(JsonObject).GetMethod("Deserialize");
                            Type[] types = new Type[] { property.PropertyType };
                            MethodInfo generic = method.MakeGenericMethod(types);
                            propval = generic.Invoke(obj, new object[] { RequireAttribute });
                        }
                        // This check runs after the object branch too. A nested result that is
                        // itself a JsonArray still goes through the List<> rule.
                        if (propval.GetType() == typeof(JsonArray))
                        {
                            if (!property.PropertyType.IsGenericType)
                                throw new JsonException("JsonArray must match List<> type");
                            if (property.PropertyType.GetGenericTypeDefinition() != typeof(List<>))
                                throw new JsonException("JsonArray must match List<> type");
                            Type[] types = property.PropertyType.GetGenericArguments();
                            JsonArray array = (JsonArray)propval;
                            MethodInfo method = typeof(JsonArray).GetMethod("Deserialize");
                            MethodInfo generic = method.MakeGenericMethod(types);
                            propval = generic.Invoke(array, new object[] { RequireAttribute });
                        }
                        else if (!property.PropertyType.IsInstanceOfType(propval))
                            propval = Convert.ChangeType(propval, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType, CultureInfo.InvariantCulture);
                    }
                    // A null value is passed straight through; a non-nullable value-type property
                    // fails here.
                    setter.Invoke(toreturn, new object[] { propval });
                }
            }
            return toreturn;
        }

        public int Count { get { return Entries.Count; } }

        public bool IsReadOnly { get { return false; } }

        public ICollection<string> Keys { get { return Entries.Keys; } }

        public ICollection<object> Values { get { return Entries.Values; } }

        #region IDictionary implementation
        void ICollection<KeyValuePair<string,object>>.Add(KeyValuePair<string, object> item) {
            this.Add(item.Key, item.Value);
        }

        public void Add(string Key, object Value)
        {
            JsonHelper.CheckValidType(Value);
            Entries.Add(Key, Value);
        }

        public void Clear() { Entries.Clear(); }

        /// <summary>
        /// Removing a key/value pair is refused; use Remove(string) instead.
        /// </summary>
        bool ICollection<KeyValuePair<string,object>>.Remove(KeyValuePair<string, object> item) { throw new NotSupportedException(); }

        public bool Remove(string Key) { 
            return Entries.Remove(Key);
        }

        /// <summary>
        /// No bounds check is made, so the target array must have room from arrayIndex onward or
        /// the write throws.
        /// </summary>
        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) { 
            int i = 0; 
            foreach (KeyValuePair<string,object> item in Entries) 
            { 
                array[arrayIndex + i++] = item; 
            } 
        }

        public bool Contains(KeyValuePair<string, object> item) { return Entries.Contains(item); }

        public bool ContainsKey(string Key) { return Entries.ContainsKey(Key); }

        public bool TryGetValue(string Key, out object Value) { return Entries.TryGetValue(Key, out Value); }

        /// <summary>
        /// Both return the dictionary's struct enumerator, boxed, so they walk the entries in the
        /// dictionary's order.
        /// </summary>
        IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator() { return Entries.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return Entries.GetEnumerator(); } 
        #endregion

        /// <summary>
        /// Outputs a strict JSON formated string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder toreturn = new StringBuilder("{");
            int i = 0;
            foreach (KeyValuePair<string, object> entry in Entries)
            {
                // Keys are escaped like string values, so Parse reads the text back.
                toreturn.Append(JsonHelper.ToJsonString(entry.Key) + ":");
                toreturn.Append(JsonHelper.ToJsonString(entry.Value));
                // Adds a comma after every entry except the last. With Count 3, commas follow i =
                // 0 and i = 1.
                if (i++ < Count - 1)
                {
                    toreturn.Append(',');
                }
            }
            toreturn.Append('}');
            return toreturn.ToString();
        }
        /// <summary>
        /// Outputs an html formatted Json string
        /// </summary>
        /// <returns></returns>
        public string ToHtmlString() { return HtmlString(0, this); }

        /// <summary>
        /// Builds nested output recursively. Each level is indented by four &amp;nbsp; per Level,
        /// and lines are split with &lt;br /&gt;. Keys are written without quotes, and keys and
        /// strings are HTML-encoded.
        /// </summary>
        private string HtmlString(int Level, object Item)
        {
            string toreturn = "";
            if (Item == null)
                toreturn += "null";
            else
            {
                if (Item.GetType() == typeof(JsonObject))
                {
                    toreturn += "{<br />";
                    JsonObject jo = (JsonObject)Item;
                    // The keys are copied to a list so they can be indexed together with jo.Count.
                    List<string> keys = jo.Keys.ToList();
                    for (int i = 0; i < jo.Count; i++)
                    {
                        toreturn += GetIndentString(Level + 1) + WebUtility.HtmlEncode(keys[i]) + ": ";
                        toreturn += HtmlString(Level + 1, jo[keys[i]]);
                        if (i != jo.Count - 1)
                            toreturn += ",";
                        toreturn += "<br />";
                    }
                    toreturn += GetIndentString(Level) + "}";
                }
                else if (Item.GetType() == typeof(JsonArray))
                {
                    toreturn += "[<br />";
                    JsonArray ja = (JsonArray)Item;
                    for (int i = 0; i < ja.Count; i++)
                    {
                        toreturn += GetIndentString(Level + 1) + HtmlString(Level + 1, ja[i]);
                        if (i != ja.Count - 1)
                            toreturn += ",";
                        toreturn += "<br />";
                    }
                    toreturn += GetIndentString(Level) + "]";
                }
                else if (Item.GetType() == typeof(string))
                    toreturn = '\"' + WebUtility.HtmlEncode((string)Item) + '\"';
                else
                    toreturn = Item.ToString();
            }
            return toreturn;
        }
        private string GetIndentString(int Level)
        {
            string toreturn = string.Empty;
            for (int i = 0; i < Level; i++)
            {
                toreturn += "&nbsp;&nbsp;&nbsp;&nbsp;";
            }
            return toreturn;
        }
    }

    /// <summary>
    /// Exception that occurs when there is a problem with the Json syntax.
    /// </summary>
    public class JsonException : Exception
    {
        string message;
        public JsonException(string Message)
        {
            message = Message;
        }
        /// <summary>
        /// Every message gets the "JSON Exception: " prefix. The base Exception is built without a
        /// message, so only this override carries it.
        /// </summary>
        public override string Message
        {
            get
            {
                return "JSON Exception: " + message;
            }
        }
    }

    /// <summary>
    /// Helper methods for editing json 
    /// </summary>
    static class JsonHelper
    {
        /// <summary>
        /// Single-pass parser. Open containers are kept on a stack, the pending key is held in
        /// propname, and the raw token in buffer. The method returns as soon as the outermost
        /// container closes, so text after it is ignored. Input with no container ends with the
        /// "Not enough closing brackets" exception.
        /// </summary>
        internal static object Parse(string Input)
        {
            Stack<object> stack = new Stack<object>();
            bool InLiteral = false;
            string propname = string.Empty;
            StringBuilder buffer = new StringBuilder();

            for (int i = 0; i < Input.Length; i++)
            {
                // Whitespace is skipped only outside string literals. This also means that in
                // unquoted text such as "tr ue", the spaces are dropped silently.
                if (InLiteral || (Input[i] != ' ' && Input[i] != '\n' && Input[i] != '\r' && Input[i] != '\t'))
                {
                    if (Input[i] == '\"')
                    {
                        // The quotes are kept in the buffer, so that ':' can check that a name was
                        // quoted and FormatJsonProperty can recognise strings. Escaped quotes
                        // never reach this point, because the escape branch consumes them.
                        InLiteral = !InLiteral;
                        buffer.Append(Input[i]);
                    }
                    else if (InLiteral)
                    {
                        if (Input[i] == '\\')
                        {
                            // A backslash as the very last character has nothing to escape.
                            if (i == Input.Length - 1)
                                throw new JsonException("Missing character after '' escape character");
                            if (Input[i+1] == '\\')
                                buffer.Append('\\');
                            else if (Input[i + 1] == '"')
                                buffer.Append('"');
                            else if (Input[i + 1] == 'n')
                                buffer.Append('\n');
                            else if (Input[i + 1] == 'r')
                                buffer.Append('\r');
                            else if (Input[i + 1] == 't')
                                buffer.Append('\t');
                            else if (Input[i + 1] == '/')
                                buffer.Append('/');                                
                            else if (Input[i + 1] == 'u')
                            {
                                int ucode = int.Parse(Input.Substring(i + 2, 4), System.Globalization.NumberStyles.AllowHexSpecifier);
                                buffer.Append(Convert.ToChar(ucode));
                                // Together with the i++ below, this skips 'u' plus the four
                                // digits.
                                i += 4;   
                            }
                            else
                                throw new JsonException("Unknown escaped character starting at " + Input.Substring(i, Math.Min(5, Input.Length - i)));
                            // Skips the escaped character, since the loop's own i++ only passes
                            // over the backslash.
                            i++;                                   
                        }
                        else
                            buffer.Append(Input[i]);
                    }
                    else if (Input[i] == '{')
                    {
                        JsonObject O = new JsonObject();
                        if (stack.Count > 0)
                        {
                            // A new container is attached to its parent as soon as it opens. In an
                            // object it takes the pending key, which is then reset for the next
                            // member.
                            JsonArray JA = stack.Peek() as JsonArray;
                            if (JA != null)
                                JA._Objects.Add(O);
                            else
                            {
                                JsonObject JO = stack.Peek() as JsonObject;
                                // Entries.Add throws on a duplicate key, so repeated names in one
                                // object are rejected rather than overwritten.
                                JO.Entries.Add(propname, O);
                                propname = string.Empty;
                            }
                        }
                        stack.Push(O);
                    }
                    else if (Input[i] == '[')
                    {
                        JsonArray O = new JsonArray();
                        if (stack.Count > 0)
                        {
                            JsonArray JA = stack.Peek() as JsonArray;
                            if (JA != null)
                                JA._Objects.Add(O);
                            else
                            {
                                JsonObject JO = stack.Peek() as JsonObject;
                                JO.Entries.Add(propname, O);
                                propname = string.Empty;
                            }
                        }
                        stack.Push(O);
                    }
                    else if (Input[i] == ':')
                    {
                        // A key is still waiting for its value, so this is a second ':'.
                        if (propname != string.Empty)
                            throw new JsonException("Extra ':' at " + Input.Substring(i, Math.Min(5, Input.Length - i)));
                        // A ':' with an empty buffer fails on buffer[0] with an index exception,
                        // not a JsonException.
                        if (buffer[0] != '\"' || buffer[buffer.Length - 1] != '\"')
                            throw new JsonException("Names of properties must be enclosed with double quotations");
                        // Strips the surrounding quotes: "\"id\"" gives id.
                        propname = buffer.ToString(1, buffer.Length - 2);
                        buffer.Clear();
                    }
                    else if (Input[i] == ',')
                    {
                        // An empty buffer means the value before this comma was a container that
                        // has already been attached, so there is nothing to add.
                        if (buffer.Length != 0)
                        {
                            JsonArray JA = stack.Peek() as JsonArray;
                            if (JA != null)
                                JA._Objects.Add(FormatJsonProperty(buffer.ToString()));
                            else
                            {
                                JsonObject JO = stack.Peek() as JsonObject;
                                JO.Entries.Add(propname, FormatJsonProperty(buffer.ToString()));
                                propname = string.Empty;
                            }
                            buffer.Clear();
                        }
                    }
                    else if (Input[i] == '}')
                    {
                        // Closing pops first. A '}' that closes an array is then caught by the
                        // null check, but a '}' with nothing open throws from an empty stack.
                        JsonObject O = stack.Pop() as JsonObject;
                        if (O == null)
                            throw new JsonException("Expected ']' character instead of '}' to close JsonArray");
                        // The last scalar member has no trailing comma, so it is flushed here.
                        if (buffer.Length != 0)
                        {
                            O.Entries.Add(propname, FormatJsonProperty(buffer.ToString()));
                            propname = string.Empty;
                            buffer.Clear();
                        }
                        if (stack.Count == 0)
                            return O;
                    }
                    else if (Input[i] == ']')
                    {
                        JsonArray O = stack.Pop() as JsonArray;
                        if (O == null)
                            throw new JsonException("Expected '}' character instead of ']' to close JsonObject");
                        if (buffer.Length != 0)
                        {
                            O._Objects.Add(FormatJsonProperty(buffer.ToString()));
                            buffer.Clear();
                        }
                        if (stack.Count == 0)
                            return O;
                    }
                    else
                        buffer.Append(Input[i]);
                }
            }

            throw new JsonException("Not enough closing brackets");
        }

        /// <summary>
        /// Turns one raw token into a value. Quoted text becomes a string without its quotes, and
        /// numbers try int, then long, then double. For example "5" gives int 5, "3000000000" gives
        /// long, and "1.5" gives double.
        /// </summary>
        internal static object FormatJsonProperty(string JsonString)
        {
            
            // A bare quote, "\"", passes this test and makes Substring throw on a negative length.
            if (JsonString[0] == '"' && JsonString[JsonString.Length - 1] == '"')
                return JsonString.Substring(1, JsonString.Length - 2);

            int i;
            // int.TryParse uses the current culture. Only the double branch is fixed to the
            // invariant culture.
            if (int.TryParse(JsonString, out i))
                return i;

            long l;
            if (long.TryParse(JsonString, out l))
                return l;

            // Numbers with a fraction or an exponent, such as 1.5 or 1e5, are doubles; true and
            // false hold an 'e' too but do not end in a digit.
            if (JsonString.Contains('.') || (JsonString.IndexOfAny(new char[] { 'e', 'E' }) > 0 && char.IsDigit(JsonString[JsonString.Length - 1])))
                return Convert.ToDouble(JsonString, CultureInfo.InvariantCulture);

            // true, false and null are accepted in any letter case.
            if (JsonString.ToLower() == "true")
                return true;

            if (JsonString.ToLower() == "false")
                return false;

            if (JsonString.ToLower() == "null")
                return null;
            throw new JsonException(String.Format("Unknown value: \"{0}\"", JsonString));
        }

        /// <summary>
        /// Writes one value as JSON: null, a quoted string with its backslashes, quotes, newlines,
        /// carriage returns and tabs escaped, true or false, a number in the invariant culture, or a nested object or
        /// array through its own ToString.
        /// </summary>
        internal static string ToJsonString(object Value)
        {
            if (Value == null)
                return "null";
            if (Value.GetType() == typeof(string))
                return '"' + ((string)Value).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t") + '"';
            if (Value.GetType() == typeof(bool))
                return (bool)Value ? "true" : "false";
            if (Value is IFormattable)
                return ((IFormattable)Value).ToString(null, CultureInfo.InvariantCulture);
            return Value.ToString();
        }

        /// <summary>
        /// Null is always allowed. Any other value must be exactly one of these types; subclasses
        /// and enums are rejected.
        /// </summary>
        internal static void CheckValidType(object Value)
        {
            Type[] ValidTypes = new Type[] { typeof(JsonArray), typeof(JsonObject), typeof(string), typeof(bool), typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(decimal) };
            if (Value != null)
            {
                for (int i = 0; i < ValidTypes.Length; i++)
                {
                    if (Value.GetType() == ValidTypes[i])
                        return;
                }
                throw new JsonException("Invalid value type: " + Value.GetType().ToString());
            }
        }
        /// <summary>
        /// Called through reflection by JsonArray.Deserialize for Nullable element types. Null
        /// stays null, and anything else is converted to the underlying type.
        /// </summary>
        internal static Nullable<T> TypeConvert<T>(object Value) where T : struct
        {
            if(Value == null)
                return null;
            return (T)Convert.ChangeType(Value, typeof(T));
        }
    }
}
