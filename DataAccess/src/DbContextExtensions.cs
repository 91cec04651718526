/*
 * Extension methods that undo pending, unsaved changes in an Entity Framework Core change tracker
 * without querying the database. Either every changed entry is undone, or only entries whose
 * entity is of the given type or types. The typed overloads call the single-type version once per
 * type, in order. An entry already reverted by an earlier type is skipped, because it is then
 * Unchanged or no longer tracked.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System.Collections.Generic;
using System.Linq;

namespace DataAccess
{
    public static class DbContextExtensions
    {
        public static void RollBack(this DbContext context)
        {
            // Materialised with ToList before reverting, so the state changes made in the loop do
            // not alter the sequence being iterated.
            List<EntityEntry> entries = context.ChangeTracker.Entries()
                .Where(x => x.State != EntityState.Unchanged)
                .ToList();

            RollBackEntries(entries);
        }

        public static void RollBack<T>(this DbContext context)
        {
            // The `is T` test also matches subclasses and implemented interfaces of T.
            List<EntityEntry> entries = context.ChangeTracker.Entries()
                .Where(e => e.Entity is T && e.State != EntityState.Unchanged)
                .ToList();

            RollBackEntries(entries);
        }

        public static void RollBack<T1, T2>(this DbContext context)
        {
            RollBack<T1>(context);
            RollBack<T2>(context);
        }

        public static void RollBack<T1, T2, T3>(this DbContext context)
        {
            RollBack<T1>(context);
            RollBack<T2>(context);
            RollBack<T3>(context);
        }

        public static void RollBack<T1, T2, T3, T4>(this DbContext context)
        {
            RollBack<T1>(context);
            RollBack<T2>(context);
            RollBack<T3>(context);
            RollBack<T4>(context);
        }

        public static void RollBack<T1, T2, T3, T4, T5>(this DbContext context)
        {
            RollBack<T1>(context);
            RollBack<T2>(context);
            RollBack<T3>(context);
            RollBack<T4>(context);
            RollBack<T5>(context);
        }


        /// <summary>
        /// Only Modified, Added and Deleted need handling, because Unchanged entries are filtered
        /// out beforehand.
        /// </summary>
        private static void RollBackEntries(List<EntityEntry> entries)
        {
            foreach (EntityEntry entry in entries)
            {
                switch (entry.State)
                {
                    case EntityState.Modified:
                        // Copies the original property values back onto the entity, so the object
                        // itself shows its last-loaded values before it is marked Unchanged.
                        entry.CurrentValues.SetValues(entry.OriginalValues);
                        entry.State = EntityState.Unchanged;
                        break;
                    case EntityState.Added:
                        // A new entity is simply no longer tracked, so SaveChanges will not insert
                        // it.
                        entry.State = EntityState.Detached;
                        break;
                    case EntityState.Deleted:
                        // Marking a deleted entity Unchanged cancels the pending delete.
                        entry.State = EntityState.Unchanged;
                        break;
                }
            }
        }
    }
}
