/*
 * Immutable payload that carries the change counts for the channel database. Each count is
 * nullable, so a sender can leave any figure unset.
 */
namespace WelriTro.X.Common.Models
{
    public class DbUpdateMessage
    {
        public int? Deleted { get; private set; }
        public int? Added { get; private set; }
        public int? Updated { get; private set; }
        public int? OldTotal { get; private set; }
        public int? Total { get; private set; }

        /// <summary>
        /// The parameters run in the order total, oldTotal, added, updated, deleted, which differs
        /// from the order of the properties.
        /// </summary>
        public DbUpdateMessage(int? total, int? oldTotal, int? added, int? updated, int? deleted)
        {
            Total = total;
            OldTotal = oldTotal;
            Added = added;
            Updated = updated;
            Deleted = deleted;
        }
    }
}
