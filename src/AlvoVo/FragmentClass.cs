/*
 * Declares an empty internal class, with no members, in the AlvoVo namespace.
 */
namespace AlvoVo
{
    class FragmentClass
    {
    }
}
