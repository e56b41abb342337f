/*
 * Maps the attraction-registration entity classes onto existing database tables for Entity
 * Framework 6. The static constructor turns off database initialization for every instance.
 * OnModelCreating applies a table-naming rule to all types, marks the keys the application assigns
 * itself, and declares the foreign keys and cascade deletes. It also registers the entities that
 * no navigation property leads to. Each UnitOfWork wraps a DbConnection that the caller supplies
 * and keeps owning, because the base passes contextOwnsConnection as false.
 */
namespace IS.DaldeNia.DAL.Common
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Common;
    using System.Data.Entity;
    using IS.DaldeNia.Core.Data;
    using IS.DaldeNia.Platform.Core.Data;
    using IS.DaldeNia.Platform.DAL.Common;

    /// <summary>
    /// Единица работы с БД регистрации аттракционов.
    /// </summary>
    public class UnitOfWork : UnitOfWorkBase
    {
        /// <summary>
        /// Runs once per type, before the first UnitOfWork is built, so the null initializer covers
        /// every instance; a model change that the database scripts do not mirror shows up only as
        /// SQL errors when a query runs.
        /// </summary>
        static UnitOfWork()
        {
            // Схема БД ведётся скриптами БД, EF её не создаёт и не проверяет.
            Database.SetInitializer<UnitOfWork>(null);
        }

        /// <summary>
        /// The base context does not own this connection, so disposing the UnitOfWork leaves the
        /// connection for the caller to close.
        /// </summary>
        public UnitOfWork(DbConnection connection)
            : base(connection)
        {
        }

        /// <summary>
        /// The naming rule checks only the direct base type, so the name comes out as follows:
        /// Operation maps to OperationSet and Person maps to PersonSet. A class deriving straight
        /// from Operation gets OperationSet_&lt;Name&gt;. A class two levels below Operation falls
        /// back to the &lt;Name&gt;Set form.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Таблица сущности - <Entity>Set, вида операции (наследование TPT) - OperationSet_<Entity>;
            // внешние ключи - <Navigation>_Id.
            modelBuilder.Types().Configure(x => x.ToTable(x.ClrType.BaseType == typeof(Operation)
                ? "OperationSet_" + x.ClrType.Name
                : x.ClrType.Name + "Set"));

            // Типы операций и настройки региона имеют постоянные номера (код сравнивает OperationType_Id с 1 и 94, читает настройку 242).
            modelBuilder.Entity<OperationType>().Property(x => x.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            // With DatabaseGeneratedOption.None the Id value is sent as given, so a new
            // RegionOption or OperationType whose Id is left at 0 is inserted with key 0.
            modelBuilder.Entity<RegionOption>().Property(x => x.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // OperationType_Id is the key column itself, so queries can compare it without loading
            // OperationType; WithMany() without an argument gives OperationType no collection back
            // to operations.
            modelBuilder.Entity<Operation>().HasOptional(x => x.OperationType).WithMany().HasForeignKey(x => x.OperationType_Id);
            // SaveWithDelegate sets both Person and Person_Id, so the navigation and the key agree
            // before SaveChanges.
            modelBuilder.Entity<Operation>().HasOptional(x => x.Person).WithMany().HasForeignKey(x => x.Person_Id);
            // Спец. документы, платные действия и представленные документы операции удаляются вместе с ней
            // (код удаления операций сам их не удаляет).
            modelBuilder.Entity<Operation>().HasMany(x => x.OperationSpecialDocument).WithOptional().Map(x => x.MapKey("Operation_Id")).WillCascadeOnDelete(true);
            // Operation_Id is a hidden column (MapKey), like for the other two child collections:
            // PaidAction has no key property, so the link is made only by adding to the
            // operation's collection.
            modelBuilder.Entity<Operation>().HasMany(x => x.PaidAction).WithOptional().Map(x => x.MapKey("Operation_Id")).WillCascadeOnDelete(true);
            modelBuilder.Entity<Operation>().HasMany(x => x.SubmittedDocument).WithOptional().Map(x => x.MapKey("Operation_Id")).WillCascadeOnDelete(true);
            // GetActiveOperation filters by x.Attraction.Id, which EF translates onto this
            // Attraction_Id column.
            modelBuilder.Entity<AttractionOperation>().HasOptional(x => x.Attraction).WithMany().HasForeignKey(x => x.Attraction_Id);
            // The key column is PotentialBiomechanicalRisk_Id, which does not match the navigation
            // name PotentialBiomechanicalRiskType.
            modelBuilder.Entity<AttractionOperation>().HasOptional(x => x.PotentialBiomechanicalRiskType).WithMany().HasForeignKey(x => x.PotentialBiomechanicalRisk_Id);
            // AttractionOperation rows form a tree through the hidden Parent_Id column; because
            // the relation is optional, a top-level operation has Parent_Id null.
            modelBuilder.Entity<AttractionOperation>().HasOptional(x => x.Parent).WithMany(x => x.Child).Map(x => x.MapKey("Parent_Id"));
            modelBuilder.Entity<Attraction>().HasMany(x => x.AttractionTechnicalCheckup).WithOptional().HasForeignKey(x => x.Attraction_Id);
            // This tree uses a visible ParentId column without the underscore, unlike the
            // <Navigation>_Id pattern used elsewhere.
            modelBuilder.Entity<AttractionMarkGroup>().HasOptional(x => x.ParentAttractionMarkGroup).WithMany(x => x.ChildAttractionMarkGroup).HasForeignKey(x => x.ParentId);
            modelBuilder.Entity<AttractionMarkOriginFactory>().HasOptional(x => x.AttractionMark).WithMany(x => x.AttractionMarkOriginFactory).HasForeignKey(x => x.AttractionMark_Id);
            // Inspectorate_Id here and in the three lines below is a one-way link: Inspectorate
            // gets no collections.
            modelBuilder.Entity<AttractionMark>().HasOptional(x => x.Inspectorate).WithMany().HasForeignKey(x => x.Inspectorate_Id);
            modelBuilder.Entity<AttractionCertificate>().HasOptional(x => x.Inspectorate).WithMany().HasForeignKey(x => x.Inspectorate_Id);
            modelBuilder.Entity<AttractionOriginFactory>().HasOptional(x => x.Inspectorate).WithMany().HasForeignKey(x => x.Inspectorate_Id);
            modelBuilder.Entity<AttractionConstraintRemoval>().HasOptional(x => x.Inspectorate).WithMany().HasForeignKey(x => x.Inspectorate_Id);
            modelBuilder.Entity<AttractionSuspension>().HasOptional(x => x.AttractionRenewalOperation).WithMany().HasForeignKey(x => x.AttractionRenewalOperation_Id);

            // Сущности, до которых не доходят навигационные свойства остальных.
            modelBuilder.Entity<AttractionDeregistrationOperation>();
            modelBuilder.Entity<CheckupRegisteredAttractionOperation>();
            modelBuilder.Entity<AttractionIssueReferenceOperation>();
            modelBuilder.Entity<AttractionCheckupOtherInspectorate>();
            modelBuilder.Entity<AttractionConstraint>();
            modelBuilder.Entity<AttractionPersonal>();
            modelBuilder.Entity<AttractionSuspensionReason>();
            modelBuilder.Entity<AttractionInstallationPositionType>();
            modelBuilder.Entity<OdopmMessage>();
            // Operation has no collection of GISGMPChargeReference, so AbstractOperationDAO's
            // DbSet<GISGMPChargeReference>() works only because of this registration.
            modelBuilder.Entity<GISGMPChargeReference>();
        }
    }
}
