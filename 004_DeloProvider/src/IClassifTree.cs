namespace DeloProvider
{
    /// <summary>
    /// Adds the tree position to the Isn and Name of IClassifList.
    /// </summary>
    public interface IClassifTree : IClassifList
    {
        /// <summary>
        /// isn родительского элемента.
        /// </summary>
        int ParentIsn { get; }
        /// <summary>
        /// Tells whether the node has children to expand.
        /// </summary>
        bool IsExpandable { get; }
    }
}
