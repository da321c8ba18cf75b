/*
 * Serializable id/name pair for a role; DisplayName just mirrors Name and is left out of JSON,
 * while the IsDefault field is serialized.
 */
using System;
using Newtonsoft.Json;

namespace SoltaRia
{
    public class Role
    {
        #region Private Variales
        private Guid _id;
        private string _name;
        #endregion
        #region Constructors
        public Role() { }
        #endregion
        #region Access
        public Guid Id {
            get { return _id; }
            set { _id = value; }
        }
        public string Name {
            get { return _name; }
            set { _name = value; }
        }
        [JsonIgnore] public string DisplayName { get { return Name; }}
        public bool IsDefault;
        #endregion
    } // Class Role
} // Namespace SoltaRia
