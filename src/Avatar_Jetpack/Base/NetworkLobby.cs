/*
 * Declares an empty NetworkLobby class with no members.
 */
namespace Avatar_Jetpack.Base
{
    class NetworkLobby
    {
    }
}
