/*
 * Up creates the dbo.TenantInstances table with one row per tenant keyed by TenantId, and Down
 * drops it again. Status and State are plain int columns, so any enum mapped onto them is saved by
 * its number, and renumbering such an enum would change the meaning of rows already stored.
 * ServiceType is the only nullable column.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace InsightsProvisioning.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The schema must exist before the table can be created in it.
            migrationBuilder.EnsureSchema(
                name: "dbo");

            migrationBuilder.CreateTable(
                name: "TenantInstances",
                schema: "dbo",
                columns: table => new
                {
                    TenantId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    OrganizationId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ServiceType = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Status = table.Column<int>(type: "int", nullable: false),
                    State = table.Column<int>(type: "int", nullable: false),
                    CreationTime = table.Column<DateTime>(type: "datetime2", nullable: false),
                    LastUpdatetime = table.Column<DateTime>(type: "datetime2", nullable: false)
                },
                constraints: table =>
                {
                    // TenantId alone is the key, so a tenant can have only one row whatever its
                    // ServiceType.
                    table.PrimaryKey("PK_TenantInstances", x => x.TenantId);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "TenantInstances",
                schema: "dbo");
        }
    }
}
