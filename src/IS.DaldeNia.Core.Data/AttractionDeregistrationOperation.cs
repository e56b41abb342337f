/*
 * Operation subtype linking one attraction to the reason for its deregistration.
 */
namespace IS.DaldeNia.Core.Data
{
    using IS.DaldeNia.Platform.Core.Data;

    /// <summary>
    /// Операция снятия с учёта.
    /// </summary>
    public partial class AttractionDeregistrationOperation : Operation
    {
        public virtual Attraction Attraction { get; set; }
        public virtual AttractionDeregistrationReason AttractionDeregistrationReason { get; set; }
    }
}
