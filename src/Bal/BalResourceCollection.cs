namespace Belrilor.Vci3.Bal
{
    using System.Diagnostics;

    /// <summary>
    /// Collection of read-only bus resources.
    /// </summary>
    public sealed class BalResourceCollection : System.Collections.ReadOnlyCollectionBase
    {
        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IBalResource this[int index]
        {
            get { return ((IBalResource)InnerList[index]); }
        }

        /// <summary>
        /// The array's elements are copied into the inner list, so later changes to the array do
        /// not affect the collection. A null array throws.
        /// </summary>
        internal BalResourceCollection(BalResource[] pResources)
        {
            InnerList.AddRange(pResources);
        }

        /// <summary>
        /// Copies the entire collection to a compatible one-dimensional array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination of the elements copied from this collection.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        public void CopyTo(IBalResource[] array, int index)
        {
            // Throws if array is null or has fewer than Count free slots from index onward.
            InnerList.CopyTo(array, index);
        }
    }
}
