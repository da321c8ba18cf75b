/*
 * Converts objects to and from byte arrays, streams and JSON text. Byte arrays and strings skip
 * serialization: arrays pass through as they are and strings are read or written as UTF-8 (a
 * stream is read with StreamReader). Any other type goes to GarneVel.ObjectSerializer, with an
 * optional gzip flag, or to Newtonsoft.Json. The byte-array Deserialize falls through to the
 * stream overload after its special cases.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;

namespace GalriVan
{
    public static class DataConverter
    {
        /// <summary>
        /// 反序列化对象
        /// </summary>
        public static T Deserialize<T>(byte[] data, bool gzip = false)
        {
            // Types are matched by FullName, so T must be exactly byte[] or string to take these
            // shortcuts.
            if (typeof(T).FullName == ByteArrayTypeName)
            {
                return (T)(object)data;
            }
            else if (typeof(T).FullName == StringTypeName)
            {
                // An empty buffer yields null for string rather than an empty string.
                if (data.Length == 0)
                {
                    return default(T);
                }
                return (T)Convert.ChangeType(Encoding.UTF8.GetString(data), typeof(T));
            }
            // The buffer is wrapped in a MemoryStream and handed to the stream overload.
            return Deserialize<T>(new MemoryStream(data), gzip);
        }

        public static bool IsAnonymousType(this Type type)
        {
            bool hasCompilerGeneratedAttribute = type.GetCustomAttributes(typeof(CompilerGeneratedAttribute), false).Count() > 0;
            bool nameContainsAnonymousType = type.FullName.Contains("AnonymousType");
            // Both tests are needed: a type like new { A = 1 } has the attribute and the name,
            // while other compiler-generated classes have the attribute but not the name.
            return hasCompilerGeneratedAttribute && nameContainsAnonymousType;
        }

        /// <summary>
        /// 反序列化对象
        /// </summary>
        public static T Deserialize<T>(Stream stream, bool gzip = false)
        {
            if (typeof(T).FullName == ByteArrayTypeName)
            {
                byte[] bytes = StreamUtils.ReadAllBytes(stream, 4096);
                // An empty stream yields null rather than a zero-length array.
                if (bytes.Length == 0)
                {
                    return default(T);
                }
                return (T)(object)bytes;
            }
            else if (typeof(T).FullName == StringTypeName)
            {
                return (T)(object)new StreamReader(stream).ReadToEnd();
            }
            return GarneVel.ObjectSerializer.Deserialize<T>(stream, gzip);
        }

        /// <summary>
        /// 序列化对象
        /// </summary>
        public static byte[] SerializeToBytes(object data, bool gzip = false)
        {
            if (data is byte[])
            {
                return data as byte[];
            }
            if (data is string)
            {
                return Encoding.UTF8.GetBytes(data as string);
            }
            return GarneVel.ObjectSerializer.Serialize(data, gzip);
        }

        class Variance
        {
            public string Title { get; set; }
            public object Payload { get; set; }
            public object Context { get; set; }
        }

        public static string ByteArrayTypeName = typeof(byte[]).FullName;
        public static string StringTypeName = typeof(string).FullName;

        /// <summary>
        /// 用于对象与json字符的相互转化的方法
        /// </summary>
        public static T DeserializeFromJson<T>(string json)
        {
            // A string target returns the input unchanged rather than parsing it as a JSON string
            // literal.
            if (typeof(T).FullName == StringTypeName)
            {
                return (T)(object)json;
            }
            return JsonConvert.DeserializeObject<T>(json);
        }
        /// <summary>
        /// 用于对象与json字符的相互转化的方法
        /// </summary>
        public static string SerializeToJson(object data, bool ignoreReferences = false)
        {
            if (data is string)
            {
                return data as string;
            }
            Newtonsoft.Json.Serialization.DefaultContractResolver contract;
            //匿名类型
            if (data != null && data.GetType().IsAnonymousType())
            {
                contract = new Newtonsoft.Json.Serialization.DefaultContractResolver();
            }
            else
            {
                contract = new PublicPropertyResolver();
            }
            // With Objects, Newtonsoft writes $id and $ref metadata, so shared or cyclic
            // references become references and are not repeated.
            PreserveReferencesHandling preserveReferencesHandling = ignoreReferences ? PreserveReferencesHandling.None : PreserveReferencesHandling.Objects;
            return JsonConvert.SerializeObject(data, Formatting.None, new JsonSerializerSettings { PreserveReferencesHandling = preserveReferencesHandling, ContractResolver = contract });
        }
    }
}
