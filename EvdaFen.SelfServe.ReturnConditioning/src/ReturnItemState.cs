namespace EvdaFen.SelfServe.ReturnConditioning
{
    /// <summary>
    /// The current state of the item.  <see cref="IdDescription"/>
    /// </summary>
    public class ReturnItemState : IdDescription
    {
        /// <param name="id">Uniqe Id</param>
        /// <param name="description">Unique Description</param>
        public ReturnItemState(int id, string description) :base(id,description) { }
    }
}
