namespace IS.DaldeNia.Platform.Common
{
    using System;
    using System.Collections.Generic;

    public static class TreeWalker
    {
        /// <summary>
        /// Обход дерева в глубину: сначала узел, затем все его потомки.
        /// </summary>
        public static IEnumerable<T> Walk<T>(T root, Func<T, IEnumerable<T>> children)
        {
            yield return root;
            foreach (var child in children(root))
            {
                foreach (var node in Walk(child, children))
                {
                    yield return node;
                }
            }
        }
    }
}
