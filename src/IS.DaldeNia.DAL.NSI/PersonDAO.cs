/*
 * Gives data access to Person records through the generic AbstractDAO members, adding nothing of
 * its own.
 */
namespace IS.DaldeNia.DAL.NSI
{
    using IS.DaldeNia.Platform.Core.Data;
    using IS.DaldeNia.Platform.DAL.Common;

    /// <summary>
    /// Проверяемые лица.
    /// </summary>
    public class PersonDAO : AbstractDAO<Person>
    {
        public PersonDAO(UnitOfWorkBase context)
            : base(context)
        {
        }
    }
}
