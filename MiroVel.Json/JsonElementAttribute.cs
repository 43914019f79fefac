/*
 * Marks a property for JsonObject.Deserialize, and a null or empty Name maps it to the property's
 * own name.
 */
using System;

namespace MiroVel.Json
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class JsonElementAttribute : Attribute
    {
        public JsonElementAttribute() { }
        public string Name { get; set; }
    }
}
