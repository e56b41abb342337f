/*
 * Declares lookup of the AttractionSuspension record for one attraction id.
 */
namespace IS.DaldeNia.DAL.Attraction
{
    using IS.DaldeNia.Core.Data;

    public interface IAttractionSuspensionDAO 
    {
        AttractionSuspension GetByAttractionId(long attraction_Id);
    }
}
