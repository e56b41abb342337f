/*
 * Operation subtype that links one checkup result to the registration operation it checks.
 */
namespace IS.DaldeNia.Core.Data
{
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Операция проверки зарегистрированного аттракциона.
    /// </summary>
    public partial class CheckupRegisteredAttractionOperation : Operation
    {
        public virtual AttractionCheckupResult AttractionCheckupResult { get; set; }
        public virtual AttractionOperation AttractionOperation { get; set; }
    }
}
