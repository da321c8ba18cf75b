/*
 * Holds the state of one remote user session: identity, account kind, domain, authorization,
 * project grants, roles, client details and loose bags such as Properties, ItemTable, Scope, Extra
 * and Tag. Most property setters call MarkChanged, which increments ChangeCount, so callers can
 * tell whether a session was modified by comparing the counter. Setters such as
 * EffectiveConnectionName, SessionKey, IsVerified, ProtocolVersion and the client program
 * properties do not call it, and neither do writes to public fields. Reset returns the session to
 * an anonymous guest with a new SessionId. PackedItems turns ItemTable into 64-bit numbers so that
 * it can travel through JSON and back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using GalriVan;
using QuoteNetDBEntity;

namespace SoltaRia
{
    /// <summary>
    /// Remote Session Info
    /// </summary>
    public class UserSession
    {
        public int FailureCount = 0;
        public string ClientKey = null;
        /// <summary>
        /// Only grows, through MarkChanged. Reset writes backing fields directly and leaves it
        /// unchanged.
        /// </summary>
        public int ChangeCount;
        #region Private Variables

        private Guid _sessionId = Guid.Empty;
        private IClientAddress _clientAddress;
        private Guid _userId;
        private string _userName;
        /// <summary>
        /// With the parameterless constructor the session starts with an empty SessionId, Anonymous
        /// status and the demo flag set, but a null user name, unlike after Reset.
        /// </summary>
        private SQSessionStatus _status = SQSessionStatus.Anonymous;
        private Guid _companyId;
        private string _accountKind;
        private string _title;
        private string _suffix;
        private int _level;
        private string _domain = AppInfo.DefaultDomain;
        private string _effectiveConnectionName;
        private bool _isDemo = true;
        private string _note;
        private List<ProjectGrant> _projects;
        private EnumAuthorization _authorization;
        private List<Guid> _allowedProjectIds;
        private byte[] _hash;
        private Guid _parentUserId = Guid.Empty;
        public string Memo = "";
        public string Summary = "";
        /// <summary>
        /// Each value must be an object[] holding a boxed UInt16 and a boxed int, because
        /// PackedItems unboxes exactly these types.
        /// </summary>
        public Dictionary<UInt16, object[]> ItemTable = new Dictionary<UInt16, Object[]>();
        public object Scope;
        public object Extra;
        public string Culture;
        public object Tag;
        private List<Role> _roles;
        public string Description;
        public List<Guid> MemberIds;
        /// <summary>
        /// Random at construction and readable through both Token and SessionKey. Reset does not
        /// renew it.
        /// </summary>
        private Guid _token = Guid.NewGuid();
        public string ServerName;
        public bool IsLocked;
        public bool IsSuspended;
        public bool IsAdmin;
        public int RetryCount;
        public string Referrer;
        public string Email;
        #endregion
        #region Constructors
        public UserSession() { }
        public UserSession(bool initialize)
        {
            // Passing false gives the same state as the parameterless constructor.
            if (initialize)
            {
                Reset(true);
            }
        } // Constructor

        public void Reset(bool force)
        {
            // Runs when forced or when the name is not already the anonymous one. A null name, as
            // after the parameterless constructor, also counts as not anonymous, so Reset(false)
            // resets it.
            if (_userName != "Anonymous User" | force)
            {
                // Token, ClientKey, ClientAddress, Note, ParentUserId, CacheKey, LastActivity,
                // ItemTable, ChangeCount and the counters are not touched here.
                Properties = new Dictionary<string, object>();
                _sessionId = Guid.NewGuid();
                _userId = Guid.Empty;
                _userName = "Anonymous User";
                _status = SQSessionStatus.Anonymous;
                _companyId = Guid.Empty;
                _accountKind = "Guest";
                _title = "User";
                _suffix = "User";
                _level = 0;
                _domain = AppInfo.DefaultDomain;
                _effectiveConnectionName = null;
                _isDemo = true;
                _projects = null;
                _authorization = EnumAuthorization.Demo;
                _allowedProjectIds = null;
                _hash = null;
                _roles = null;
                Extra = null;
                Scope = null;
                Description = "";
                _timeoutMinutes = 0;
            }
        }
        #endregion
        #region Access
        #region Always Stored
          [JsonIgnore] public Guid Token
          {
              get { return _token; }
          }
        [JsonIgnore] public string ClientKeyValue {
            get { return ClientKey; }
            set { ClientKey = value;}
        }

        public void MarkChanged(){
            // The count is the only change record; no event or flag is raised.
            ChangeCount++;
        }

        public Guid SessionId {
            get { return _sessionId; }
            set { _sessionId = value; MarkChanged(); }
        }
        public IClientAddress ClientAddress {
            get { return _clientAddress; }
            set { _clientAddress = value; MarkChanged(); }
        }
        public Guid UserId
        {
            get { return _userId; }
            set { _userId = value; MarkChanged(); }
        }
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; MarkChanged(); }
        }
        public SQSessionStatus Status
        {
            get { return _status; }
            set { _status = value; MarkChanged(); }
        }
        public Guid CompanyId
        {
            get { return _companyId; }
            set { _companyId = value; MarkChanged(); }
        }
        public string AccountKind
        {
            get { return _accountKind; }
            set { _accountKind = value; MarkChanged(); }
        }
        public string Title
        {
            get { return _title; }
            set { _title = value; MarkChanged(); }
        }
        public string Suffix
        {
            get { return _suffix; }
            set { _suffix = value; MarkChanged(); }
        }
        public int Level
        {
            get { return _level; }
            set { _level = value; MarkChanged(); }
        }
        public string Domain
        {
            get { return _domain; }
            // Clearing the override makes EffectiveConnectionName fall back to the new domain, so
            // an override must be set after Domain or it is lost.
            set { _domain = value; _effectiveConnectionName = null; MarkChanged(); }
        }
        [JsonIgnore] public string EffectiveConnectionName
        {
            get
            {
                // A null or empty override yields Domain, so setting "" is the same as clearing
                // it.
                if (string.IsNullOrEmpty(_effectiveConnectionName))
                    return Domain;
                return _effectiveConnectionName;
            }
            set
            {
                _effectiveConnectionName = value;
            }
        }
        public Guid ParentUserId
        {
            get { return _parentUserId; }
            set { _parentUserId = value; MarkChanged(); }
        }
        public bool IsDemo
        {
            get { return _isDemo; }
            set { _isDemo = value; MarkChanged(); }
        }
        public string Note
        {
            get { return _note; }
            set { _note = value; MarkChanged(); }
        }
        public List<ProjectGrant> Projects
        {
            get { return _projects; }
            set { _projects = value; MarkChanged(); }
        }
        /// <summary>
        /// Shares the backing field with Token and does not mark a change. Token is skipped by
        /// JSON, so the token round-trips through this property.
        /// </summary>
        public Guid SessionKey
        {
            get { return _token; }
            set { _token = value; }
        }
        public EnumAuthorization Authorization
        {
            get { return _authorization; }
            set { _authorization = value; MarkChanged(); }
        }
        public List<Guid> AllowedProjectIds
        {
            get { return _allowedProjectIds; }
            set { _allowedProjectIds = value; MarkChanged(); }
        }
        public byte[] Hash
        {
            get { return _hash; }
            set { _hash = value; MarkChanged(); }
        }
        public List<Role> Roles
        {
            get { return _roles; }
            set { _roles = value; MarkChanged(); }
        }
        #endregion Always Stored
        public string GetDisplayName() {
            // Title "Site" with Suffix "Manager" gives "Site Manager". When both are blank the
            // Suffix value is returned as it is.
            if (Title.IsBlank())
                return Suffix;
            else if (Suffix.IsBlank())
                return Title;
            else
                return Title + " " + Suffix;
        }

        public override string ToString()
        {// No need to announce the COMPANY as that is quite obvious 
            // Every part ends in a space, so the text has a trailing space. Level appears only
            // when SessionId is non-empty.
            StringBuilder text = new StringBuilder();
            if (!Title.IsBlank())
                text.Append(Title + " ");
            if (!Suffix.IsBlank())
                text.Append(Suffix + " ");
            if (!UserName.IsBlank())
                text.Append(UserName + " ");
            if (IsDemo)
                text.Append(" DEMOuser ");
            if (Note != null)
                text.Append(Note + " ");
            if (SessionId != Guid.Empty)
                text.Append(" id " + SessionId + " " + Level);
            if (ClientAddress != null)
                text.Append($" IP {ClientAddress}");
            return text.ToString();
        }

        [JsonIgnore] public List<UInt64> PackedItems
        {
            get
            {
                if (ItemTable == null)
                    return null;
                // Each entry packs into 8 bytes: bytes 0-1 hold the key, 2-3 the first value and
                // 4-7 the second, in BitConverter's machine byte order. On little-endian hardware,
                // key 1, first 2 and second 3 give 0x0000000300020001.
                List<UInt64> packed = new List<ulong>();
                foreach (KeyValuePair<UInt16, Object[]> entry in ItemTable)
                {
                    UInt16 key = entry.Key;
                    // Unboxing needs the exact boxed types, so a boxed long or an int in the first
                    // slot throws InvalidCastException.
                    UInt16 first = (UInt16) entry.Value[0];
                    int second = (int)entry.Value[1];
                    byte[] keyBytes = BitConverter.GetBytes(key);
                    byte[] secondBytes = BitConverter.GetBytes(second);
                    byte[] firstBytes = BitConverter.GetBytes(first);
                    packed.Add(BitConverter.ToUInt64(new byte[] { 
                    keyBytes[0], keyBytes[1], 
                    firstBytes[0], firstBytes[1], 
                    secondBytes[0], secondBytes[1], secondBytes[2], secondBytes[3] }, 0));
                }
                return packed;
            }
            set
            {
                // Replaces the whole table. When two numbers share a key the later one wins, and a
                // null list throws.
                ItemTable = new Dictionary<ushort, object[]>();
                foreach (UInt64 item in value)
                {
                    byte[] bytes = BitConverter.GetBytes(item);
                    ItemTable[BitConverter.ToUInt16(bytes, 0)] = new object[] { BitConverter.ToUInt16(bytes, 2), BitConverter.ToInt32(bytes, 4) };
                }
            }
        } // PackedItems

        [JsonIgnore] public string CacheKey
        {
            get { return _cacheKey; }
            // Marks a change even though the value is left out of JSON.
            set { _cacheKey = value; MarkChanged(); }
        }
        [JsonIgnore] public bool IsVerified
        {
            get { return _isVerified; }
            set { _isVerified = value; }
        }
        [JsonIgnore] public long SessionTicks
        {
            // Alias for the public ElapsedTicks field, which is the member JSON actually carries.
            get { return ElapsedTicks; }
            set { ElapsedTicks = value; }
        }
        [JsonIgnore] public DateTime LastActivity
        {
            get { return _lastActivity; }
            set { _lastActivity = value; MarkChanged(); }
        }
        public int TimeoutMinutes
        {
            get { return _timeoutMinutes; }
            // Reset sets this back to 0.
            set { _timeoutMinutes = value; MarkChanged(); }
        }
        public int ProtocolVersion
        {
            get { return _protocolVersion; }
            set { _protocolVersion = value; }
        }
        public EnumClientProgramType ClientProgram
        {
            get { return _clientProgram; }
            set { _clientProgram = value; }
        }
        public string ClientProgramVersion
        {
            get { return _clientProgramVersion; }
            set { _clientProgramVersion = value; }
        }

        /// <summary>
        /// Set only at construction; Reset does not restore it.
        /// </summary>
        private int _protocolVersion = AppInfo.ProtocolVersion;
        private string _clientProgramVersion = "";
        /// <summary>
        /// Reset swaps in a new empty dictionary, so references held elsewhere keep the old
        /// contents.
        /// </summary>
        public Dictionary<string, object> Properties = new Dictionary<string, object>();
        private bool _isVerified;
        public long ElapsedTicks;
        private string _cacheKey;
        private DateTime _lastActivity;
        private int _timeoutMinutes;
        private EnumClientProgramType _clientProgram;

        public bool IsPersistent { get; set; }
        public string Provider { get; set; }
        #endregion Access
    } // Class UserSession
} // Namespace SoltaRia
