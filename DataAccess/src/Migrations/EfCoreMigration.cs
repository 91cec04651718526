/*
 * Builds the migration's operations from CCContext's current model, so a fresh database gets every
 * table at once; a probe query skips all of it when an Options user table already exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccess;
using Helpers;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Internal;
using Model;

#nullable disable

namespace DataAccess.Migrations
{
    public partial class EfCoreMigration : Migration
    {
        /// <summary>
        /// Creates every table of CCContext's model; a database that already holds the Options table keeps its tables
        /// as they are.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            if (OptionsTableExist())
                return;

            using (CCContext context = new CCContext())
            {
                // Diffing a null source model against the current model yields operations that
                // create every object the model defines.
                migrationBuilder.Operations.AddRange(context.GetService<IMigrationsModelDiffer>().GetDifferences(null, context.Model));
            }
        }

        private static bool OptionsTableExist()
        {
            using (CCContext context = new CCContext())
            {
                FormattableString selectscript = @$"SELECT COUNT(OBJECT_ID('Options', 'U')) as CNTABC";
                List<int> count = context.Database.SqlQuery<int>(selectscript).ToList();
                // OBJECT_ID gives NULL when no user table named Options exists, and COUNT ignores
                // NULL, so the single row holds 0 or 1.
                return count.Any() && count.First() > 0;
            }
        }
    }
}
