// Stand-in for KoganeUnityLib (a Unity extension library): the game imports the namespace but uses none of its members.
namespace KoganeUnityLib
{
    internal static class Namespace { }
}
