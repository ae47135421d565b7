// Stand-in for the panel programming host's string resources. Those resources are not here,
// so a string is its own key.
namespace EDUIRes
{
    public static class ResourceStrings
    {
        public static string LoadString(string key)
        {
            return key;
        }
    }
}
