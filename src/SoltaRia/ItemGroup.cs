/*
 * Names a list of SettingPair lines under a Guid. The parameterless constructor leaves Lines null;
 * the other stores the caller's list reference.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SoltaRia
{
    public class ItemGroup
    {
        public ItemGroup()
        {
        }

        public ItemGroup(string name, Guid id, List<SettingPair> lines)
        {
            Name = name;
            Lines = lines;
            Id = id;
        }

        public string Name { get; set; }

        public Guid Id { get; set; }

        public List<SettingPair> Lines { get; set; }
    }
}
