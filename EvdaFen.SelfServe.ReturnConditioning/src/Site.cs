/*
 * Represents a site as an id and description pair built on IdDescription.
 */
namespace EvdaFen.SelfServe.ReturnConditioning
{
    public class Site : IdDescription
    {
        /// <summary>
        /// Hands both values straight to the base constructor.
        /// </summary>
        public Site(int id, string description) :base(id,description) { }
    }
}
