using System;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;

namespace IS.DaldeNia.DAL.Attraction.Tests
{
    /// <summary>
    /// Реестр аттракционов на замене SQL Server.
    /// </summary>
    public class RegisterTests
    {
        private static readonly DateTime Day = new DateTime(2026, 3, 10);

        [Fact]
        public void RegisteredOperation_IsFoundInRegisterView()
        {
            using (var db = new Db())
            {
                var operation = db.Register(Day);
                int count;
                var row = Assert.Single(new AttractionViewWebDAO(db.Renew()).GetWithPaging(db.Inspectorate.Id, Day, Day, null, null, out count, null, null, null, 0, 10, 1, null));
                Assert.Equal(1, count);
                Assert.Equal(operation.Id, row.Operation_Id);
                Assert.Equal(operation.Attraction.Id, row.Attraction_Id);
                Assert.Equal("77 0015", row.IssuedGRZ);
                Assert.Equal("АТ 000042", row.IssuedDrat);
                Assert.Equal("Вихрь", row.AttractionMark);
                Assert.Equal(1001L, row.PersonNumber);
                Assert.Equal(Day, row.RegistrationDate);
                Assert.False(row.IsArchive);
            }
        }
    }
}
