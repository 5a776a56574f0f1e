/*
 * Empty internal class whose only member is a parameterless constructor.
 */
namespace TQACommon
{
    internal class TQAInterface
    {
        public TQAInterface()
        {
        }
    }
}
