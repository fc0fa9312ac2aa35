/*
 * Mutable holder for one change record: an entity id and type, an integer status, a parent type, a
 * parent id and the previous parent id, each behind a get/set property with no checks.
 */
namespace ObnoLix
{
    public class ChangeParams
    {
        private int m_id;
        private string m_entityType;
        private int m_intStatus;
        private string m_parentEntityTypeNotNull;
        private int m_parentIdNotNull;
        /// <summary>
        /// Until they are set, int fields default to 0 and string fields to null, even though the
        /// names end in NotNull.
        /// </summary>
        private int m_oldParentIdNotNull;


        public int Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public string EntityType
        {
            get { return m_entityType; }
            set { m_entityType = value; }
        }

        public int IntStatus
        {
            get { return m_intStatus; }
            set { m_intStatus = value; }
        }

        public string ParentEntityTypeNotNull
        {
            get { return m_parentEntityTypeNotNull; }
            set { m_parentEntityTypeNotNull = value; }
        }

        public int ParentIdNotNull
        {
            get { return m_parentIdNotNull; }
            set { m_parentIdNotNull = value; }
        }

        public int OldParentIdNotNull
        {
            get { return m_oldParentIdNotNull; }
            set { m_oldParentIdNotNull = value; }
        }




    }
}
