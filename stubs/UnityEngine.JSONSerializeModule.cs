// Stand-in for Unity's JSONSerializeModule: JsonUtility.FromJson filling the serialized fields
// (public or [SerializeField], not static, readonly or [NonSerialized]) of a new plain object,
// parsed with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            if (string.IsNullOrEmpty(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            JsonDocument document;
            try
            {
                document = JsonDocument.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            using (document)
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                {
                    throw new ArgumentException("JSON must represent an object type.");
                }
                object target = Activator.CreateInstance(type, nonPublic: true);
                Fill(target, document.RootElement);
                return target;
            }
        }

        // Sets each serialized field of target (boxed if a struct) that the JSON object names.
        private static void Fill(object target, JsonElement obj)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo[] fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly);
                foreach (FieldInfo field in fields)
                {
                    if (!IsSerialized(field))
                    {
                        continue;
                    }
                    JsonElement value;
                    if (!obj.TryGetProperty(field.Name, out value))
                    {
                        continue;
                    }
                    object converted;
                    if (TryConvert(value, field.FieldType, field.GetValue(target), out converted))
                    {
                        field.SetValue(target, converted);
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
        }

        private static bool TryConvert(JsonElement value, Type type, object current, out object result)
        {
            result = null;
            if (type == typeof(string))
            {
                if (value.ValueKind == JsonValueKind.String)
                {
                    result = value.GetString();
                    return true;
                }
                if (value.ValueKind == JsonValueKind.Null)
                {
                    result = "";
                    return true;
                }
                return false;
            }
            if (type == typeof(bool))
            {
                if (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False)
                {
                    result = value.GetBoolean();
                    return true;
                }
                double d;
                if (value.ValueKind == JsonValueKind.Number && value.TryGetDouble(out d))
                {
                    result = d != 0.0;
                    return true;
                }
                return false;
            }
            if (type.IsEnum)
            {
                if (value.ValueKind == JsonValueKind.Number)
                {
                    long n;
                    if (value.TryGetInt64(out n))
                    {
                        result = Enum.ToObject(type, n);
                        return true;
                    }
                    return false;
                }
                if (value.ValueKind == JsonValueKind.String)
                {
                    object parsed;
                    if (Enum.TryParse(type, value.GetString(), out parsed))
                    {
                        result = parsed;
                        return true;
                    }
                }
                return false;
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                if (value.ValueKind != JsonValueKind.Number)
                {
                    return false;
                }
                try
                {
                    if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                    {
                        result = Convert.ChangeType(value.GetDouble(), type);
                    }
                    else
                    {
                        long n;
                        if (value.TryGetInt64(out n))
                        {
                            result = Convert.ChangeType(n, type);
                        }
                        else
                        {
                            // A whole number written with a fraction or exponent, e.g. 3.0.
                            result = Convert.ChangeType(Math.Truncate(value.GetDouble()), type);
                        }
                    }
                    return true;
                }
                catch (OverflowException)
                {
                    return false;
                }
                catch (InvalidCastException)
                {
                    return false;
                }
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                if (value.ValueKind != JsonValueKind.Array)
                {
                    return false;
                }
                Type element = type.GetElementType();
                var items = ConvertItems(value, element);
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                result = array;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (value.ValueKind != JsonValueKind.Array)
                {
                    return false;
                }
                Type element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in ConvertItems(value, element))
                {
                    list.Add(item);
                }
                result = list;
                return true;
            }
            bool plainStruct = type.IsValueType && !type.IsPrimitive;
            bool serializableClass = type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(type);
            if ((plainStruct || serializableClass) && value.ValueKind == JsonValueKind.Object)
            {
                // Fields the JSON does not name keep the values they had.
                object target = current ?? Activator.CreateInstance(type, nonPublic: true);
                Fill(target, value);
                result = target;
                return true;
            }
            return false;
        }

        private static List<object> ConvertItems(JsonElement array, Type element)
        {
            var items = new List<object>();
            foreach (JsonElement item in array.EnumerateArray())
            {
                object converted;
                if (!TryConvert(item, element, null, out converted))
                {
                    converted = element.IsValueType ? Activator.CreateInstance(element) : null;
                }
                items.Add(converted);
            }
            return items;
        }
    }
}
