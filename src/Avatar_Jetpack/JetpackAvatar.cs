/*
 * Declares an empty internal class with no members or behavior.
 */
namespace Avatar_Jetpack
{
    class JetpackAvatar
    {
    }
}
