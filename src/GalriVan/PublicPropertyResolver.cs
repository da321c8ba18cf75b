/*
 * Restricts JSON contracts to public instance properties that have both a getter and a setter.
 * Fields and get-only properties are left out. Every kept property is forced readable and
 * writable, so an accessor that is not public is still used.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GalriVan
{
    public class PublicPropertyResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
    {
        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            List<JsonProperty> list = (from p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                       where p.SetMethod != null && p.GetMethod != null
                                       select base.CreateProperty(p, memberSerialization)).ToList<JsonProperty>();
            list.ForEach(delegate (JsonProperty p)
            {
                // Overriding these flags lets Newtonsoft use a private or protected accessor that
                // it would otherwise skip.
                p.Writable = true;
                p.Readable = true;
            });
            return list;
        }
    }
}
