/*
 * Flat tree node that refers to its parent only by ParentId, so a tree is rebuilt by matching each
 * ParentId to another node's Id.
 */
namespace IS.DaldeNia.Core.Data.Domain.Attraction
{
    using System;

    /// <summary>
    /// Узел дерева групп торговых марок.
    /// </summary>
    public class AttractionMarkGroupTreeNode
    {
        public long Id { get; set; }
        /// <summary>
        /// Nullable, so a node can carry no parent id.
        /// </summary>
        public Nullable<long> ParentId { get; set; }
        public string Name { get; set; }
        public Nullable<int> GroupLevel { get; set; }
    }
}
