/*
 * Builds a fresh database in a temporary file for a test: it opens a SqlServerStandInConnection on
 * the file, runs Database/Views.sql from the test output folder, and seeds one inspectorate with
 * code 7, one inspector of it and person number 1001. Tests store rows with Add, which saves at
 * once, and call Renew before reading so that the code under test works through a new UnitOfWork
 * over the same connection. Register goes through AttractionOperationDAO to save a full
 * registration and fails the test if that call reports an error. The static helpers build search
 * input, build special documents and flatten results into strings for comparison. Dispose closes
 * the unit of work, then the connection, then deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IS.DaldeNia.Core.Data;
using IS.DaldeNia.DAL.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Consts;
using IS.DaldeNia.Platform.Core.Data.Infrastructure.ParamQuery;
using SqlServerStandIn;
using Xunit;

namespace IS.DaldeNia.DAL.Attraction.Tests
{
    // Свежая БД на замене SQL Server с инспекцией, инспектором и лицом №1001.
    public sealed class Db : IDisposable
    {
        /// <summary>
        /// Path.GetTempFileName creates an empty file and returns its path. Open uses that file as
        /// the database, and Dispose deletes it.
        /// </summary>
        private readonly string _file = Path.GetTempFileName();
        public readonly SqlServerStandInConnection Connection;
        /// <summary>
        /// This field is not readonly because Renew replaces it. Any reference taken before a Renew
        /// points to a unit that has been disposed.
        /// </summary>
        public UnitOfWork UnitOfWork;
        public readonly Inspectorate Inspectorate;
        public readonly Inspector Inspector;
        public readonly Person Person;

        public Db()
        {
            Connection = SqlServerStandInConnection.Open(_file);
            UnitOfWork = new UnitOfWork(Connection);
            // The schema has to exist before the seed rows below are added. The script path is
            // built from AppContext.BaseDirectory, so the file must sit in the build output.
            SqlServerStandInConnection.CreateDatabase(UnitOfWork, Path.Combine(AppContext.BaseDirectory, "Database", "Views.sql"));
            Inspectorate = Add(new Inspectorate { Code = 7, Name = "Инспекция 7" });
            // Register later passes this inspector's Id together with Inspectorate.Id to the DAO.
            Inspector = Add(new Inspector { Inspectorate = Inspectorate });
            Person = Add(new Person { Number = 1001, Name = "Парк", InitialsName = "Парк" });
        }

        /// <summary>
        /// Saves immediately, so the row is stored before the next call. The entity is returned so
        /// that callers can chain, as in Add(...).AttractionOriginFactory.
        /// </summary>
        public T Add<T>(T entity) where T : class
        {
            UnitOfWork.DbSet<T>().Add(entity);
            UnitOfWork.SaveChanges();
            return entity;
        }

        // Новая единица работы над той же БД (ничего не закешировано), как при следующем запросе страницы.
        public UnitOfWork Renew()
        {
            // The old unit is disposed before the new one is assigned, so only one unit per Db
            // stays live.
            UnitOfWork.Dispose();
            return UnitOfWork = new UnitOfWork(Connection);
        }

        // Регистрация аттракциона марки группы "Карусели / Цепные" с ГРЗ 77 0015 и СВР АТ 000042.
        public AttractionOperation Register(DateTime date, string workNumber = "W1")
        {
            // Each call builds a new two-level group and a new mark, so two Register calls give
            // two marks and groups with the same names.
            var group = new AttractionMarkGroup { Name = "Карусели" };
            var mark = new AttractionMark { Name = "Вихрь", IsActive = true, Inspectorate = Inspectorate, AttractionMarkGroup = new AttractionMarkGroup { Name = "Цепные", ParentAttractionMarkGroup = group } };
            // OperationType 1 is reused if an earlier Register in this Db already stored it.
            // Otherwise it is created with Id 1, so a second call does not try to add another row
            // with that key.
            var operation = new AttractionOperation
            {
                Attraction = new Core.Data.Attraction { AttractionMark = mark, Inspectorate = Inspectorate },
                OperationDate = date,
                OperationType = UnitOfWork.DbSet<OperationType>().Find(1L) ?? new OperationType { Id = 1, Name = "Регистрация" },
                AttractionInstallationPosition = new AttractionInstallationPosition { Name = "Парк", Address = "Вал, 9", IsActive = true, Inspectorate = Inspectorate },
                WorkNumber = workNumber,
                DateEndRegistration = date.AddYears(1)
            };
            // The tests expect these documents to show in the register views as '77 0015' and 'АТ
            // 000042'.
            operation.OperationSpecialDocument.Add(Document(PlatformSpecialDocumentTypeConsts.GrzAttraction, "77", 15));
            operation.OperationSpecialDocument.Add(Document(PlatformSpecialDocumentTypeConsts.Drat, "АТ", 42));

            string error;
            // The error comes back through the out parameter. Anything other than an empty string
            // fails the calling test right here, not at a later assertion.
            new AttractionOperationDAO(UnitOfWork).SaveAttractionRegistrationOperation(operation, Inspector.Id, Inspectorate.Id, 0, false, out error, Person.Number, null, null, null);
            Assert.Equal(string.Empty, error);
            return operation;
        }

        /// <summary>
        /// SerieNumber joins the serie and the number with a space, so ("77", 15) gives "77 15".
        /// The block's Serie holds the serie alone.
        /// </summary>
        public static OperationSpecialDocument Document(long type, string serie, int number)
        {
            return new OperationSpecialDocument
            {
                SpecialDocumentType_Id = type,
                HasSpecialDocument = true,
                SpecialDocument = new SpecialDocument { Number = number, SerieNumber = serie + " " + number, SpecialDocumentBlock = new SpecialDocumentBlock { Serie = serie } }
            };
        }

        // Поиск по одному полю, как его передаёт страница.
        public static Dictionary<string, SearchItem> Search(string field, string value)
        {
            return new Dictionary<string, SearchItem> { { field, new SearchItem { Value = value } } };
        }

        // Is("a|b", x, y): x даёт a, y - b.
        public static void Is(string expected, params object[] values)
        {
            // string.Join prints null as an empty segment and a bool as True or False, so
            // Is("a||True", "a", null, true) passes.
            Assert.Equal(expected, string.Join("|", values));
        }

        // Значения поля path элементов списка через запятую.
        public static string N(IEnumerable<object> list, string path = "Name")
        {
            // The path is split on dots and each property is read in turn, so
            // "AttractionMarkGroup.Name" reads the group and then its Name. A null along the way
            // yields null, printed as empty. A property name that does not exist makes GetProperty
            // return null, and the call on it then throws.
            return string.Join(",", list.Select(x => path.Split('.').Aggregate(x, (o, p) => o?.GetType().GetProperty(p).GetValue(o))));
        }

        /// <summary>
        /// The file is deleted only after the unit and the connection that use it are closed.
        /// </summary>
        public void Dispose()
        {
            UnitOfWork.Dispose();
            Connection.Dispose();
            File.Delete(_file);
        }
    }
}
