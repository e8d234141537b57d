/*
 * Persists the imported revision and part numbers and the names of executed scripts, as an entity
 * with a Guid identity from BaseEntity.
 */
using System.Collections.Generic;

namespace jalneLio.Common.Domain.BO.DB
{
    public class DBVersion : BaseEntity
    {
        private long importedRevision;
        private long importedPart;

        public DBVersion()
        {
            // Both counters start at -1 instead of the default 0, so a fresh record can be told
            // apart from one that stored revision or part 0.
            this.importedRevision = -1;
            this.importedPart = -1;
        }

        public virtual ICollection<string> ExecutedScripts { get; set; } = new List<string>();

        public virtual long ImportedRevision
        {
            get { return this.importedRevision; }
            set { this.importedRevision = value; }
        }

        public virtual long ImportedPart
        {
            get { return this.importedPart; }
            set { this.importedPart = value; }
        }

        public virtual bool IsDeleted { get; set; }
    }
}
