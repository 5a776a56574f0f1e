/*
 * Declares an empty internal class with no members in the AlviZa namespace.
 */
namespace AlviZa
{
    class FragmentClass
    {
    }
}
