namespace EvdaFen.SelfServe.ReturnConditioning
{
    /// <summary>
    /// Adds no members; id and description pass unchanged to IdDescription.
    /// </summary>
    public class ItemDescription :IdDescription
    {
        /// <summary>
        /// <see cref="ItemDescription"/>
        /// </summary>      
        /// <param name="id">Uniqe Id</param>
        /// <param name="description">Unique Description</param>
         public ItemDescription(int id, string description) :base(id,description) { }

    }
}
