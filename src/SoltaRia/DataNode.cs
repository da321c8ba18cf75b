/*
 * Plain data holder for a named, coded node with sequence, order, data type, a Guid key, and links
 * to a parent and a sibling node.
 */
using System;

namespace SoltaRia
{
    public class DataNode
    {
        public String Name;
        public int Sequence;
        public int Order;
        public String Code;
        public MobileInternalDataType DataType;
        public DataNode Parent;
        public DataNode Sibling;
        public Guid Key;

        public DataNode()
        {

        }
    }
}
