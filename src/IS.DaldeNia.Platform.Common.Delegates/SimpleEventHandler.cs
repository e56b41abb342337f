/*
 * A parameterless callback; SaveWithDelegate invokes it just before SaveChanges.
 */
namespace IS.DaldeNia.Platform.Common.Delegates
{
    public delegate void SimpleEventHandler();
}
