/*
 * Plain record of one user's access level on one project; the properties read and write their
 * backing fields with no checks, so any int is accepted as AccessLevel.
 */
using System;

namespace SoltaRia
{
    public class ProjectGrant
    {
        #region Private Variales
        private Guid _projectId;
        private Guid _userId;
        private int _accessLevel;
        #endregion
        #region Constructors
        public ProjectGrant() { }
        #endregion

        public Guid ProjectId {
            get { return _projectId; }
            set { _projectId = value; }
        }
        public Guid UserId {
            get { return _userId; }
            set { _userId = value; }
        }
        public int AccessLevel {
            get { return _accessLevel; }
            set { _accessLevel = value; }
        }
    } // Class ProjectGrant
} // Namespace SoltaRia
