namespace EvdaFen.SelfServe.ReturnConditioning
{
    /// <summary>
    /// A value named by an id and a description.
    /// </summary>
    public class IdDescription
    {
        /// <param name="id">Uniqe Id</param>
        /// <param name="description">Unique Description</param>
        public IdDescription(int id, string description)
        {
            Id = id;
            Description = description;
        }

        public int Id { get; private set; }

        public string Description { get; private set; }
    }
}
