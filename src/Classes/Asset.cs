/*
 * Holds three strings, a name, path and type, set once at construction and read-only afterwards.
 */
namespace BlockDefense.Classes
{
    public class Asset
    {
        public string Name { get; private set; }
        public string Path { get; private set; }
        public string Type { get; private set; }

        public Asset(string name, string path, string type)
        {
            Name = name;
            Path = path;
            Type = type;
        }
    }
}
